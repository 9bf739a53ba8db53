/*
 * Builds a house from alternating floor and window rows topped by a plain roof. With a chance of
 * weaponizeFactor percent it gets a fire roof instead, which counts as an enemy. The house is
 * removed once it is 10 units behind the mover.
 */
using UnityEngine;

public class House : MonoBehaviour {
	public int height;

	public bool weaponized;
	
	void Awake() {
		// Range(2,7) returns 2 to 6, so heights are odd values from 5 to 13.
		height = Random.Range(2,7) * 2 + 1;
	}

	// Use this for initialization
	void Start () {
		for( int i = 0; i < height; i++ ) {
			if( i%2 == 0 ) {
				AddRow(Game.handler.genFloor, i);	
			} else {
				AddRow(Game.handler.genWindow, i);
			}
		}
		
		if( Random.Range(0,100) >= Game.handler.weaponizeFactor ) {
			AddRow(Game.handler.genRoof, height);	
		} else {
			AddRow(Game.handler.genRoofFire, height);
			weaponized = true;
			Game.handler.enemyCount++;
		}
	}
	
	// Update is called once per frame
	void Update () {
		if( Game.handler.mover.pos.x - 10 > this.transform.position.x ) {
			Destroy(this.gameObject);
			if( this.weaponized ) {
				Game.handler.enemyCount--;
			}
		}
	}

	Transform AddRow(Transform genType, int floor) {
		Vector3 pos = new Vector3(transform.position.x, floor, -1);
		// A random child of the generator serves as the row template.
		Transform rowGen = genType.GetChild(Random.Range(0,genType.childCount));
		Transform rowGO = Instantiate(rowGen, pos, Quaternion.identity) as Transform;
		rowGO.parent = this.transform;
		return rowGO;
	}
}
