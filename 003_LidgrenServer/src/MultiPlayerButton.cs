/*
 * Switches the menu into multiplayer with the government in play. It then refreshes the
 * player-count and government menus so they show the new flags, and slides the camera to x = 20
 * over half a second; BackButton slides it back to x = 0.
 */
using UnityEngine;

public class MultiPlayerButton : BaseButton {

    public PlayerNumButton playerNumMenu;
    public GovJoinButton govMenu;
    
    // Use this for initialization
    void Start () {
    
    }
    
    // Update is called once per frame
    void Update () {
	
    }

    void OnMouseClick()
    {
        GameManager.instance.isMultiplayer = true;
        GameManager.instance.isGovInPlay = true;

        playerNumMenu.UpdateUI();
        govMenu.UpdateUI();

        iTween.MoveTo(Camera.main.gameObject, new Vector3(20f, 0f, -10f), 0.5f);
    }
}
