/*
 * Switches between the main camera and a detail camera with its scene, using one IMGUI button at
 * buttonRect whose label and action follow the activated flag.
 */
using UnityEngine;

public class DetailView : MonoBehaviour {
	public bool activated;
	public Camera mainCamera;
	public Camera detailCamera;
	public GameObject detailScene;
	public Rect buttonRect;
	
	// Use this for initialization
	void Start () {
	  
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	/// <summary>
	/// Turns the main camera off before showing the detail scene; DeactivateView undoes each step.
	/// </summary>
	public void ActivateView() {
		activated = true;
		mainCamera.enabled = false;
		detailScene.SetActive(true);
		detailCamera.enabled = true;
	}
	
	public void DeactivateView() {
		activated = false;
		mainCamera.enabled = true;
		detailScene.SetActive(false);
		detailCamera.enabled = false;
	}
	
	void OnGUI () {
		if(activated) {
			if (GUI.Button(buttonRect, "Back")) {
				DeactivateView();
			}		
		}
		else {
			if (GUI.Button(buttonRect, "Detail View")) {
				ActivateView();
			}
		}
	}	
}
