/*
 * Lets the menu pick the government difficulty and, in custom mode, six goal toggles, all stored
 * on GameManager. OnClick cycles the mode through 0, 1 and 2 (Easy, Hard, Custom) and wraps back
 * to 0. UpdateData copies the toggles into the goals, and UpdateUI writes the mode label, the
 * container visibility and the toggle states back from GameManager.
 */
using UnityEngine;

public class ButtonGovDiff : MonoBehaviour {

    public UILabel label;
    public UIWidget customContainer;
    public UIToggle[] goalToggles;

    void Start()
    {
        UpdateUI();
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void OnClick()
    {
        GameManager.instance.govGoalType = (GameManager.instance.govGoalType + 1) % 3;
        UpdateUI();
    }

    public void UpdateData()
    {
        // Both goalToggles and govGoals need at least six entries.
        for (int i = 0; i < 6; i++)
        {
            GameManager.instance.govGoals[i] = goalToggles[i].value;
        }
        UpdateUI();
    }

    public void UpdateUI()
    {
        switch (GameManager.instance.govGoalType)
        {
            case 0:
                label.text = "Easy";
                break;
            case 1:
                label.text = "Hard";
                break;
            case 2:
                label.text = "Custom";
                break;
        }

        customContainer.gameObject.SetActive(GameManager.instance.govGoalType == 2);

        for (int i = 0; i < 6; i++)
        {
            goalToggles[i].value = GameManager.instance.govGoals[i];
        }
    }
}
