/*
 * Turns touches into the mouse messages Unity sends for clicks. A touch that begins on a collider
 * sends OnMouseDown to it, and a cancelled touch sends OnMouseExit. A touch that ends over the
 * same object it began on sends OnMouseUp. touchedObjects remembers, per touch index, the object
 * hit when that touch began.
 */
using UnityEngine;

public class OnTouchDown : MonoBehaviour {
	private GameObject[] touchedObjects;

	// Use this for initialization
	void Start () {
		// One slot for each touch index from 0 to 9.
		touchedObjects = new GameObject[10];	
	}
	
	// Update is called once per frame
	void Update () {
		RaycastHit hit = new RaycastHit();
		for (int i = 0; i < Input.touchCount; i ++){
			TouchPhase phase = Input.GetTouch(i).phase;
			switch(phase){
				case TouchPhase.Began:
					Ray ray = Camera.main.ScreenPointToRay(Input.GetTouch(i).position);
					if (Physics.Raycast(ray, out hit)){
						touchedObjects[i] = hit.transform.gameObject;
						hit.transform.gameObject.SendMessage("OnMouseDown");
					}
					break;
				case TouchPhase.Canceled:
					if (touchedObjects[i] != null) {
						touchedObjects[i].SendMessage("OnMouseExit");
					}
					touchedObjects[i] = null;
					break;
				case TouchPhase.Ended:
					Ray ray2 = Camera.main.ScreenPointToRay(Input.GetTouch(i).position);
				// A release counts only when the ray at the end hits the same object that was hit
				// at the start.
				if (Physics.Raycast(ray2, out hit) && touchedObjects[i] == hit.transform.gameObject){
						touchedObjects[i].SendMessage("OnMouseUp");
					}
					touchedObjects[i] = null;
					break;
				case TouchPhase.Moved:
					break;
				case TouchPhase.Stationary:
					break;
			}
		}
	}
}
