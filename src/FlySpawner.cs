/*
 * During play, this spawns a fly at this spot every spawnDelay seconds, but skips each spawn with
 * a chance of weaponizeFactor percent.
 */
using UnityEngine;

public class FlySpawner : MonoBehaviour {
	public Pixel flyPrefab;
	public float spawnDelay = 10.0f;

	float waitSpawn;

	// Use this for initialization
	void Start () {
		// A random first wait keeps spawners out of step.
		waitSpawn = Random.Range(0.0f, spawnDelay);
	}
	
	// Update is called once per frame
	void Update () {
		if( Game.handler.gameState != GameState.InGame ) return;

		if( waitSpawn > 0.0f ) {
			waitSpawn -= Time.deltaTime;
		} else {
			waitSpawn = spawnDelay;
			if( Random.Range(0,100) >= Game.handler.weaponizeFactor ) {
				Instantiate(flyPrefab, transform.position, Quaternion.identity);
			}
		}
	}
}
