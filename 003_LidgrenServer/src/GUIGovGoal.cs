/*
 * Shows the government goal window. Start adds Initialize to PLAYER_PREPARE_START, Hide to COUNT
 * and Refresh to UI updates, wires the close button, and hides the window. Initialize turns each
 * goal container on or off once from GameManager's goal flags. It opens the window three seconds
 * later, but only on a government turn played by a local human. Refresh writes every goal as
 * value/target.
 */
using UnityEngine;
using System.Collections.Generic;

public class GUIGovGoal : MonoBehaviour
{
    public GameObject ui;
    public UIWidget containerLivelihood;
    public UIWidget containerWelfare;
    public UIWidget containerCash;
    public UIWidget containerCarbon;
    public UIWidget containerBiodiff;
    public UIWidget containerFood;
    public UILabel labelLivelihood;
    public UILabel labelWelfare;
    public UILabel labelCash;
    public UILabel labelCarbon;
    public UILabel labelBiodiff;
    public UILabel labelFood;


    public UIButton buttonClose;

    public Government gov;
    private bool initialized;

    void Awake()
    {
        // Without an assigned root, the window is this component's own GameObject.
        if (ui == null) ui = gameObject;
        ui.SetActive(true);
    }

    void Start()
    {
        BoardManager.instance.onEnterEventTrigger[(int)BoardManager.BoardState.PLAYER_PREPARE_START].events.Add(new EventDelegate(Initialize));
        BoardManager.instance.onEnterEventTrigger[(int)BoardManager.BoardState.COUNT].events.Add(new EventDelegate(Hide));
        BoardManager.instance.onUpdateUI.Add(new EventDelegate(Refresh));
        gov = BoardManager.instance.government;
        buttonClose.onClick.Add(new EventDelegate(Hide));
        Hide();
    }

    public void Initialize()
    {
        if (gov == null) gov = BoardManager.instance.government;

        // Container visibility is set only on the first call. The flag indices don't follow the
        // field order: 0 livelihood, 1 welfare, 2 carbon, 3 biodiversity, 4 food, 5 cash.
        if (!initialized)
        {
            initialized = true;
            containerLivelihood.gameObject.SetActive(GameManager.instance.govGoals[0]);
            containerWelfare.gameObject.SetActive(GameManager.instance.govGoals[1]);
            containerCarbon.gameObject.SetActive(GameManager.instance.govGoals[2]);
            containerBiodiff.gameObject.SetActive(GameManager.instance.govGoals[3]);
            containerFood.gameObject.SetActive(GameManager.instance.govGoals[4]);
            containerCash.gameObject.SetActive(GameManager.instance.govGoals[5]);
        }

        // The window only shows on the government's turn when it is played locally by a human.
        // Turns played by AI or over the network keep it hidden.
        if (BoardManager.instance.isGovernmentTurn && !gov.isAI && !gov.isNetwork)
        {
            // The coroutine runs on BoardManager because ui may be this object and is hidden at
            // this point. Unity will not start a coroutine on an inactive GameObject.
            BoardManager.instance.StartCoroutine(DelayedShow());
        }
        else ui.SetActive(false);
        // Labels are updated even when the window stays hidden, so they are current whenever it
        // next opens.
        Refresh();
    }

    public void Hide()
    {
        ui.SetActive(false);
    }

    System.Collections.IEnumerator DelayedShow()
    {
        yield return new WaitForSeconds(3f);
        // The turn and control checks are repeated after the three-second wait, so the window
        // stays closed if the situation changed during the delay.
        if (BoardManager.instance.isGovernmentTurn && !gov.isAI && !gov.isNetwork)
        {
            ui.SetActive(true);
        }
    }


    [ContextMenu("Refresh UI")]
    public void Refresh()
    {
        if (gov == null) gov = BoardManager.instance.government;
        // Example output is "3/5": the current value, a slash, then the target.
        labelLivelihood.text = gov.goalValueLivelihood + "/" + gov.goalTargetLivelihood;
        labelWelfare.text = gov.goalValueWelfare + "/" + gov.goalTargetWelfare;
        labelCash.text = gov.goalValueCash + "/" + gov.goalTargetCash;
        labelCarbon.text = gov.goalValueCarbon + "/" + gov.goalTargetCarbon;
        labelBiodiff.text = gov.goalValueBiodiff + "/" + gov.goalTargetBiodiff;
        labelFood.text = gov.goalValueFood + "/" + gov.goalTargetFood;
    }
}
