using UnityEngine;

public class Rocket : MonoBehaviour {
	public Sound explosionSound;
	public int minExplosionHeight = 5;
	public int maxExplosionHeight = 25;
	
	float startY;
	int explosionHeight;
	bool exploded;
	// Use this for initialization
	void Start () {
		startY = transform.position.y;

		// The exclusive max gives heights from 5 to 24 with the defaults.
		explosionHeight = Random.Range(minExplosionHeight,maxExplosionHeight);
		
		// Each rocket gets its burst shot from a random child of genRocketFire.
		Transform rocketFire = Game.handler.genRocketFire.GetChild(Random.Range(0,Game.handler.genRocketFire.childCount));
		GetComponent<Shooter>().shotType = rocketFire.GetComponent<Pixel>();
	}
	
	// Update is called once per frame
	void Update () {
		// Explodes after climbing past explosionHeight, or on any trigger contact.
		if( transform.position.y - startY > explosionHeight ) {
			Explode();	
		}
	}
	
	void OnTriggerEnter(Collider other) {
		Explode();
	}
	
	/// <summary>
	/// The sound and burst happen before Destroy, while the position and components are still
	/// present. Only the first call explodes, as more contacts may come in the same step.
	/// </summary>
	void Explode() {
		if( exploded ) return;
		exploded = true;
		GetComponent<Pixel>().PlaySound(explosionSound);
		GetComponent<Shooter>().AutoShoot();
		Destroy(gameObject);
	}
}
