/*
 * Draws a number as a row of digit objects with the least significant digit on the right,
 * replacing any earlier row.
 */
using UnityEngine;

public class Score : MonoBehaviour {
	public int digits = 6;
	public Transform goNumbers;
	Transform[] goDigits;

	public void SetScore(int score) {
		Vector3 pos = transform.position;
		int cur;
		if( goDigits != null ) {
			foreach(var go in goDigits) {
				Destroy(go.gameObject);
			}
		}
		// Each digit is 4 units wide, so with 6 digits the rightmost lands at x+20 and the
		// leftmost at x.
		pos.x += 4* digits;
		goDigits = new Transform[digits];
		for(int i = 0; i < digits; i++) {
			cur = score % 10;
			score /= 10;
			pos.x -= 4;
			goDigits[i] = Instantiate(goNumbers.GetChild(cur), pos, Quaternion.identity) as Transform;
			goDigits[i].parent = this.transform;
		}
	}
}
