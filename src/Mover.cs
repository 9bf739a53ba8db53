using UnityEngine;

public class Mover : MonoBehaviour {
	public Vector2 pos;
	public Vector2 dir;
	public float speed = 10.0f;
	
	// Use this for initialization
	void Start () {
		pos = new Vector2(transform.position.x, transform.position.y);
	}
	
	// Update is called once per frame
	void Update () {
		pos += dir * Time.deltaTime * speed;
		// pos keeps the fractional progress while the transform snaps to whole units.
		transform.position = new Vector3(Mathf.Round(pos.x), Mathf.Round(pos.y));
	}
}
