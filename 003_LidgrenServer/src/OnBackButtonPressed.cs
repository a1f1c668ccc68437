using UnityEngine;
using System.Collections.Generic;


public class OnBackButtonPressed : MonoBehaviour {

    public List<EventDelegate> actions;
	// Use this for initialization
    void Start() {
	}
	
	// Update is called once per frame
	void Update () {
        // Unity reports the Android back button as Escape; every action runs on each press.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            EventDelegate.Execute(actions);
        }
	}
}
