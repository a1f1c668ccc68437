/*
 * Holds the government turn's state: policy flags, cooldown counters for the environment, CSR and
 * fund actions, and the joined players. init runs at the start of a government turn. It fills the
 * joined-player list once, checks which of three environment taxes the selected player can afford,
 * and lowers each cooldown by one. GiveFund moves cash from the government wallet to a player and
 * adds a news record. Done hands the turn back to the board and clears the whiteboard.
 */
using UnityEngine;
using System.Collections.Generic;

public class GovInfluenceModule : MonoBehaviour {
  public Rect uiArea = new Rect();
  public PolicyManager policyManager;
  public WhiteboardModule whiteboard;

  public List<Player> activePlayers = new List<Player>();

  // Gov Variables
  public bool isBan = true;
  public bool isCSR = false;
  public bool isTax = false;
  public bool isInvestmentTax = false;

  public int influence = 10;
  public int banProb = 100;

  public int envCooldownTurn = 10;
  public int envCurrCooldownTurn = 0;
  /// <summary>
  /// One flag per envLabel entry, set when the envPlayer can pay that tax.
  /// </summary>
  public bool[] envOptions = new bool[3];
  public int envPlayer = 0;
  private string[] envLabel = new string[]{"Carbon", "Biodiff", "Food"};

  public int csrCooldownTurn = 3;
  public int csrCurrCooldownTurn = 0;
  public int csrOption = 10;
  public int csrPlayer = 0;

  public AssetData asset = null;
  public bool isAllAsset = false;

  public int fundCooldownTurn = 1;
  public int fundCurrCooldownTurn = 0;
  public int fundOption = 10;
  public int fundPlayer = 0;

  public Government gov;

  // Use this for initialization
  void Start() {
    HideUI();
  }

  // Update is called once per frame
  void Update() {

  }

  public void init() {
    if (gov == null) {
      gov = BoardManager.instance.government;
    }

    // The list is filled only while it is empty, so it stays as built on the first call.
    if (activePlayers.Count == 0) {
      Player[] players = BoardManager.instance.players;
      for (int i = 0; i < players.Length; i++) {
        if (players[i].isJoinGame) {
          activePlayers.Add(players[i]);
        }
      }
    }

    asset = AssetDataManager.instance.getAsset(AssetData.AssetType.PALM_TREE);

    if (envOptions.Length != 3) {
      envOptions = new bool[3];
    }

    for (int i = 0; i < envOptions.Length; i++) {
      // envPlayer indexes activePlayers, not the board's players array.
      envOptions[i] = activePlayers[envPlayer].wallet.IsHasMoney(InfluenceManager.GetEnvirontmentTax(i, activePlayers[envPlayer]));
    }

    // Each call lowers each cooldown by one with no lower bound.
    envCurrCooldownTurn--;
    csrCurrCooldownTurn--;
    fundCurrCooldownTurn--;
  }

  public void ShowUI() {
    gameObject.SetActive(true);
  }

  public void HideUI() {
    gameObject.SetActive(false);
  }

  public void Clear() {
    policyManager.activePolicies.Clear();
    policyManager.SetDirty();
  }

  public bool GiveFund(int ammount, Player targetPlayer) {
    // When the government wallet cannot cover the amount, no money moves and the method returns
    // false.
    if (gov.wallet.IsHasMoney(ammount)) {
      gov.wallet.PayToBank(ammount);
      targetPlayer.wallet.ReceiveFromBank(ammount);

      string message = Localization.Get("news.givefund.self");
      message = message.Replace("[PLAYER]", targetPlayer.playerName);
      message = message.Replace("[VALUE]", string.Empty + ammount);
      targetPlayer.newsFeed.AddRecord(new NewsRecord(NewsRecord.NewsSource.GOVERNMENT, message, 1));

      return true;
    }

    return false;
  }

  public void Done() {
    BoardManager.instance.OnGovTurnDone();
    if (whiteboard != null) {
      whiteboard.ClearData();
    }
    HideUI();
  }
}
