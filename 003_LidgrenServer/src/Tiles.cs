/*
 * Empty behaviour flagged to run in edit mode as well as play mode.
 */
using UnityEngine;

[ExecuteInEditMode]
public class Tiles : MonoBehaviour {

	void Start () {
	}

	void Update () {
	}
		
}
