/*
 * Pans and fades a sound by its x distance from the main camera, and removes non-looping sounds
 * after two seconds or once they are silent.
 */
using UnityEngine;

public class Sound : MonoBehaviour {
	public float volume = 1.0f;
	
	// Update is called once per frame
	void Update () {
		if( !audio.loop )
			Destroy(gameObject, 2);
		
		// At 30 units away the sound is fully panned, and at 60 units away its volume has dropped
		// by 1.
		audio.pan = (transform.position.x - Camera.main.transform.position.x) / 30.0f;
		audio.volume = volume - Mathf.Abs(transform.position.x - Camera.main.transform.position.x) / 60.0f;
		audio.pan = Mathf.Clamp(audio.pan, -1.0f, 1.0f);
		audio.volume = Mathf.Clamp(audio.volume, 0.0f, 1.0f);
		if( !audio.loop && audio.volume == 0.0f ) Destroy(gameObject);
	}
}
