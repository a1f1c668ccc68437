/*
 * Toggles one seat between human and computer control in GameManager's multiplayerHumanConfig,
 * where true means human, and shows the matching word.
 */
using UnityEngine;

public class PlayerAIButton : BaseButton {

    public UILabel playerAIText;
    public bool isGov = false;
    public int playerIndex = 0;

    // Use this for initialization
    void Start () {
        UpdateUI();
    }
    
    // Update is called once per frame
    void Update () {
	
    }

    public void OnMouseClick()
    {
        if (isGov)
        {
            // The government seat is always slot 4, so playerIndex is ignored when isGov is set.
            GameManager.instance.multiplayerHumanConfig[4] = !GameManager.instance.multiplayerHumanConfig[4];
        }
        else
        {
            GameManager.instance.multiplayerHumanConfig[playerIndex] = !GameManager.instance.multiplayerHumanConfig[playerIndex];
        }
        UpdateUI();
    }

    void UpdateUI()
    {
        if (isGov)
        {
            playerAIText.text = GameManager.instance.multiplayerHumanConfig[4] ? "human" : "computer";
        }
        else
        {
            playerAIText.text = GameManager.instance.multiplayerHumanConfig[playerIndex] ? "human" : "computer";
        }
    }
}
