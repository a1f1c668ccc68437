using UnityEngine;

public class SinglePlayerButton : BaseButton {

    public PlayerNumButton playerNumMenu;
    public GovJoinButton govMenu;

    // Use this for initialization
    void Start ()
    {
    
    }
    
    // Update is called once per frame
    void Update () {
	
    }

    public void OnMouseClick()
    {
        // Single player keeps the government in play, but GovJoinButton then hides its panel.
        GameManager.instance.isSinglePlayer = true;
        GameManager.instance.isGovInPlay = true;

        playerNumMenu.UpdateUI();
        govMenu.UpdateUI();
    }
}
