using UnityEngine;

public class GotoSceneButton : BaseButton {

    public string sceneName;

    // Use this for initialization
    void Start () {
    
    }
    
    // Update is called once per frame
    void Update () {
	
    }

    public void OnMouseClick()
    {
        // Loads the scene named in the inspector; an empty or unknown name fails at load time.
        Application.LoadLevel(sceneName);
    }
}
