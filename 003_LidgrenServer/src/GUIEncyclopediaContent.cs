/*
 * Empty component with no-op Start and Update; holds no state.
 */
using UnityEngine;

public class GUIEncyclopediaContent : MonoBehaviour {
	void Start () {
		
	}
	
	void Update () {
		
	}
}
