/*
 * Builds the government whiteboard: a grid of cards for player policy requests, followed by cards
 * for advisor suggestions, either of which can become an active policy. Advisor suggestions are
 * copied in from the government on enable. Refresh drops any request or suggestion that matches an
 * active policy, then rebuilds the grid only when something marked it dirty. Player cards lead to
 * the add-policy forms through GUIGovMenuAddPolicy, while advisor cards are confirmed and added
 * here directly. Within this class adviceNames and advicePolicies are always changed together,
 * index for index.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GUIGovMenuWhiteboard : MonoBehaviour
{
    public GUIGovMenu govMenu;
    public GUIGovMenuAddPolicy govMenuAddPolicy;

    public GameObject cardPrefab;
    public UIGrid grid;

    /// <summary>
    /// Parallel to advicePolicies: entry i is the name of the advisor who suggested policy i.
    /// </summary>
    public List<string> adviceNames;
    public List<GovernmentPolicy> advicePolicies;

    public GameObject emptyListContainer;

    /// <summary>
    /// Index of the last clicked card. It refers to playerRequests when isAdvice is false and to
    /// advicePolicies when isAdvice is true.
    /// </summary>
    public int activeIndex;
    public bool isAdvice;

    /// <summary>
    /// Rebuild runs only while this is set: after Start, OnEnable, the menu's initialize callback,
    /// a removed duplicate or an accepted advice.
    /// </summary>
    bool _isDirty = false;

    void Awake()
    {
        adviceNames = new List<string>();
        advicePolicies = new List<GovernmentPolicy>();
    }

    void Start ()
    {
        if (govMenu == null)
        {
            Debug.LogError(name + " -  GovMenu not assigned yet!");
        }
        else
        {
            // The menu's initialize callback marks the board for a rebuild.
            govMenu.initializeCallback.Add(new EventDelegate(SetDirty));
        }

        if (emptyListContainer != null)
        {
            emptyListContainer.SetActive(false);
        }

        _isDirty = true;
    }
	
	void Update ()
    {
	
	}

    void OnEnable()
    {
        _isDirty = true;

        // Add from advisor menu
        List<AdvisorDataManager.AdvisorData> advices = BoardManager.instance.government.activeAdvices;
        int length = advices.Count;
        for (int i = 0; i < length; i++)
        {
            AddAdvice(advices[i]);
        }

        // Emptying the government's list after copying keeps the same advice from being added
        // again on the next enable.
        BoardManager.instance.government.activeAdvices.Clear();

        Refresh();
    }

    /// <summary>
    /// An advice with several policies yields one entry per policy, each with the same advisor name
    /// and a new GovernmentPolicy built from the advice's policy.
    /// </summary>
    public void AddAdvice(AdvisorDataManager.AdvisorData advice)
    {
        for (int i = 0; i < advice.policies.Length; i++)
        {
            adviceNames.Add(advice.advisorName);
            advicePolicies.Add(new GovernmentPolicy(advice.policies[i]));
        }
    }

    public void Refresh()
    {
        // Check for possible duplicate
        WhiteboardModule.WhiteboardData[] playerPolicy = BoardManager.instance.moduleWhiteboard.playerRequests;
        for (int j = 0; j < playerPolicy.Length; j++)
        {
            // Empty slots and requests whose asset type is COUNT are not real requests, and
            // Rebuild skips them the same way.
            if (playerPolicy[j] != null && playerPolicy[j].data.type != AssetData.AssetType.COUNT)
            {
                bool duplicate = false;

                int length = PolicyManager.Instance.activePolicies.Count;
                for (int i = 0; i < length && !duplicate; i++)
                {
                    GovernmentPolicy activePolicy = PolicyManager.Instance.activePolicies[i];
                    // A match needs the same asset type and the same ban, income-tax and subsidy
                    // flags. The category is not compared, and an active CSR policy never matches.
                    if (
                        activePolicy.assetType == playerPolicy[j].data.type &&
                        activePolicy.isBan == playerPolicy[j].isBan &&
                        !activePolicy.isCSR && // CSR will never be enhanced by player
                        activePolicy.isIncomeTax == playerPolicy[j].isIncomeTax &&
                        activePolicy.isSubsidy == playerPolicy[j].isSubsidy
                    )
                    {
                        duplicate = true;
                    }
                }
                if (duplicate)
                {
                    // The slot is nulled rather than removed, so the other requests keep their
                    // indices.
                    playerPolicy[j] = null;
                    SetDirty();
                }
            }
        }

        // Check for possible duplicate
        for (int j = advicePolicies.Count - 1; j >= 0; j--)
        {
            bool duplicate = false;

            int length = PolicyManager.Instance.activePolicies.Count;
            for (int i = 0; i < length && !duplicate; i++)
            {
                GovernmentPolicy activePolicy = PolicyManager.Instance.activePolicies[i];
                if (
                    activePolicy.assetType == advicePolicies[j].assetType &&
                    activePolicy.isBan == advicePolicies[j].isBan &&
                    activePolicy.isCSR == advicePolicies[j].isCSR &&
                    activePolicy.isIncomeTax == advicePolicies[j].isIncomeTax &&
                    activePolicy.isSubsidy == advicePolicies[j].isSubsidy
                )
                {
                    duplicate = true;
                }
            }
            if (duplicate)
            {
                // Because j runs from the end, these removals never shift an entry that is still
                // to be checked.
                adviceNames.RemoveAt(j);
                advicePolicies.RemoveAt(j);
                SetDirty();
            }
        }

        if (_isDirty)
        {
            Rebuild();
        }
    }

    void Rebuild()
    {
        _isDirty = false;

        bool isEmpty = true;

        // All existing cards are destroyed before the new layout; the child count is read once up
        // front.
        int childCount = grid.transform.childCount;
        for (int i = childCount - 1; i >= 0; i--)
        {
            Destroy(grid.transform.GetChild(i).gameObject);
        }

        bool isNotEmpty = false;
        int colIndex = 0;
        int rowIndex = 0;

        // Add Player Request
        WhiteboardModule.WhiteboardData[] playerPolicyRequest = BoardManager.instance.moduleWhiteboard.playerRequests;

        int length = playerPolicyRequest.Length;
        for (int i = 0; i < length; i++)
        {
            // Cards are positioned by hand in columns and rows. With maxPerLine 3, the fourth card
            // wraps to column 0 of row 1 at (0, -cellHeight).
            if (colIndex >= grid.maxPerLine)
            {
                colIndex = 0;
                rowIndex++;
            }

            if (playerPolicyRequest[i] != null && playerPolicyRequest[i].data.type != AssetData.AssetType.COUNT)
            {
                GameObject obj = (GameObject)Instantiate(cardPrefab);
                obj.transform.parent = grid.transform;
                obj.transform.localPosition = new Vector3(colIndex * grid.cellWidth, - rowIndex * grid.cellHeight);
                obj.transform.localScale = Vector3.one;
                GUIGovMenuWhiteboardElement element = obj.GetComponent<GUIGovMenuWhiteboardElement>();
                if (element == null)
                {
                    Debug.LogError("GUIGovMenuWhiteboard - playerCardPrefab do not have GUIGovMenuWhiteboardElement component");
                }
                else
                {
                    // A player card's index is its slot in playerRequests, so skipped slots leave
                    // gaps, and OnClickPlayerCard reads the same slot back.
                    element.index = i;
                    element.Initialize(playerPolicyRequest[i]);
                    element.onClickEvent = OnClickPlayerCard;
                }

                isNotEmpty = true;
                isEmpty = false;
                colIndex++;
            }
        }

        // This tutorial step starts only when at least one player card was placed and the
        // government seat is human.
        if ( isNotEmpty && TutorialManager.Instance.isTutorGovWhiteboard && GameManager.instance.multiplayerHumanConfig[(int)LidgrenServer.PlayerType.Government] )
        {
            TutorialManager.Instance.StartTutorial(TutorialManager.TutorType.GOV_WHITEBOARD);
        }

        childCount = advicePolicies.Count;

        for (int i = 0; i < childCount; i++)
        {
            if (colIndex >= grid.maxPerLine)
            {
                colIndex = 0;
                rowIndex++;
            }

            GameObject obj = (GameObject)Instantiate(cardPrefab);
            obj.transform.parent = grid.transform;
            obj.transform.localPosition = new Vector3(colIndex * grid.cellWidth, - rowIndex * grid.cellHeight);
            obj.transform.localScale = Vector3.one;
            GUIGovMenuWhiteboardElement element = obj.GetComponent<GUIGovMenuWhiteboardElement>();
            if (element == null)
            {
                Debug.LogError("GUIGovMenuWhiteboard - advisorCardPrefab do not have GUIGovMenuWhiteboardElement component");
            }
            else
            {
                element.Initialize(adviceNames[i], advicePolicies[i]);
                element.onClickEvent = OnClickAdvisorCard;
                // An advisor card's index is its position in advicePolicies, which goes stale once
                // the list shrinks until the next rebuild.
                element.index = i;
            }

            isEmpty = false;
            colIndex++;
        }

        if ( childCount > 0 && TutorialManager.Instance.isTutorGovAdvisors && GameManager.instance.multiplayerHumanConfig[(int)LidgrenServer.PlayerType.Government] )
        {
            TutorialManager.Instance.StartTutorial(TutorialManager.TutorType.GOV_ADVISORS);
        }

        if (emptyListContainer != null)
        {
            // The empty notice appears only when neither kind of card was placed.
            emptyListContainer.SetActive(isEmpty);
        }
    }

    public void SetDirty()
    {
        _isDirty = true;
    }

    /// <summary>
    /// Loads the request's asset and category into the add-policy builder, then opens the form for
    /// the request's kind. The state chosen here replaces the one set inside SetActiveAsset.
    /// </summary>
    public void OnClickPlayerCard(int index)
    {
        activeIndex = index;
        isAdvice = false;

        WhiteboardModule.WhiteboardData playerPolicyRequest = BoardManager.instance.moduleWhiteboard.playerRequests[index];

        govMenuAddPolicy.SetActiveAsset(playerPolicyRequest.data, playerPolicyRequest.data.patchType);

        // Precedence is ban, then subsidy, then income tax; anything else opens the tax form.
        if (playerPolicyRequest.isBan)
        {
            govMenu.ChangeState("policy_add_ban");
        }
        else if (playerPolicyRequest.isSubsidy )
        {
            govMenu.ChangeState("policy_add_sub");
        }
        else if (playerPolicyRequest.isIncomeTax )
        {
            govMenu.ChangeState("policy_add_income_tax");
        }
        else
        {
            govMenu.ChangeState("policy_add_tax");
        }
    }

    /// <summary>
    /// Same confirmation flow as AskAdviceConfirmation, but it neither marks PolicyManager or the
    /// board dirty nor refreshes the cards after removing the entry.
    /// </summary>
    IEnumerator AskRequestConfirmation(int index)
    {
        ConfirmationModule module = BoardManager.instance.moduleConfirmation;
        int id = module.ShowConfirmation(
            adviceNames[index],
            GetPolicyMessage(advicePolicies[index])
        );
        while (!module.IsDone(id))
        {
            yield return null;
        }
        if (module.GetResult(id))
        {
            PolicyManager.Instance.AddPolicy(advicePolicies[index]);
            if ( GameManager.instance.isOnlinePlay )
            {
                LidgrenNetworkManager.instance.SendGovAction(-1,advicePolicies[index]);
            }
            adviceNames.RemoveAt(index);
            advicePolicies.RemoveAt(index);
        }
        else
        {
            govMenu.ChangeState(govMenu.defaultState);
        }
    }

    public void OnClickAdvisorCard(int index)
    {
        activeIndex = index;
        isAdvice = true;

        // Five is the cap on active policies here. At the cap, the click only logs a warning.
        if (PolicyManager.Instance.activePolicies.Count < 5)
        {
            StartCoroutine(AskAdviceConfirmation(index));
        }
        else
        {
            Debug.LogWarning("Policy is full, delete some");
        }

    }

    IEnumerator AskAdviceConfirmation(int index)
    {
        ConfirmationModule module = BoardManager.instance.moduleConfirmation;
        int id = module.ShowConfirmation(
            adviceNames[index],
            GetPolicyMessage(advicePolicies[index])
        );
        while (!module.IsDone(id))
        {
            yield return null;
        }
        if (module.GetResult(id))
        {
            PolicyManager.Instance.AddPolicy(advicePolicies[index]);
            if ( GameManager.instance.isOnlinePlay )
            {
                LidgrenNetworkManager.instance.SendGovAction(-1,advicePolicies[index]);
            }
            // Marks PolicyManager dirty after the add and the optional network send.
            PolicyManager.Instance.SetDirty();
            adviceNames.RemoveAt(index);
            advicePolicies.RemoveAt(index);
            // Marking the board dirty and refreshing rebuilds the cards, so the remaining advisor
            // cards get indices that match the shortened lists.
            SetDirty();

            Refresh();
        }
        else
        {
            // On decline the suggestion stays on the board and the menu returns to its default
            // state.
            govMenu.ChangeState(govMenu.defaultState);
        }
    }

    string GetPolicyMessage(GovernmentPolicy policy)
    {
        return policy.GetMessage();
    }
}
