/*
 * Shows the government's cash only during the government's turn. Start hides this object and hooks
 * Initialize to each prepare phase. Initialize shows and refreshes the display on a government
 * turn and hides it otherwise. Refresh also runs on every UI update.
 */
using UnityEngine;

public class GUIGovStatus : MonoBehaviour
{
    public UILabel labelCash;

    void Start()
    {
        BoardManager.instance.onEnterEventTrigger[(int)BoardManager.BoardState.PLAYER_PREPARE_START].events.Add(new EventDelegate(Initialize));
        BoardManager.instance.onUpdateUI.Add(new EventDelegate(Refresh));
        gameObject.SetActive(false);
    }

    public void Initialize()
    {
        if (BoardManager.instance.isGovernmentTurn)
        {
            gameObject.SetActive(true);
            Refresh();
        }
        else gameObject.SetActive(false);
    }

    public void Refresh()
    {
        labelCash.text = "" + BoardManager.instance.government.wallet.cash;
    }
}
