/*
 * Shows the turn label and replays its tweens each time the board's event trigger at index 4
 * fires. With alwaysShow off, it shows only when the acting side, the government or the current
 * player, is neither AI nor networked. Start fills the label and tweeners from this object when
 * they are not assigned.
 */
using UnityEngine;

public class GUITurnInfo : MonoBehaviour {

    public UILabel labelTurn;

    public UITweener[] tweeners;
    /// <summary>
    /// When false, the label appears only on local human turns and omits the "/total" part.
    /// </summary>
    public bool alwaysShow = true;

    void Start() {
        if (labelTurn == null) {
            labelTurn = gameObject.GetComponent<UILabel>();
        }

        if (tweeners == null || tweeners.Length == 0) {
            tweeners = gameObject.GetComponents<UITweener>();
        }

        BoardManager.instance.onEnterEventTrigger[4].events.Add(new EventDelegate(Show));
    }

    public void Show() {
        BoardManager man = BoardManager.instance;

        if (alwaysShow || 
         (man.isGovernmentTurn && !man.government.isAI && !man.government.isNetwork)
             || (!man.isGovernmentTurn && !man.currentPlayer.isAI && !man.currentPlayer.isNetwork)) {
            // Shows the last-turn text when the board turn equals the game's turn count, or when
            // the game was forced to end.
            if (BoardManager.instance.gameTurn == GameManager.instance.gameTurn || BoardManager.instance.forcedEndGame) {
                labelTurn.text = Localization.Get("general.term.lastturn");
            } else {
                // For example, turn 3 of 20 with alwaysShow gives the turn word followed by "
                // 3/20"; without alwaysShow it is only " 3".
                labelTurn.text = Localization.Get("encyclopedia.title.parameter.turn") + " " + BoardManager.instance.gameTurn + (alwaysShow ? "/" + GameManager.instance.gameTurn : string.Empty);
            }

            for (int i = 0; i < tweeners.Length; ++i) {
                // Resetting first makes every showing replay from the start.
                tweeners[i].ResetToBeginning();
                tweeners[i].PlayForward();
            }
        }
    }
}
