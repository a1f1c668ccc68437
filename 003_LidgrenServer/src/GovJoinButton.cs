/*
 * Toggles whether the government role is played and shows Yes or No. The government options panel
 * appears only when the game is not single-player and the government is in play. If no label is
 * assigned, the button uses a UILabel on its own object.
 */
using UnityEngine;

public class GovJoinButton : BaseButton {

    public UILabel govText;
    public GameObject govUI;

    // Use this for initialization
    void Start ()
    {
        if (govText == null)
        {
            govText = GetComponent<UILabel>();
        }

        UpdateUI();
    }
    
    // Update is called once per frame
    void Update () {
	
    }

    public void OnMouseClick()
    {
        GameManager.instance.isGovInPlay = !GameManager.instance.isGovInPlay;
        UpdateUI();
    }

    public void UpdateUI()
    {
        govText.text = "" + (GameManager.instance.isGovInPlay ? "Yes" : "No");
        govUI.SetActive(!GameManager.instance.isSinglePlayer && GameManager.instance.isGovInPlay);
    }
}
