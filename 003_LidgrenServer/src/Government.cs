/*
 * Models the government side of the board game. It owns a wallet, stores its active goals as a
 * bitmask, and reads each goal's current value live from the board to compare with a target.
 * StartTurn collects advisor entries whose turn, landscape or cash conditions match into
 * activeAdvices and refreshes policy influence. On the next frame it hands the turn to the input
 * component chosen by UpdateInput. DoAdvisorData plays one advice through confirmation dialogs:
 * each advised policy, a CSR levy on the richest player and an environmental tax on the worst
 * player, each applied only when accepted.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Government : MonoBehaviour
{
	#region SETTING_VARIABLES

    /// <summary>
    /// Goal flags are distinct powers of two, so they combine in goalType; livelihood plus carbon,
    /// for example, is 1 | 4 = 5.
    /// </summary>
    public const int GOVERNMENT_GOAL_LIVELIHOOD = 1;
	public const int GOVERNMENT_GOAL_WELFARE = 2;
	public const int GOVERNMENT_GOAL_CARBON = 4;
	public const int GOVERNMENT_GOAL_BIODIVERSITY = 8;
    public const int GOVERNMENT_GOAL_FOOD = 16;
    public const int GOVERNMENT_GOAL_CASH = 32;
	
	public bool busy = false;
	public bool isAI = false;
    public bool isNetwork = false;
    public Wallet wallet;
    /// <summary>
    /// Bitmask of the GOVERNMENT_GOAL_ flags; Start rebuilds it, and DoStartTurn tests each bit to
    /// choose which advisor sets to check.
    /// </summary>
    public int goalType = -1;
	public int CSRfund = 0;
	
	public Board3D board;
    public BaseGovInput playerInput;
	
	
	//Goal target
	public int goalTargetLivelihood;

	public int goalTargetWelfare;

	public int goalTargetCarbon;

	public int goalTargetBiodiff;

    public int goalTargetFood;
    
    public int goalTargetCash;
    
	//-----------------------
	
	//Goal value
    public int goalValueLivelihood
    {
        get
        {
            int value = 0;
            
            Player[] playerCol = BoardManager.instance.players;
            // Sums each active player's net gain: cash above the starting cash, plus asset value,
            // minus loans. A player with 1200 cash against 1000 starting, 300 in assets and 100
            // borrowed adds 400. The loop expects players to hold at least playerNumber entries.
            for (int i=GameManager.instance.playerNumber-1; i>=0; --i) {
                value += playerCol[i].wallet.cash - Wallet.INITIAL_PLAYER_CASH + playerCol[i].assetValue - playerCol[i].wallet.loanTaken;
            }
            
            // The government's own cash change since the start is added to the players' total.
            return value + this.wallet.cash - Wallet.INITIAL_GOV_CASH;
        }
    }
    public int goalValueWelfare
    {
        get
        {
			return BoardManager.instance.communityWallet.cash;
        }
    }
    public int goalValueCarbon
    {
        get
        {
            // The int cast truncates fractional emissions toward zero.
            return (int)BoardManager.instance.landscape.data.co2Emission;
        }
    }
    public int goalValueBiodiff
    {
        get
        {
            return BoardManager.instance.landscape.data.biodifersityRank;
        }
    }
    public int goalValueFood
    {
        get
        {
            return BoardManager.instance.landscape.data.foodSecurityRank;
        }
    }
    public int goalValueCash
    {
        get
        {
            // Reads the wallet of the board's registered government, not this.wallet directly.
            return BoardManager.instance.government.wallet.cash;
        }
    }
    //----------
    
    //condition for goals
    public bool isGoalDoneLivelihood
    {
        // Goals need the value to pass the target strictly, so a value equal to the target does
        // not count as done.
        get { return goalValueLivelihood > goalTargetLivelihood; }
    }
    public bool isGoalDoneWelfare
    {
        get { return goalValueWelfare > goalTargetWelfare; }
    }
    public bool isGoalDoneCarbon
    {
        // Carbon is the one goal met by staying low: emissions of 90 against a target of 100 count
        // as done.
        get { return goalValueCarbon < goalTargetCarbon; }
    }
    public bool isGoalDoneBiodiff
    {
        get { return goalValueBiodiff > goalTargetBiodiff; }
    }
    public bool isGoalDoneFood
    {
        get { return goalValueFood > goalTargetFood; }
    }
    public bool isGoalDoneCash
    {
        get { return goalValueCash > goalTargetCash; }
    }
	//---------------
    
    //Make GOV can show comm with the advisor
    public List<AdvisorDataManager.AdvisorData> activeAdvices;

    // is players join game yet?
    public bool isJoinGame = true;

    #endregion
    #region MONOBEHAVIOUR

    void Awake()
    {
        if (wallet == null)
            wallet = GetComponent<Wallet>();

        // A missing wallet is logged and replaced by a new component, so later code can rely on
        // wallet being set.
        if (wallet == null)
        {
            Debug.LogError("Error: " + name + " has no wallet");
            wallet = gameObject.AddComponent<Wallet>();
        }
		
		CSRfund = 0;

        // A serialized list may already exist, so a new one is created only when the list is
        // absent.
        if (activeAdvices == null)
        {
            activeAdvices = new List<AdvisorDataManager.AdvisorData>();
        }
    }


    void Start()
    {
        // Every goal flag in GameManager is set to true here and then the cash goal is turned off.
        // goalType therefore always ends as 1|2|4|8|16 = 31, whatever was chosen before.
        for (int i = 0; i < 6; ++i)
        {
            GameManager.instance.govGoals[i] = true;
        }

        GameManager.instance.govGoals[5] = false;
        goalType = 0;
        if (GameManager.instance.govGoals[0])
            goalType |= GOVERNMENT_GOAL_LIVELIHOOD;

        if (GameManager.instance.govGoals[1])
            goalType |= GOVERNMENT_GOAL_WELFARE;

        if (GameManager.instance.govGoals[2])
            goalType |= GOVERNMENT_GOAL_CARBON;

        if (GameManager.instance.govGoals[3])
            goalType |= GOVERNMENT_GOAL_BIODIVERSITY;

        if (GameManager.instance.govGoals[4])
            goalType |= GOVERNMENT_GOAL_FOOD;

        if (GameManager.instance.govGoals[5])
            goalType |= GOVERNMENT_GOAL_CASH;

        // Fills the wallet with the starting government cash, which goalValueLivelihood later
        // subtracts again.
        wallet.SetAmmount(Wallet.INITIAL_GOV_CASH);
        UpdateInput();
    }

    void Update()
    {
        
    }

    #endregion
    #region PUBLIC_METHODS
    
    /// <summary>
    /// Picks the input component by priority: network over AI over human. It falls back to the
    /// human input when the chosen one is missing. Call it again after changing isAI or isNetwork.
    /// </summary>
    public void UpdateInput()
    {
        if (isNetwork) {
            this.playerInput = GetComponent<GovNetworkInput>();
        } else if (isAI) {
            this.playerInput = GetComponent<GovAIInput>();
        } else {
            this.playerInput = GetComponent<GovHumanInput>();
        }
        
        if (this.playerInput == null) {
            Debug.LogError(name + " cannot get input according to its status!!! Using default human input");
            this.playerInput = GetComponent<GovHumanInput>();
        }
        // The input gets a back-reference to this government; if even the human input is missing,
        // playerInput stays null.
        if (this.playerInput != null)
            playerInput.gov = this;
    }
    
    public void UpdateInfluence()
    {
        BoardManager.instance.policyManager.UpdateActivePolicy(this);
    }
    
    public void StartTurn()
    {
        // StartCoroutine runs DoStartTurn up to its first yield at once, so advices are collected
        // before UpdateInfluence runs; the input's StartTurn follows on the next frame.
        StartCoroutine(DoStartTurn());
        UpdateInfluence();
    }
    
    #endregion
    #region COROUTINES

    private IEnumerator DoStartTurn()
    {
        if ((goalType & GOVERNMENT_GOAL_LIVELIHOOD) > 0)
        {
            // Influence is the current landscape value as a percentage of its initial value: 80
            // out of 100 gives 80.
            float influence = 100f * BoardManager.instance.landscape.data.Value / BoardManager.instance.landscape.initialData.Value;

            AdvisorDataManager.AdvisorSet advisorSet = AdvisorDataManager.instance.livehoodSet;
            for (int i = 0; i < advisorSet.data.Length; i++)
            {
                AdvisorDataManager.AdvisorData data = advisorSet.data[i];
                // Livelihood advice fires only on its trigger turn and only when influence is at
                // or below its constraint: an entry with constraint 90 fires at 80 but not at 95.
                if (BoardManager.instance.gameTurn == data.triggerCondition)
                {
                    if (influence <= data.constrainValue)
                    {
                        activeAdvices.Add(data);
                    }
                }
            }
        }

        if ((goalType & GOVERNMENT_GOAL_WELFARE) > 0)
        {
            AdvisorDataManager.AdvisorSet advisorSet = AdvisorDataManager.instance.welfareSet;
            for (int i = 0; i < advisorSet.data.Length; i++)
            {
                AdvisorDataManager.AdvisorData data = advisorSet.data[i];
                // Welfare advice depends on the turn alone.
                if (BoardManager.instance.gameTurn == data.triggerCondition)
                {
                    activeAdvices.Add(data);
                }
            }
        }

        if ((goalType & GOVERNMENT_GOAL_CARBON) > 0)
        {
            float influence = 100f * BoardManager.instance.landscape.data.carbonStock / BoardManager.instance.landscape.initialData.carbonStock;

            AdvisorDataManager.AdvisorSet advisorSet = AdvisorDataManager.instance.carbonSet;
            for (int i = 0; i < advisorSet.data.Length; i++)
            {
                AdvisorDataManager.AdvisorData data = advisorSet.data[i];
                if (data.taken == false)
                {
                    // Threshold advice fires when influence lies in a band of width triggerLoop
                    // just below the constraint. With constraint 70 and triggerLoop 10, it fires
                    // at 65 or exactly 70, but not at 60 or 71. Entries already marked taken are
                    // skipped, and the flag is set on an entry when it is added.
                    if (influence <= data.constrainValue && influence > (data.constrainValue - advisorSet.triggerLoop))
                    {
                        activeAdvices.Add(data);
                        data.taken = true;
                    }
                }
            }
        }

        if ((goalType & GOVERNMENT_GOAL_BIODIVERSITY) > 0)
        {
            // Same band rule as carbon, using biodiversity relative to its initial value.
            float influence = 100f * BoardManager.instance.landscape.data.biodifersity / BoardManager.instance.landscape.initialData.biodifersity;

            AdvisorDataManager.AdvisorSet advisorSet = AdvisorDataManager.instance.biodiffSet;
            for (int i = 0; i < advisorSet.data.Length; i++)
            {
                AdvisorDataManager.AdvisorData data = advisorSet.data[i];
                if (data.taken == false)
                {
                    if (influence <= data.constrainValue && influence > (data.constrainValue - advisorSet.triggerLoop))
                    {
                        activeAdvices.Add(data);
                        data.taken = true;
                    }
                }
            }
        }


        if ((goalType & GOVERNMENT_GOAL_FOOD) > 0)
        {
            // Same band rule as carbon, using food security relative to its initial value.
            float influence = 100f * BoardManager.instance.landscape.data.foodSecurity / BoardManager.instance.landscape.initialData.foodSecurity;

            AdvisorDataManager.AdvisorSet advisorSet = AdvisorDataManager.instance.foodSet;
            for (int i = 0; i < advisorSet.data.Length; i++)
            {
                AdvisorDataManager.AdvisorData data = advisorSet.data[i];
                if (data.taken == false)
                {
                    if (influence <= data.constrainValue && influence > (data.constrainValue - advisorSet.triggerLoop))
                    {
                        activeAdvices.Add(data);
                        data.taken = true;
                    }
                }
            }

        }

        if ((goalType & GOVERNMENT_GOAL_CASH) > 0)
        {
            AdvisorDataManager.AdvisorSet advisorSet = AdvisorDataManager.instance.cashSet;
            for (int i = 0; i < advisorSet.data.Length; i++)
            {
                AdvisorDataManager.AdvisorData data = advisorSet.data[i];
                if (BoardManager.instance.gameTurn == data.triggerCondition)
                {
                    // On the trigger turn, cash advice compares the absolute wallet cash, not a
                    // percentage, with the constraint.
                    if (wallet.cash <= data.constrainValue)
                    {
                        activeAdvices.Add(data);
                    }
                }
            }
        }
        
        // Waits one frame before handing the turn to the input component.
        yield return 0;
        playerInput.StartTurn();
    }
    
    /// <summary>
    /// Plays one advisor entry through confirmation dialogs, waiting frame by frame for each
    /// answer. Every dialog is independent, so declining one policy does not skip the others.
    /// </summary>
    private IEnumerator DoAdvisorData(AdvisorDataManager.AdvisorData data)
    {
        // Analytics are sent only for a local human government.
        if (!isAI && !isNetwork) {
            GameManager.instance.SendAnalytics("In Game:Government:Advisor:Accept:Turn:" + BoardManager.instance.gameTurn);
            GameManager.instance.SendAnalytics("In Game:Government:Advisor:Accept:"+data.idSet+":"+data.id);
        }
        
        ConfirmationModule confirmation = BoardManager.instance.moduleConfirmation;


        for (int i = 0; i < data.policies.Length; i++)
        {
            int messageId = confirmation.ShowConfirmation("Advice Policy", data.advisorName + " - " + Localization.Get(data.description), "Accept", "Pending");
            // Polls once per frame until the dialog is answered; the message id ties the result to
            // this dialog.
            while (confirmation.IsDone(messageId) == false)
            {
                yield return 1;
            }

            bool confirmationResult = confirmation.GetResult(messageId);

            // On acceptance the policy is added locally, sent to peers in online play, and the UI
            // is refreshed; choosing Pending adds nothing.
            if (confirmationResult)
            {
                PolicyManager.Instance.AddPolicy(data.policies[i]);
                
                if (GameManager.instance.isOnlinePlay) {
                    LidgrenNetworkManager.instance.SendGovAction(-1, data.policies[i]);
                }
                
                BoardManager.instance.UpdateUI();
            }
        }

        if (data.csrOnTheRichesPercentage > 0)
        {
            Player richPlayer = null;
            int richValue = 0;
            // The richest player is the first one found with the highest cash strictly above 0. If
            // no player has positive cash, richPlayer stays null: the dialog still shows, but
            // nothing is applied.
            for (int i = 0; i < GameManager.instance.playerNumber; ++i)
            {
                if (BoardManager.instance.players[i].wallet.cash > richValue)
                {
                    richValue = BoardManager.instance.players[i].wallet.cash;
                    richPlayer = BoardManager.instance.players[i];
                }
            }
            
            int messageId = confirmation.ShowConfirmation("Advice CSR", data.advisorName + " - " + Localization.Get(data.description), "Accept", "Pending");
            while (confirmation.IsDone(messageId) == false)
            {
                yield return 1;
            }

            bool confirmationResult = confirmation.GetResult(messageId);

            if (confirmationResult && richPlayer != null)
            {
                // The levy is the percentage field multiplied by the richest player's cash at the
                // time of the answer.
                InfluenceManager.ApplyCSRFund(data.csrOnTheRichesPercentage * richPlayer.wallet.cash, richPlayer);
            }

        }
        
        if (data.taxOnTheWorst)
        {
            Player worstPlayer = null;
            int worstValue = int.MinValue;
            int worstType = 0;

            // Checks three tax types per player and keeps the single largest tax. Starting from
            // int.MinValue guarantees a pick whenever there is at least one player, and ties keep
            // the first one found.
            for (int i = 0; i < GameManager.instance.playerNumber; ++i)
            {
                for (int j = 0; j < 3; ++j)
                {
                    int value = InfluenceManager.GetEnvirontmentTax(j, BoardManager.instance.players[i]);
                    if (value > worstValue)
                    {
                        worstValue = value;
                        worstType = j;
                        worstPlayer = BoardManager.instance.players[i];
                    }
                }
            }
            
            int messageId = confirmation.ShowConfirmation("Advice CSR", data.advisorName + " - " + Localization.Get(data.description), "Accept", "Pending");
            while (confirmation.IsDone(messageId) == false)
            {
                yield return 1;
            }

            bool confirmationResult = confirmation.GetResult(messageId);

            if (confirmationResult)
            {
                // Applies the value found before the dialog opened, even if taxes changed while it
                // was shown.
                InfluenceManager.ApplyEnviromentalFund(worstValue, worstPlayer, worstType);
            }
        }
    }
    
    #endregion
}
