using UnityEngine;

public class GUIManager : MonoBehaviour {

	public GUISkin guiSkin;
	public Color labelColorNumNorm;		// Normal color for numbers labels.
	public Color labelColorNumBad;		// Bad color for numbers labels.
	public Color labelColorNumGood;		// Good color for numbers labels.

	public static GUIManager instance;	// Singleton

	public GUIManager () {
	 }

	void Awake () {
		// The last copy to wake replaces the shared reference, which stays null until any Awake
		// runs.
		instance = this;
	}

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
