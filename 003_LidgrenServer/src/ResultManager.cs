/*
 * Fills a results screen from static per-player arrays. It falls back to sample data when names is
 * empty. Each row shows one player's scores, and the highest total is marked as the winner.
 * Government goals are scored and their points total selects a lose, medium or win title. The
 * screen then queues the winner and government-result tutorials, and Escape returns to the main
 * menu.
 */
using UnityEngine;
using System.Collections;

public class ResultManager : MonoBehaviour {
    /// <summary>
    /// The arrays are parallel: index i of every per-player array describes the same player as
    /// elements[i], so each array must be at least as long as elements. govGoalValues and
    /// govGoalTargets are indexed by goal instead and must cover labelGovGoalValues.
    /// </summary>
    public static string[] names;
    public static int[] avatarIndexes;
    public static int[] colorIndexes;
    public static int[] cashes;
    public static int[] assets;
    public static int[] loans;
    public static int[] carbons;
    public static int[] carbonsBonus;
    public static int[] biodiffs;
    public static int[] biodiffsBonus;
    public static int[] foods;
    public static int[] foodsBonus;
    public static int[] totalScores;
    public static int[] govGoalValues;
    public static int[] govGoalTargets;

    public ResultElement[] elements;
    public UILabel[] labelWinner;
    public UILabel[] labelGovWinner;
    public UILabel[] labelGovGoalValues;
    public UILabel[] labelGovGoalResults;
    public GameObject[] toggleButtons;

    [System.Serializable]
    public class ResultElement {
        public UISprite spriteColor;
        public UISprite photoSprite;
        public UILabel labelName;
        public UILabel labelCash;
        public UILabel labelAsset;
        public UILabel labelLoan;
        public UILabel labelCarbon;
        public UILabel labelCarbonBonus;
        public UILabel labelBiodiff;
        public UILabel labelBiodiffBonus;
        public UILabel labelFood;
        public UILabel labelFoodBonus;
        public UILabel labelTotal;
    }

    void Start() {
        Screen.sleepTimeout = SleepTimeout.SystemSetting;
        RealStart();
    }

    IEnumerator DelayedStart() {
        while (GeneralDataManager.instance == null) yield return 0;
        while (GameManager.instance == null) yield return 0;
        RealStart();
    }

    void RealStart() {
        int winnerIndex = -1;
        // The comparison below is strict, so on tied totals the first row wins, and a total of
        // -9999 or less never wins.
        int winnerScore = -9999;

        if (names == null || names.Length == 0) {
            
            // All sample names are empty, so with this data every row is blanked, winnerIndex
            // stays -1 and the winner labels keep their existing text.
            names = new string[]        { ""   , ""   , ""   , ""    };
            avatarIndexes = new int[]   {   1   ,   2 ,   3  ,   4   };
            colorIndexes = new int[]    {   0   ,   1 ,   2  ,   3   };
            cashes = new int[]          {   1   ,   2 ,   3  ,   4   };
            assets = new int[]          {   1   ,   2 ,   3  ,   4   };
            loans = new int[]           {   1   ,   2 ,   3  ,   4   };
            carbons = new int[]         {   1   ,   2 ,   3  ,   4   };
            carbonsBonus = new int[]    {   1   ,   2 ,   3  ,   4   };
            biodiffs = new int[]        {   1   ,   2 ,   3  ,   4   };
            biodiffsBonus = new int[]   {   1   ,   2 ,   3  ,   4   };
            foods = new int[]           {   1   ,   2 ,   3  ,   4   };
            foodsBonus = new int[]      {   1   ,   2 ,   3  ,   4   };
            totalScores = new int[]     {   1   ,   2 ,   3  ,   4   };
            govGoalValues = new int[]   {   1   ,   2 ,   3  ,   4  ,5,6};
            govGoalTargets = new int[]  {   1   ,   2 ,   6  ,   4  ,5,8};

        }

        for (int i = 0; i < elements.Length; i++) {
            ResultElement e = elements[i];
            // A player counts as present only when the name is non-empty. colorIndexes[i] then
            // picks an entry from GeneralDataManager.instance.playerStatusColors.
            if (names[i] != null && names[i].Length > 0) {
                if (e.spriteColor != null) {
                    e.spriteColor.color = GeneralDataManager.instance.playerStatusColors[colorIndexes[i]];
                }
                if (e.labelName != null) {
                    e.labelName.text = names[i];
                }
                e.labelCash.text = "" + cashes[i];
                e.labelAsset.text = "" + assets[i];
                e.labelLoan.text = "" + loans[i];
                e.labelCarbon.text = "" + carbons[i];
                e.labelCarbonBonus.text = "" + carbonsBonus[i];
                e.labelBiodiff.text = "" + biodiffs[i];
                e.labelBiodiffBonus.text = "" + biodiffsBonus[i];
                e.labelFood.text = "" + foods[i];
                e.labelFoodBonus.text = "" + foodsBonus[i];
                e.labelTotal.text = "" + totalScores[i];

                if (totalScores[i] > winnerScore) {
                    winnerIndex = i;
                    winnerScore = totalScores[i];
                }
            } else {
                if (e.spriteColor != null) {
                    e.spriteColor.gameObject.SetActive(false);
                }
                if (e.labelName != null) {
                    e.labelName.text = "";
                }
                e.labelCash.text = "";
                e.labelAsset.text = "";
                e.labelLoan.text = "";
                e.labelCarbon.text = "";
                e.labelCarbonBonus.text = "";
                e.labelBiodiff.text = "";
                e.labelBiodiffBonus.text = "";
                e.labelFood.text = "";
                e.labelFoodBonus.text = "";
                e.labelTotal.text = "";
            }
        }

        for (int i = 0; winnerIndex >= 0 && i < labelWinner.Length; i++) {
            labelWinner[i].text = names[winnerIndex] + " WIN!";
            elements[winnerIndex].labelTotal.fontSize += 6;
        }

        // A goal earns 2 points when its value exceeds the target, 1 when they are equal and 0
        // when it is below. With the sample data and all goals enabled, goals 0, 1, 3 and 4 are
        // equal (4 points), and 3/6 and 6/8 fall short, so the medium title is shown.
        int countAchieve = 0;
        for (int i = 0; i < labelGovGoalValues.Length; i++) {
            // Only goals flagged in GameManager.instance.govGoals are scored; the others show "-"
            // and add nothing.
            if (GameManager.instance.govGoals[i]) {
                labelGovGoalValues[i].text = "" + govGoalValues[i] + "/" + govGoalTargets[i];
                if (govGoalValues[i] > govGoalTargets[i]) {
                    labelGovGoalResults[i].text = Localization.Get("window.result.government.goal.achieved");
                    countAchieve += 2;
                } else if (govGoalValues[i] == govGoalTargets[i]) {
                    labelGovGoalResults[i].text = Localization.Get("window.result.government.goal.fair");
                    countAchieve++;
                } else {
                    labelGovGoalResults[i].text = Localization.Get("window.result.government.goal.notachieved");
                }
            } else {
                labelGovGoalValues[i].text = "-";
                labelGovGoalResults[i].text = "";
            }
        }

        for (int i = 0; i < labelGovWinner.Length; i++) {
            // Thresholds: under 4 points loses, 4 to 7 is medium, and 8 or more wins.
            if (countAchieve < 4) {
                labelGovWinner[i].text = Localization.Get("window.result.government.title.lose");
            } else if (countAchieve < 8) {
                labelGovWinner[i].text = Localization.Get("window.result.government.title.med");
            } else {
                labelGovWinner[i].text = Localization.Get("window.result.government.title.win");
            }
        }

        StartCoroutine(Tutorial());
    }

    /// <summary>
    /// Each tutorial starts only if its flag is set. The winner tutorial comes first, followed by a
    /// one-second wait before the government-result check.
    /// </summary>
    IEnumerator Tutorial() {
        if (TutorialManager.Instance.isTutorPlyWinner) {
            TutorialManager.Instance.StartTutorial(TutorialManager.TutorType.PLY_WINNER);
            yield return new WaitForSeconds(1f);
        }
        if (TutorialManager.Instance.isTutorGovResult) {
            TutorialManager.Instance.StartTutorial(TutorialManager.TutorType.GOV_RESULT);
            yield return new WaitForSeconds(1f);
        }
    }

    void Update() {

        if (Input.GetKeyDown(KeyCode.Escape)) {
            GoToMainMenu();
        }

    }

    void OnDestroy() {

    }

    public void GoToMainMenu() {

        Application.LoadLevel("Main Menu");
    }

}
