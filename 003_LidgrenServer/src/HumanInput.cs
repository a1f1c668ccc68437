/*
 * Drives the local human player's turn: each game event from the shared base input opens the
 * matching board panel or settles a payment, and the player's button callbacks feed their choices
 * back into BoardManager. In online play, coroutines act for a player who does not respond. After
 * 6 seconds they roll the dice if a roll is still allowed. After the configured turn duration,
 * counted only while passing is enabled, they finish the turn. The landing timeout is kept in one
 * field so a new landing or disaster replaces it instead of running beside it. Finishing a turn
 * online sends the end-turn message, and the host also sends this player's data.
 */
using System.Collections;
using UnityEngine;

public class HumanInput : BasePlayerInput
{
    /// <summary>
    /// Handle to the running landing-timeout coroutine, kept so StartTurn, OnLanding, OnDisaster
    /// and OnFinishTurn can stop it; null when none is running.
    /// </summary>
    IEnumerator landingTimeout;

    /// <summary>
    /// Stops the current landing timeout if there is one and clears the handle, so calling it twice
    /// or with nothing running is harmless.
    /// </summary>
    void StopLandingTimeout()
    {
        if (landingTimeout != null) StopCoroutine(landingTimeout);
        landingTimeout = null;
    }

    void Start()
    {
    }

    void Update()
    {
    }

    public override void OnRandomizePosition()
    {
        base.OnRandomizePosition();
    }

    public override void StartTurn()
    {
        base.StartTurn();
        // A landing timeout left over from the previous turn is stopped before the dice are
        // enabled, so it cannot end this new turn early.
        StopLandingTimeout();
        BoardManager.instance.dice.ShowUI();
        BoardManager.instance.dice.canRoll = true;
        StartCoroutine(TimeOutRollDice());
    }

    /// <summary>
    /// Runs only in online play and takes a fixed 6 seconds. Each frame the player's time bar is
    /// set to the remaining fraction; after 3 seconds it reads 3/6 = 0.5. When time runs out, the
    /// dice are rolled for the player only if canRoll is still true, so a roll the player already
    /// made is not repeated.
    /// </summary>
    IEnumerator TimeOutRollDice()
    {
        if (GameManager.instance.isOnlinePlay)
        {
            float timeForTimeOut = 6f;
            while (timeForTimeOut > 0)
            {
                timeForTimeOut -= Time.deltaTime;
                BoardManager.instance.guiPlayerStatusAll[player.playerIndex].timeBar.value = timeForTimeOut / 6f;
                yield return 0;
            }
            if (BoardManager.instance.dice.canRoll) BoardManager.instance.dice.RollDice();
        }
    }

    public override void OnMortaging()
    {
        base.OnMortaging();
        // The Loan button is enabled only while loanTaken is below LoanModule.MAX_LOAN, and Sell
        // Asset only when the player owns at least one patch; the bankrupt option is always
        // offered as the middle button, with a 30 second countdown online.
        BoardManager.instance.modulePlayerAction.ShowUI
            (
                "Your cash is dropped below 0! \nYou need to sell some investment you have, or takes a loan", null,
                "Loan",
                "Sell Asset", new EventDelegate(ShowLoan),
                new EventDelegate(ShowSell), player.wallet.loanTaken < LoanModule.MAX_LOAN, player.ownedPatch.Count > 0
            );

        BoardManager.instance.modulePlayerAction.ShowMiddleButton("Declare Bancrupt", new EventDelegate(DeclareBankrupt), true);
        if (GameManager.instance.isOnlinePlay)
        {
            BoardManager.instance.modulePlayerAction.ActivateCountdownMidButton(30f);
        }
    }

    public void DeclareBankrupt()
    {
        StartCoroutine(_DeclareBankrupt());
    }

    /// <summary>
    /// Waits frame by frame until the confirmation dialog with this id has an answer. On yes, it
    /// waits for the bankruptcy coroutine and one more frame, then finishes the turn. On no, it
    /// calls OnMortaging again so the loan, sell and bankrupt choices reappear.
    /// </summary>
    IEnumerator _DeclareBankrupt()
    {
        ConfirmationModule conf = BoardManager.instance.moduleConfirmation;
        int id = conf.ShowConfirmation("Declare Bancrupt", "Are you sure you want to declare your bankruptcy?");
        while (!conf.IsDone(id))
        {
            yield return null;
        }

        if(conf.GetResult(id))
        {
            yield return StartCoroutine(BoardManager.instance.DeclareBancrupt(player));
            yield return null;
            BoardManager.instance.OnFinishTurn();
        }
        else
        {
            BoardManager.instance.OnMortaging();
        }
        
    }

    public override void OnLanding()
    {        
        base.OnLanding();

        // Investing is offered only on an empty, investable, unowned patch that is neither a
        // disaster patch nor under a disaster override.
        Patch p = BoardManager.instance.landscape.patches[player.currentPatch];
		if(p.asset.type == AssetData.AssetType.EMPTY && p.isInvestable && !p.isDisasterOverride && p.type != Patch.PatchType.DISASTER && p.owner == null)
        {
            BoardManager.instance.buttonInvest.isEnabled = true;
            // The callback is bound by method name, so renaming ShowBuildWindow breaks it without
            // any compile error.
            BoardManager.instance.modulePlayerAction.SendCallback(new EventDelegate(this, "ShowBuildWindow"));

            //TUTORIAL: Trigger Invest Tutorial (1)
            if (TutorialManager.Instance.isTutorPlyInvest_1)
                TutorialManager.Instance.StartTutorial(TutorialManager.TutorType.PLY_INVEST_1);
        }

        // Any earlier landing timeout is stopped first so only one countdown drives the time bar
        // and ends the turn.
        StopLandingTimeout();
        landingTimeout = TimeOutLanding();
        StartCoroutine(landingTimeout);
    }

    /// <summary>
    /// Online only. The countdown pauses while BoardManager.isEnablePass is false, so only time in
    /// which the player could pass counts. With a gameTurnDuration of 60, after 15 counted seconds
    /// the bar shows 45/60 = 0.75.
    /// </summary>
    IEnumerator TimeOutLanding()
    {
        if(GameManager.instance.isOnlinePlay)
        {
            float totalTime = GameManager.instance.gameTurnDuration;
            float timeForTimeOut = totalTime;
            while (timeForTimeOut > 0)
            {
                while (!BoardManager.instance.isEnablePass)
                {
                    yield return 0;
                }
                timeForTimeOut -= Time.deltaTime;
                BoardManager.instance.guiPlayerStatusAll[player.playerIndex].timeBar.value = timeForTimeOut / totalTime;
                yield return 0;
            }
            // The turn may already have passed to someone else by the time the countdown ends, so
            // it is finished only if this player is still the current one.
            if (BoardManager.instance.currentPlayer == this.player)
            {
                BoardManager.instance.OnFinishTurn();
            }
        }
    }

    public void ShowLoan()
    {
        BoardManager.instance.modulePlayerAction.HideUI();
        BoardManager.instance.moduleLoan.ShowUI();
    }

    public void ShowSell()
    {
        BoardManager.instance.modulePlayerAction.HideUI();
        BoardManager.instance.moduleSellInvestment.ShowUI();
    }

    /// <summary>
    /// The same button both opens and closes the buy panel, depending on whether it is currently
    /// shown.
    /// </summary>
    public void ShowBuildWindow()
    {
        if(BoardManager.instance.moduleBuy.show)
        {
            BoardManager.instance.moduleBuy.HideUI();
        }
        else{
            BoardManager.instance.moduleBuy.ShowUI();
        }
    }

    public void DoneTurn()
    {
        BoardManager.instance.modulePlayerAction.HideUI();
        BoardManager.instance.OnLandingDone();
    }

    public override void OnPayOnInvest()
    {
        base.OnPayOnInvest();
        BoardManager.instance.modulePayOnInvest.Pay();
    }

    public override void OnStartRent()
    {
        base.OnStartRent();
        BoardManager.instance.moduleRent.Pay();
    }

    public override void OnStartReinvest()
    {
        base.OnStartReinvest();
        BoardManager.instance.HideAllUI();
        BoardManager.instance.moduleInvest.ShowUI();
    }

    public override void OnDisaster()
    {
        base.OnDisaster();
        BoardManager.instance.moduleDisaster.Pay();
        StopLandingTimeout();
        landingTimeout = TimeOutLanding();
        StartCoroutine(landingTimeout);
    }

    public override void OnFundCard()
    {
        base.OnFundCard();
        BoardManager.instance.moduleFundCard.ShowUI();
    }

    public override void OnAuctionStartBidding()
    {
        base.OnAuctionStartBidding();
    }

    public override void OnFinishTurn()
    {
        // Stopping the landing timeout here keeps it from calling OnFinishTurn a second time
        // later.
        StopLandingTimeout();
        if (GameManager.instance.isOnlinePlay)
        {
            LidgrenNetworkManager.instance.SendEndTurn(player);
            // Every client sends EndTurn for its own player, but only the host follows it with the
            // player's data.
            if (LidgrenNetworkManager.instance.IsHost())
            {
                LidgrenNetworkManager.instance.SendPlayerData(player);
            }
        }
    }
}
