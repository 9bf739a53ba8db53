/*
 * Fires Pixel shots with a randomized cooldown, either on request through Shoot or automatically
 * as angled volleys.
 */
using UnityEngine;

public class Shooter : MonoBehaviour {
	public Pixel shotType;
	public float shotDelay = 0.2f;
	public float shotRandomDelay = 0.05f;
	public bool autoShoot = true;
	public int autoShootCnt = 1;
	public int shootAngle = 90;
	public int shootAngleRand = 20;

	float waitShot;

	// Use this for initialization
	void Start () {
		// A random first wait keeps shooters from firing in step.
		waitShot = Random.Range(0.0f, shotDelay);
	}
	
	// Update is called once per frame
	void Update () {
		if( waitShot > 0 ) {
			waitShot -= Time.deltaTime;
		} else {
			waitShot = 0;
		}
		if( waitShot <= 0.0f && autoShoot ) {
			AutoShoot();
		}
	}
	
	public void Shoot(Vector2 shotDir, Transform parent = null) {
		// Shoot and AutoShoot share this cooldown, and any call made during it fires nothing.
		if( waitShot > 0 ) return;
		
		Pixel shot = Instantiate(shotType, transform.position, Quaternion.identity) as Pixel;
		shot.dir = shotDir.normalized;
		waitShot = shotDelay + Random.Range(-shotRandomDelay, shotRandomDelay);
		shot.transform.parent = parent;
	}

	public void AutoShoot() {
		for( int i = 0; i < autoShootCnt; i++ ) {
			
			// The angle is in degrees from +x, so the default of 90 with a spread of 20 aims
			// upward at 70 to 109 degrees.
			float angle = shootAngle + Random.Range(-shootAngleRand, shootAngleRand);
			Vector2 shotDir = new Vector2(Mathf.Cos(angle*Mathf.Deg2Rad), Mathf.Sin(angle*Mathf.Deg2Rad));
			// The whole volley fires; the cooldown starts after its last shot.
			waitShot = 0;
			Shoot(shotDir);
		}
	}
}
