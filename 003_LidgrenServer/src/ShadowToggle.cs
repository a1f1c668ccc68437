using UnityEngine;

public class ShadowToggle : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    void OnGUI()
    {
        if (GUILayout.Button("Toggle light"))
        {
            // Any mode other than Hard, soft included, switches to Hard.
            if(light.shadows == LightShadows.Hard)
            {
                light.shadows = LightShadows.None;
            }
            else
            {
                light.shadows = LightShadows.Hard;
            }
        }
    }
}
