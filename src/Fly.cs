/*
 * Steers an enemy one axis at a time toward the player, and keeps the shared enemy count up to
 * date from spawn to death.
 */
using UnityEngine;

public class Fly : MonoBehaviour {
	Pixel pixel;

	void Awake() {
		pixel = GetComponent<Pixel>();
	}

	// Use this for initialization
	void Start() {
		Game.handler.enemyCount++;
		transform.parent = Game.handler.mover.transform;
	}
	
	// Update is called once per frame
	void Update() {
		if( Game.handler.player == null ) return;

		Vector2 playerDir = Game.handler.player.pos - pixel.pos;

		// Ties go to the vertical axis, so an offset of (3,-3) gives a direction of (0,-1).
		if( Mathf.Abs(playerDir.x) > Mathf.Abs(playerDir.y) ) {
			pixel.dir = new Vector2(Mathf.Sign(playerDir.x),0);
		} else {
			pixel.dir = new Vector2(0, Mathf.Sign(playerDir.y));
		}
	}

	void OnDeath() {
		Game.handler.enemyCount--;
	}
}
