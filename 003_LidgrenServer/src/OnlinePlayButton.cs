using UnityEngine;

public class OnlinePlayButton : BaseButton {

    // Use this for initialization
    void Start ()
    {
    
    }
    
    // Update is called once per frame
    void Update () {
	
    }

    void OnMouseClick()
    {
        // Only sets the flag; nothing else changes on this click.
        GameManager.instance.isOnlinePlay = true;
    }
}
