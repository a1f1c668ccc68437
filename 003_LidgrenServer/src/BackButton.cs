using UnityEngine;

public class BackButton : BaseButton {
 
    // Use this for initialization
    void Start () {
    
    }
    
    // Update is called once per frame
    void Update () {
	
    }

    void OnMouseClick(){
        // Slides the main camera back to the home view at x = 0 over half a second.
        iTween.MoveTo(Camera.main.gameObject,new Vector3(0f,0f,-10f),0.5f);
    }
}
