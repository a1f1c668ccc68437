/*
 * Shows a player's owned patches in a popup with one tab per seat, and handles selling and
 * unmortgaging. Enabling the object schedules ShowPlayer after 0.1 seconds, which loads the
 * current player; the tab buttons load players 0 to 3. init labels and enables only joined seats'
 * tabs and rebuilds the patch list. UpdateUI keeps the index, name and empty-state panels in step
 * with the list's selected entry. ShowUI swaps this popup's root in for prevRoot, and HideUI swaps
 * it back. Sell either sells at once or first asks for confirmation, keeping the patch in
 * activePatch for DoSell.
 */
using UnityEngine;
using System.Collections;

public class MortageModule : MonoBehaviour {
  public const int MORTAGE_ADDITIONAL_COST = 10;

  public bool show = false;
  public Rect uiArea = new Rect();
  public Player player;
  public Patch activePatch;
  public UIRoot popupRoot;
  public UIRoot prevRoot;

  public UICenterOnChild uiCenterOnChild;
  public GUIPatchList uiPatchList;
  public GUIPatchDetailData uiPatchDetail;

  public UILabel textEmptyPatch;

  public UILabel textPatchIdx;
  public UILabel textPatchName;

  public UIGrid cardGrid;
  public UIButton buttonSell;
  public UIButton buttonAuction;

  public GameObject[] cardPrefabs;
  public UIAssetCard[] currentCards;
  /// <summary>
  /// Index into player.ownedPatch of the shown patch; UpdateUI keeps it in range.
  /// </summary>
  public int activeIdx;

  public UILabel[] labelTabs;
  public UIButton[] buttonTabs;

	public UIToggle[] btn_toggle;
  public UISprite[] spriteColored;
  public UISprite[] spriteColoredOff;
  /// <summary>
  /// Indexed by each player's playerColorIndex to colour that player's tab.
  /// </summary>
  public string[] spriteName;

  private void Start() {
    // Re-renders the details whenever the list's selection changes.
    uiPatchList.onElementChangeEvents.Add(new EventDelegate(UpdateUI));
    if (labelTabs.Length < 4 && buttonTabs.Length < 4
        && spriteColored.Length < 4 && spriteColoredOff.Length < 4) {
      Debug.LogError("Component variable is not setup correctly. "
                     + name + " [MortageModule]");
    }
    // Tabs 0 to 3 map directly to board player indices, so four tab buttons and four player slots
    // are expected.
    buttonTabs[0].onClick.Add(new EventDelegate(ShowP1));
    buttonTabs[1].onClick.Add(new EventDelegate(ShowP2));
    buttonTabs[2].onClick.Add(new EventDelegate(ShowP3));
    buttonTabs[3].onClick.Add(new EventDelegate(ShowP4));
  }
  // Update is called once per frame
  void Update() {

  }

  void OnEnable() {
    // Deferred through Invoke, so the current player loads 0.1 seconds after the panel becomes
    // active.
    Invoke ("ShowPlayer", 0.1f);
  }

  [ContextMenu("Show Current Player")]
  public void ShowPlayer() {
    init(BoardManager.instance.currentPlayer);
    if (TutorialManager.Instance.isTutorPlyAsset) {
      StartCoroutine(IEStartTutorialAsset());
    }
  }

  private IEnumerator IEStartTutorialAsset() {
    // Waits one frame before starting the asset tutorial.
    yield return null;
    TutorialManager.Instance.StartTutorial(TutorialManager.TutorType.PLY_ASSET);
  }

  [ContextMenu("Show P1")]
  public void ShowP1() {
    init(BoardManager.instance.players[0]);
  }

  [ContextMenu("Show P2")]
  public void ShowP2() {
    init(BoardManager.instance.players[1]);
  }

  [ContextMenu("Show P3")]
  public void ShowP3() {
    init(BoardManager.instance.players[2]);
  }

  [ContextMenu("Show P4")]
  public void ShowP4() {
    init(BoardManager.instance.players[3]);
  }

  public void init(Player player) {
    this.player = player;
    this.show = false;
    // The first pass blanks and disables all four tabs, so seats that have not joined stay blank
    // after the second pass.
    for (int i = 0; i < 4; i++) {
      labelTabs[i].text = string.Empty;
      buttonTabs[i].isEnabled = false;
      if (spriteColored[i] != null) {
        spriteColored[i].spriteName = "bg_btn_player_tab";
      }
      if (spriteColoredOff[i] != null) {
        spriteColoredOff[i].spriteName = "bg_btn_player_tab";
      }
    }
    for (int i = 0; i < 4; i++) {
      if (BoardManager.instance.players[i].isJoinGame) {
        labelTabs[i].text = BoardManager.instance.players[i].playerName;
        buttonTabs[i].isEnabled = true;
        if (spriteColored[i] != null) {
          spriteColored[i].spriteName = spriteName[BoardManager.instance.players[i].playerColorIndex];
        }
        if (spriteColoredOff[i] != null) {
          spriteColoredOff[i].spriteName = spriteName[BoardManager.instance.players[i].playerColorIndex];
        }
      }
    }

    uiPatchList.Initialize(player.ownedPatch.ToArray());
    UpdateUI();
  }


  public void UpdateUI() {
    if (player != null) {
      activeIdx = uiPatchList.activeIndex;
      // An out-of-range selection falls back to the first patch, for example after a sale shortens
      // the list.
      if (activeIdx < 0 || activeIdx >= player.ownedPatch.Count) activeIdx = 0;

      if (player.ownedPatch.Count > 0) {
        if (textPatchIdx != null) {
          textPatchIdx.text = string.Empty + player.ownedPatch[activeIdx].index;
        }

        if (textPatchName != null) {
          textPatchName.text = player.ownedPatch[activeIdx].asset.name;
        }

        if (textEmptyPatch != null) {
          textEmptyPatch.gameObject.SetActive(false);
          uiPatchDetail.gameObject.SetActive(true);
        }
      } else {
        if (textPatchIdx != null) {
          textPatchIdx.text = "-";
        }

        if (textPatchName != null) {
          textPatchName.text = "Buy your first patch";
        }

        if (textEmptyPatch != null) {
          textEmptyPatch.gameObject.SetActive(true);
          uiPatchDetail.gameObject.SetActive(false);
        }
      }

      // Rebuilds the list when the owned count no longer matches it, as after a sale or a
      // purchase.
      if (uiPatchList.patches.Length != player.ownedPatch.Count) {
        uiPatchList.Initialize(player.ownedPatch.ToArray());
      }

      uiPatchList.Refresh();
    }
  }

  public void SetFocus() {
    SetFocus(activeIdx);
  }

  public void SetFocus(int idx) {
    // With no owned patches there is nothing to focus.
    if (player.ownedPatch.Count == 0) {
      return;
    }

    // The idx is clamped to the owned patches before focus moves to it.
    if (idx < 0) {
      idx = 0;
    } else if (idx >= player.ownedPatch.Count) {
      idx = player.ownedPatch.Count - 1;
    }

    uiPatchList.SetFocus(idx);
    UpdateUI();
  }

  /// <summary>
  /// Moves one step at a time; SetFocus clamps at both ends, so the focus does not wrap around.
  /// </summary>
  public void SetFocusNext() {
    SetFocus(activeIdx + 1);
  }

  public void SetFocusPrev() {
    SetFocus(activeIdx - 1);
  }

  public void ShowInvestmentUI() {
    ShowUI(false);
  }

  public void ShowUI() {
    ShowUI(true);
  }

  public void ShowUI(bool showSell) {
    gameObject.SetActive(true);
    if (prevRoot != null) {
      prevRoot.gameObject.SetActive(false);
    }
    popupRoot.gameObject.SetActive(true);
    uiPatchList.Refresh();
  }

  public void HideUI() {
    gameObject.SetActive(false);
    if (prevRoot != null) {
      prevRoot.gameObject.SetActive(true);
    }
    popupRoot.gameObject.SetActive(false);
  }

  public bool Sell(Patch patch) {
    return Sell(patch, true);
  }

  public bool Sell(Patch patch, bool forced) {
    // Only the module's player may sell, and never a mortgaged patch; otherwise the method returns
    // false.
    if (patch.owner == player && patch.state != Patch.PatchState.MORTAGED) {
      activePatch = patch;
      // When forced, the patch is sold at once; otherwise the confirmation calls DoSell by name if
      // the player accepts.
      if (forced) {
        DoSell();
      } else {
        BoardManager.instance.moduleConfirmation.ShowConfirmation(
          "Confirmation",
          "Do you want to sell " + patch.asset.type.ToString() + " (#" + patch.index + ") for " + activePatch.asset.mortage + "p?",
          new EventDelegate(this, "DoSell"),
          null
        );
      }

      return true;
    }

    return false;
  }

  public void DoSell() {
    player.SellPatch(activePatch);
  }

  public bool Unmortage(Patch patch) {
    // Requires cash for the mortgage value plus MORTAGE_ADDITIONAL_COST; a mortgage of 40 needs
    // 50.
    if (patch.owner == player && patch.state == Patch.PatchState.MORTAGED
        && player.wallet.IsHasMoney(patch.asset.mortage + MORTAGE_ADDITIONAL_COST)) {
      patch.UnmortageAsset();
      player.UnmortagePatch(patch);
      return true;
    }

    return false;
  }
}
