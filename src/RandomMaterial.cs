/*
 * Gives the renderer a random material from the list, if the list has any.
 */
using UnityEngine;

public class RandomMaterial : MonoBehaviour {
	
	public Material[] materials;
	// Use this for initialization
	void Awake() {
		if( materials.Length > 0 ) {
			renderer.material = materials[Random.Range(0,materials.Length)];
		}
	}
}
