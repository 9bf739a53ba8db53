using UnityEngine;
using System;

public enum SoundMode { DontPlay = 0, OnStart, OnDeath }

public class Pixel : MonoBehaviour {
	public bool isPlayer;
	public float speed = 10.0f;
	public float speedRandom;
	public float friction = 1.0f;
	public Vector2 pos;
	public Vector2 dir;
	public bool adjustCollider;
	public int hitPoints = 1;
	public float destroyTimer;
	public float destroyRandom = 1.0f;
	public Sound defaultSound; 
	public SoundMode playSound;
	public float zPosition;

	// Use this for initialization
	void Start() {
		// Uses local coordinates because many pixels are parented to the mover.
		pos = new Vector2(transform.localPosition.x, transform.localPosition.y);
		if( destroyTimer > 0 ) {
			// Lifetime is destroyTimer ± destroyRandom. A value of 0 or below means no timed
			// death.
			Destroy(gameObject, destroyTimer + UnityEngine.Random.Range(-destroyRandom, destroyRandom) );
		}
		
		speed = UnityEngine.Random.Range(speed - speedRandom, speed + speedRandom);
		
		// The collider is stretched to 1.5 along the travel direction and shifted half a unit
		// back, so it also covers the cell behind.
		if( adjustCollider && dir != Vector2.zero ) {
			BoxCollider bc = GetComponent<BoxCollider>();
			if( Mathf.Abs(dir.x) >= Mathf.Abs(dir.y) ) {
				bc.center = new Vector3(0.5f * -Mathf.Sign(dir.x), 0, 0);
				bc.size   = new Vector3(1.5f * Mathf.Sign(dir.x),  1, 5);
			} else {
				bc.center = new Vector3(0, 0.5f * -Mathf.Sign(dir.y), 0);
				bc.size   = new Vector3(1, 1.5f * Mathf.Sign(dir.y), 5);
			}
		}

		if( playSound == SoundMode.OnStart ) PlaySound(defaultSound);
	}
	
	// Update is called once per frame
	void Update() {
		pos += dir * Time.deltaTime * speed;
		// friction applies per second, independent of frame rate. 0.5 halves speed each second,
		// and 1 keeps it constant.
		speed *= Mathf.Pow(friction, Time.deltaTime);
		transform.localPosition = new Vector3(Mathf.Round(pos.x), Mathf.Round(pos.y), zPosition);
	}
	
	void OnTriggerEnter(Collider other) {
		// Every trigger contact costs one hit point. Only non-player deaths add to the kill score.
		// The death runs once, on the contact that reaches zero, as more may come in the same step.
		hitPoints--;
		if( hitPoints == 0 ) {
			if( !isPlayer ) {
				Game.handler.score++;
			}
			// Destroy takes effect after this frame, so the sound and OnDeath still run.
			Destroy(this.gameObject);
			if( playSound == SoundMode.OnDeath ) PlaySound(defaultSound);
			this.SendMessage("OnDeath", SendMessageOptions.DontRequireReceiver);
		}
	}
	
	public void PlaySound(Sound sound = null) {
		if( sound == null ) { sound = defaultSound; }
		Instantiate(sound, transform.position, Quaternion.identity);
	}
}
