/*
 * Runs an auction of one player's patches among the other seats. Initialize resets the state, sums
 * the patches' mortgage values into a starting price, fixes a per-raise increment, and enables
 * raise and skip buttons for human bidders. A raise enters through RaisePlayer, which keeps the
 * earliest timestamped raise and pauses intake. After gapPerActionTimeLimit seconds,
 * AuctionProccess (run only offline or on the host) commits it through SetCurrPrice, which the
 * host broadcasts and clients replay through UpdateProcessByNetwork. Skips, lack of cash or the
 * countdown running out call EndAuction, and CloseAuction then settles patches and cash after
 * closingTime seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GUIAuction : MonoBehaviour 
{
  /// <summary>
  /// Widgets for one seat; btnAuctions is indexed by player index 0–3, like auctionStatus.
  /// </summary>
  [System.Serializable]
  public class UIButtonAuction
  {
    public GameObject guiPlayer;
    [Space(10)]
    public UIButton btnSkip;
    public UIButton btnRaise;
    public GameObject baloonInfo;
    public UILabel lblInfo;
  }

  /// <summary>
  /// State for one seat in the current auction: isSkip marks a seat that passed, isInsufficientGold
  /// one that cannot pay the next price. Initialize clears both.
  /// </summary>
  [System.Serializable]
  public class AuctionStatus
  {
    public bool isSkip;
    public bool isInsufficientGold;
  }

  [Space(10)]
  public Player player;
  public UIWidget bgRoot;
  [Space(10)]
  public UIRoot popupRoot;
  public UIRoot prevRoot;
  [Space(10)]
  public GUIPatchList uiPatchList;
  public UISprite bgCountDown;
  public UILabel lblCountDown;
  public UILabel lblCurrPrice;
  public UILabel lblLastRaiser;
  [Space(10)]
  public UIButtonAuction[] btnAuctions;
  public AuctionStatus[] auctionStatus;
  [Space(10)]
  public float countDownMax = 30;
  public float extraTimeLimit = 5;
  public float extraTimeAddition = 5;
  public float closingTime = 2;
  /// <summary>
  /// Seat whose raise was last committed; -1 means no bid yet, which sends CloseAuction down the
  /// bank path.
  /// </summary>
  public int raiserPlayerIdx = -1;

  /// <summary>
  /// Timestamp of the earliest raise received in the current window. float.MaxValue means none yet,
  /// so the first raise always passes the lastTime &gt; time test.
  /// </summary>
  private float lastTime = 0;
  /// <summary>
  /// Seat of that pending earliest raise; SetCurrPrice copies it into raiserPlayerIdx.
  /// </summary>
  private int lastRaiserPlayerIdx = -1;
  public float tickGapPerAction = 0;
  [Space(10)]
  public float gapPerActionTimeLimit = 1;
  /// <summary>
  /// False between receiving a raise and committing it. While false, a countdown that reaches zero
  /// does not end the auction.
  /// </summary>
  private bool isReadyToReceiveAction = false;
  /// <summary>
  /// Seats counted as out (skipped or short of cash), compared against totSkipPlayerLimit by the
  /// end checks.
  /// </summary>
  private int totSkipPlayer = 0;
  private int totSkipPlayerLimit = 0;

  private float tickCountDown = 0;
  private bool isStartCountDown = false;
  private bool isAuctionClosed = false;
  private float currPrice;
  private float raisePrice;

  /// <summary>
  /// OnDisable and OnEnable shift every player panel widget's depth by 50 in opposite directions,
  /// so the two must stay paired or depths drift.
  /// </summary>
  private void OnDisable()
  {
    bgRoot.gameObject.SetActive(false);
    for (int i = 0; i < btnAuctions.Length; i++)
    {
      UIWidget[] allWidget = btnAuctions[i].guiPlayer.GetComponentsInChildren<UIWidget>(true);
      for (int j = 0; j < allWidget.Length; j++)
      {
        allWidget[j].depth -= 50;
      }
    }
  }

  private void OnEnable()
  {
    bgRoot.gameObject.SetActive(true);
    for (int i = 0; i < btnAuctions.Length; i++)
    {
      UIWidget[] allWidget = btnAuctions[i].guiPlayer.GetComponentsInChildren<UIWidget>(true);
      for (int j = 0; j < allWidget.Length; j++)
      {
        allWidget[j].depth += 50;
      }
    }
  }

  private void Start() {
    uiPatchList.onElementChangeEvents.Add(new EventDelegate(UpdateUI));
  }

  /// <summary>
  /// The clock ticks on every peer, but raises are committed only offline or on the host.
  /// </summary>
  private void Update () {
    if (isStartCountDown)
    {
      tickCountDown -= Time.deltaTime;
      // At zero, the auction ends only when no raise is pending. Otherwise the clock holds at
      // 00:00 until the raise is committed, and AddExtraTime then adds time because 0 is within
      // extraTimeLimit.
      if (tickCountDown < 0) {
        tickCountDown = 0;
        if (isReadyToReceiveAction) {
          EndAuction();
        }

      } 
      lblCountDown.text = GetCountDownTimeText();
    }

    if(!GameManager.instance.isOnlinePlay || LidgrenNetworkManager.instance.IsHost())
    {
      AuctionProccess();
    }
	}

  /// <summary>
  /// Must run at the start of each auction. auctionStatus is cleared before ReSetUpButtonAuction
  /// and the end checks read it.
  /// </summary>
  public void Initialize(Player player, Patch[] patchesAuctioned)
  {
    if (!gameObject.activeInHierarchy)
    {
      gameObject.SetActive(true);
    }

    this.player = player;

    raiserPlayerIdx = -1;
    lastRaiserPlayerIdx = -1;
    lastTime = float.MaxValue;
    totSkipPlayer = 0;

    // Counts joined, non-bankrupt seats other than the seller; with four such players and seller
    // 0, the limit is 3.
    totSkipPlayerLimit = 0;
    for (int i = 0; i < 4; i++) {
      if(i != player.playerIndex && BoardManager.instance.players[i].isJoinGame && !BoardManager.instance.players[i].isBankrupt) {
        totSkipPlayerLimit++;
      }
    }

    isAuctionClosed = false;

    // In single player the clock is hidden and never ticks, so only skips and lack of cash end the
    // auction.
    if (GameManager.instance.isSinglePlayer)
    {
      isStartCountDown = false;
      bgCountDown.gameObject.SetActive(false);
      lblCountDown.gameObject.SetActive(false);
    }
    else
    {
      isStartCountDown = true;
      bgCountDown.gameObject.SetActive(true);
      lblCountDown.gameObject.SetActive(true);
    }
    tickCountDown = countDownMax;
    isReadyToReceiveAction = true;
    tickGapPerAction = 0;
    for (int i = 0; i < 4; i++)
    {
      auctionStatus[i].isSkip = false;
      auctionStatus[i].isInsufficientGold = false;
    }

    for (int i = 0; i < 4; i++)
    {
      // The seller and absent, bankrupt or AI seats get no buttons; AI seats bid through
      // playerInput below.
      if(i == player.playerIndex || !BoardManager.instance.players[i].isJoinGame || BoardManager.instance.players[i].isBankrupt || BoardManager.instance.players[i].isAI)
      {
        btnAuctions[i].btnRaise.gameObject.SetActive(false);
        btnAuctions[i].btnSkip.gameObject.SetActive(false);
      }
      else
      {
        btnAuctions[i].btnRaise.gameObject.SetActive(true);
        btnAuctions[i].btnSkip.gameObject.SetActive(true);
      }

      btnAuctions[i].baloonInfo.SetActive(false);
    }

    ReSetUpButtonAuction();

    currPrice = 0;
    for (int i = 0; i < patchesAuctioned.Length; i++)
    {
      currPrice += patchesAuctioned[i].asset.mortage;
    }
    lblCurrPrice.text = Mathf.FloorToInt(currPrice).ToString();
    lblLastRaiser.text = "-";
    // The raise is 10% of the starting price, at least 1. Patches with mortgages 100 and 50 give
    // 150 and a raise of 15; a price of 5 gives 0.5, raised to 1.
    raisePrice = Mathf.Max(10 * currPrice / 100, 1);
    lblCountDown.color = new Color32(255, 255, 255, 255);
    bgCountDown.color = new Color32(255, 255, 255, 255);
    uiPatchList.Initialize(patchesAuctioned);
    UpdateUI();


    // Both checks run at once, so the auction can close immediately if no other seat can afford
    // the first raise or none can bid.
    CheckEndFromInsufficientGold();
    CheckEndFromInsufficientRaiser();

    if (TutorialManager.Instance.isTutorPlyAuction_2)
    {
      bool isPlayerTurn = !BoardManager.instance.currentPlayer.isAI;
      if (isPlayerTurn)
      {
        TutorialManager.Instance.StartTutorial(TutorialManager.TutorType.PLY_AUCTION_2);
      }
    }

    // raiserPlayerIdx is still -1 here, so every active seat except the seller is told bidding has
    // opened.
    for (int i = 0; i < 4; i++) 
    {
      if (i == player.playerIndex || i == raiserPlayerIdx) continue;
      if(BoardManager.instance.players[i].isJoinGame && !BoardManager.instance.players[i].isBankrupt)
      {
        BoardManager.instance.players[i].playerInput.OnAuctionStartBidding();
      }
    }
  }

  /// <summary>
  /// Refreshes the list of the patches put up for auction.
  /// </summary>
  public void UpdateUI()
  {
    // Skipped while no player is assigned.
    if (player != null) {
      uiPatchList.Refresh();
      int[] activeIndexes = uiPatchList.activeIndexes;
      int currPrice = 0;

      for (int i = 0; i < activeIndexes.Length; i++) {
        currPrice += player.ownedPatch[activeIndexes[i]].asset.mortage;
      }
    }
  }

  /// <summary>
  /// isAuctionClosed makes RaisePlayer ignore later raises and stops SetCurrPrice from extending
  /// the clock; the grey colours mark the frozen countdown.
  /// </summary>
  public void EndAuction()
  {
    isAuctionClosed = true;
    isStartCountDown = false;
    lblCountDown.color = new Color32(128, 128, 128, 255);
    bgCountDown.color = new Color32(96, 96, 96, 255);
    for (int i = 0; i < 4; i++)
    {
      btnAuctions[i].btnRaise.isEnabled = false;
      btnAuctions[i].btnSkip.isEnabled = false;
    }
    StartCoroutine(CloseAuction());
  }

  /// <summary>
  /// Always shows 00 minutes. 7.2 s rounds up to 8 and gives "00:08"; 30 gives "00:30".
  /// </summary>
  private string GetCountDownTimeText () {
    int seconds = Mathf.CeilToInt(tickCountDown);

    return "00:" + (seconds > 9 ? seconds.ToString() : "0" + seconds);
  }

  /// <summary>
  /// After a raise pauses intake, waits gapPerActionTimeLimit seconds so near-simultaneous raises
  /// are compared by timestamp. It then commits the earliest and reopens bidding for everyone
  /// except the seller and the new top bidder.
  /// </summary>
  private void AuctionProccess() {
    if (!isReadyToReceiveAction) {
      if (tickGapPerAction < gapPerActionTimeLimit) {
        tickGapPerAction += Time.deltaTime;
      }
      else {
        isReadyToReceiveAction = true;
        tickGapPerAction = 0;

        SetCurrPrice();

        for (int i = 0; i < 4; i++) {
          if (i == player.playerIndex || i == raiserPlayerIdx) continue;
          if(BoardManager.instance.players[i].isJoinGame && !BoardManager.instance.players[i].isBankrupt)
          {
            BoardManager.instance.players[i].playerInput.OnAuctionStartBidding();
          }
        }
      }
    }
  }

  /// <summary>
  /// Client side of a committed raise: the host sends the raiser's seat, and replaying SetCurrPrice
  /// advances the price by the same raisePrice.
  /// </summary>
  public void UpdateProcessByNetwork(int lastRaiserIdx)
  {
    lastRaiserPlayerIdx = lastRaiserIdx;
    SetCurrPrice();
  }

  /// <summary>
  /// Each committed raise adds the fixed increment: 150 becomes 165, then 180. Buttons are then
  /// refreshed so the new top bidder is disabled, the end checks rerun against the new price, and
  /// the clock is extended only if still open.
  /// </summary>
  void SetCurrPrice()
  {
    lastTime = float.MaxValue;
    raiserPlayerIdx = lastRaiserPlayerIdx;

    currPrice += raisePrice;

    if(GameManager.instance.isOnlinePlay && LidgrenNetworkManager.instance.IsHost())
    {
      LidgrenNetworkManager.instance.SendAuctionUpdate(raiserPlayerIdx);
    }

    lblCurrPrice.text = Mathf.FloorToInt(currPrice).ToString();
    lblLastRaiser.text = BoardManager.instance.players[raiserPlayerIdx].playerName;

    ReSetUpButtonAuction();

    CheckEndFromInsufficientGold();
    CheckEndFromInsufficientRaiser();

    if (!isAuctionClosed) {
      AddExtraTime();
    }
  }

  /// <summary>
  /// With 3 s left and defaults 5/5, the clock becomes 8 s; with 12 s left it is unchanged.
  /// </summary>
  void AddExtraTime()
  {
    if (tickCountDown <= extraTimeLimit) {
      tickCountDown += extraTimeAddition;
    }
    lblCountDown.text = GetCountDownTimeText();
  }

  /// <summary>
  /// Precedence: a skipped seat or the top bidder gets both buttons disabled; a seat short of cash
  /// can only skip; any other seat can do both.
  /// </summary>
  void ReSetUpButtonAuction()
  {
    for (int i = 0; i < 4; i++)
    {
      if (auctionStatus[i].isSkip || i == raiserPlayerIdx)
      {
        btnAuctions[i].btnRaise.isEnabled = false;
        btnAuctions[i].btnSkip.isEnabled = false;
      }
      else if (auctionStatus[i].isInsufficientGold)
      {
        btnAuctions[i].btnRaise.isEnabled = false;
        btnAuctions[i].btnSkip.isEnabled = true;
      }
      else
      {
        btnAuctions[i].btnRaise.isEnabled = true;
        btnAuctions[i].btnSkip.isEnabled = true;
      }
    }
  }

  /// <summary>
  /// Each seat in totSkipPlayerLimit counts once. With a top bidder, the auction ends when all
  /// others are out (limit − 1); with no bid, when all are out. With a limit of 3 and a bidder, two
  /// skips end it.
  /// </summary>
  void CheckEndFromSkip()
  {
    totSkipPlayer++;

    if (raiserPlayerIdx >= 0 && totSkipPlayer == totSkipPlayerLimit - 1) {
      EndAuction();
    } 
    else if (raiserPlayerIdx < 0 && totSkipPlayer == totSkipPlayerLimit) {
      EndAuction();
    }
  }

  /// <summary>
  /// Flags each seat that cannot pay the next price, the floor of currPrice + raisePrice, and
  /// counts it as out. Flagged seats are excluded, so none is counted twice. With cash 160 against
  /// 150 + 15 = 165, the seat is flagged.
  /// </summary>
  void CheckEndFromInsufficientGold()
  {
    for (int i = 0; i < 4; i++)
    {
      if (BoardManager.instance.players[i].isJoinGame &&
        !BoardManager.instance.players[i].isBankrupt &&
        !auctionStatus[i].isSkip && 
        !auctionStatus[i].isInsufficientGold &&
        i != player.playerIndex && 
        i != raiserPlayerIdx && 
        BoardManager.instance.players[i].wallet.cash < Mathf.FloorToInt(currPrice + raisePrice)) {
        auctionStatus[i].isInsufficientGold = true;
        btnAuctions[i].btnRaise.isEnabled = false;
        btnAuctions[i].btnSkip.isEnabled = false;
        totSkipPlayer++;
      }
    }

    if (raiserPlayerIdx >= 0 && totSkipPlayer == totSkipPlayerLimit - 1) {
      EndAuction();
    } 
    else if (raiserPlayerIdx < 0 && totSkipPlayer == totSkipPlayerLimit) {
      EndAuction();
    }
  }

  /// <summary>
  /// Counts seats that can still act: not the seller, not skipped or short of cash, and not the
  /// pending or last raiser. If none remain, the auction ends.
  /// </summary>
  void CheckEndFromInsufficientRaiser()
  {
    int countSkipOrInsufficientGold = 0;
    for (int i = 0; i < 4; i++)
    {
      if (i == player.playerIndex) continue;

      if (BoardManager.instance.players[i].isJoinGame &&
        !BoardManager.instance.players[i].isBankrupt &&
        !auctionStatus[i].isSkip &&
        !auctionStatus[i].isInsufficientGold &&
        i != lastRaiserPlayerIdx)
      {
        countSkipOrInsufficientGold++;
      }
    }

    if (countSkipOrInsufficientGold == 0)
    {
      EndAuction();
    }
  }

  /// <summary>
  /// Waits closingTime, then hides the panel. With a winner, each patch moves to the winner and the
  /// floor of currPrice moves from winner to seller; without one, the seller sells the patches
  /// through SellPatch. Finally the board is refreshed and a localized summary fills [PLAYER_NAME]
  /// and [AMOUNT].
  /// </summary>
  IEnumerator CloseAuction () {
    yield return new WaitForSeconds(closingTime);
    gameObject.SetActive(false);

    if (raiserPlayerIdx >= 0) {
      for (int i = 0; i < uiPatchList.patches.Length; i++) {
        if (!player.TransferOwnedPatch(BoardManager.instance.players[raiserPlayerIdx], uiPatchList.patches[i])) {
          Debug.LogError("Auction Transfer Patch Failed on:" + "\n" +
            "Object Name:\t" + uiPatchList.patches[i].name + "\n" +
            "Patch Name:\t" + uiPatchList.patches[i].asset.name);
        }
      }
      if(!BoardManager.instance.players[raiserPlayerIdx].wallet.Transfer(player.wallet, Mathf.FloorToInt(currPrice)))
      {
        Debug.LogError("Auction Transfer Cash Failed on:" + "\n" +
            "Player Send:\t" + BoardManager.instance.players[raiserPlayerIdx].name + "/" + BoardManager.instance.players[raiserPlayerIdx].playerName + "\n" +
            "Player Receive:\t" + player.name + "/" + player.playerName );
      }
    }
    else {
      for (int i = 0; i < uiPatchList.patches.Length; i++) {
        player.SellPatch(uiPatchList.patches[i]);
      }
    }

    BoardManager.instance.UpdateUI();
    BoardManager.instance.OnMortaging();

    string message;
    if (raiserPlayerIdx >= 0) {
      message = Localization.Get("window.popup.auction.message_close_to_player").Replace("[PLAYER_NAME]", BoardManager.instance.players[raiserPlayerIdx].playerName).Replace("[AMOUNT]", Mathf.FloorToInt(currPrice).ToString());
    }
    else {
      message = Localization.Get("window.popup.auction.message_close_to_bank").Replace("[AMOUNT]", Mathf.FloorToInt(currPrice).ToString());
    }
    BoardManager.instance.moduleConfirmation.ShowMessage(Localization.Get("window.popup.auction.title_close"), message);
  }

  /// <summary>
  /// Runs at most once per seat per auction because of the isSkip guard; shows the skip balloon for
  /// one second.
  /// </summary>
  public void SkipPlayer (int idx) {
    if (auctionStatus[idx].isSkip) {
      return;
    }
    auctionStatus[idx].isSkip = true;

    btnAuctions[idx].btnRaise.isEnabled = false;
    btnAuctions[idx].btnSkip.isEnabled = false;

    if (btnAuctions[idx].baloonInfo.activeInHierarchy) {
      StopCoroutine(IEHideBaloonInfo(idx));
    }

    btnAuctions[idx].lblInfo.text = Localization.Get("window.auction.skip");
    btnAuctions[idx].baloonInfo.SetActive(true);
    StartCoroutine(IEHideBaloonInfo(idx));

    // A seat already counted as short of cash is in totSkipPlayer; decrementing keeps
    // CheckEndFromSkip's increment from counting it twice.
    if (auctionStatus[idx].isInsufficientGold) {
      totSkipPlayer--;
    }
    CheckEndFromSkip();
  }
  /// <summary>
  /// SkipPlayer1–4 are button handlers for seats 0–3: apply the skip locally, then in online play
  /// send it so other peers apply it too.
  /// </summary>
  public void SkipPlayer1()
  {
    SkipPlayer(0);

    if(GameManager.instance.isOnlinePlay)
    {
      LidgrenNetworkManager.instance.SendAuctionSkip(0);
    }
  }

  public void SkipPlayer2()
  {
    SkipPlayer(1);

    if (GameManager.instance.isOnlinePlay)
    {
      LidgrenNetworkManager.instance.SendAuctionSkip(1);
    }
  }

  public void SkipPlayer3()
  {
    SkipPlayer(2);

    if (GameManager.instance.isOnlinePlay)
    {
      LidgrenNetworkManager.instance.SendAuctionSkip(2);
    }
  }

  public void SkipPlayer4()
  {
    SkipPlayer(3);

    if (GameManager.instance.isOnlinePlay)
    {
      LidgrenNetworkManager.instance.SendAuctionSkip(3);
    }
  }

  /// <summary>
  /// Receives a raise with the sender's timestamp. A raise more than 1 s older than the local clock
  /// is dropped: at clock 20, time 18.5 gives −1.5. Within a window the earliest wins: raises at
  /// 12.3 then 12.1 leave 12.1 and its seat pending. The first raise closes intake, which starts
  /// AuctionProccess's wait.
  /// </summary>
  public void RaisePlayer(int idx, float time)
  {
    Debug.Log("RaisePlayer " + idx + " " + time);
    if (isAuctionClosed) {
      return;
    }
    if(time - Time.timeSinceLevelLoad < -1)
    {
      return;
    }
    else if (lastTime > time) {
      lastTime = time;
      lastRaiserPlayerIdx = idx;
    }

    if (isReadyToReceiveAction) {
      isReadyToReceiveAction = false;
    }

    if (btnAuctions[idx].baloonInfo.activeInHierarchy) {
      StopCoroutine(IEHideBaloonInfo(idx));
    }

    btnAuctions[idx].lblInfo.text = Localization.Get("window.auction.raise");
    btnAuctions[idx].baloonInfo.SetActive(true);
    StartCoroutine(IEHideBaloonInfo(idx));

    btnAuctions[idx].btnRaise.isEnabled = false;
    btnAuctions[idx].btnSkip.isEnabled = false;
  }

  /// <summary>
  /// Non-host clients forward the raise to the host; the host or offline game applies it on the
  /// GUIAuction held by BoardManager's moduleSellInvestment.
  /// </summary>
  public void TryToRaise(int playerIndex, float time)
  {
    if(GameManager.instance.isOnlinePlay && !LidgrenNetworkManager.instance.IsHost())
    {
      LidgrenNetworkManager.instance.SendTryRaiseAuction(playerIndex, time);
    }
    else
    {
      BoardManager.instance.moduleSellInvestment.guiAuction.RaisePlayer(playerIndex, time);
    }
  }

  /// <summary>
  /// RaisePlayer1–4 stamp the raise with Time.timeSinceLevelLoad; in online play it goes through
  /// TryToRaise.
  /// </summary>
  public void RaisePlayer1 ()
  {
    if(GameManager.instance.isOnlinePlay)
    {
      TryToRaise(0, Time.timeSinceLevelLoad);
    }
    else
    {
      RaisePlayer(0, Time.timeSinceLevelLoad);
    }
  }
  public void RaisePlayer2()
  {
    if (GameManager.instance.isOnlinePlay)
    {
      TryToRaise(1, Time.timeSinceLevelLoad);
    }
    else
    {
      RaisePlayer(1, Time.timeSinceLevelLoad);
    }
  }
  public void RaisePlayer3()
  {
    if (GameManager.instance.isOnlinePlay)
    {
      TryToRaise(2, Time.timeSinceLevelLoad);
    }
    else
    {
      RaisePlayer(2, Time.timeSinceLevelLoad);
    }
  }
  public void RaisePlayer4()
  {
    if (GameManager.instance.isOnlinePlay)
    {
      TryToRaise(3, Time.timeSinceLevelLoad);
    }
    else
    {
      RaisePlayer(3, Time.timeSinceLevelLoad);
    }
  }

  IEnumerator IEHideBaloonInfo (int idx) {
    yield return new WaitForSeconds(1);
    btnAuctions[idx].baloonInfo.SetActive(false);
  }
}
