/*
 * Raises or lowers GameManager's player count, depending on isIncrementButton, and displays it; no
 * bound is applied here.
 */
using UnityEngine;

public class PlayerNumButton : BaseButton {

    public UILabel playerNumText;
    public GameObject[] uiPlayerAI;

    public bool isIncrementButton = true;

    // Use this for initialization
    void Start ()
    {
        UpdateUI();
    }
    
    // Update is called once per frame
    void Update () {
	
    }

    public void OnMouseClick()
    {
        if (isIncrementButton)
        {
            GameManager.instance.playerNumber++;
        }
        else
        {
            GameManager.instance.playerNumber--;
        }
        UpdateUI();
    }

    public void UpdateUI()
    {
        playerNumText.text = "" + GameManager.instance.playerNumber;

        for (int i = 0; i < uiPlayerAI.Length; i++)
        {
            // Shows the first playerNumber AI rows, and only in multiplayer: with 3 players and 4
            // rows, rows 0 to 2 are shown.
            uiPlayerAI[i].SetActive(GameManager.instance.isMultiplayer && i < GameManager.instance.playerNumber);
        }
    }
}
