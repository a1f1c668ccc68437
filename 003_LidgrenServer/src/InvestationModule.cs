/*
 * Handles a patch whose investment has run its course. init stores the patch, its base asset data
 * and its policy-adjusted costs, and sets busy. ShowUI starts a coroutine that may run tutorials
 * and then, for a patch never reinvested, shows the reinvest dialog and waits for the answer. For
 * a patch already reinvested, it shows a return message to a local human instead. Reinvest or
 * SkipReinvest applies the choice, informs other clients in online play and clears busy.
 */
using UnityEngine;
using System.Collections;

public class InvestationModule : MonoBehaviour {
  public const int REINVEST_COST_REDUCTION = 5;

  public Rect uiArea = new Rect();
  public bool busy = false;
  public GUIReinvest reinvestUI;

  public Patch patch;
  public AssetData assetDataOri;
  public Player player;
  public AssetOnPolicy assetOnPolicy;
  /// <summary>
  /// Derived from the policy-adjusted final cost, so it follows the policies active when init ran.
  /// </summary>
  public int reinvestCost {
    get {
      return AssetData.CalculateReinvestCost(assetOnPolicy.finalCost);
    }
  }

  // Use this for initialization
  void Start() {
    HideUI();
  }

  // Update is called once per frame
  void Update() {

  }

  public void init(Patch patch, Player player) {
    this.patch = patch;
    this.assetDataOri = AssetDataManager.instance.getAsset(patch.asset.type, patch.type);
    this.player = player;
    this.assetOnPolicy = AssetOnPolicy.Calculate(patch.asset);
    this.busy = true;
  }

  public void ShowUI() {
    gameObject.SetActive(true);
    StartCoroutine(ShowConfirmation());
  }

  public void HideUI() {
    gameObject.SetActive(false);
  }

  private IEnumerator ShowConfirmation() {
    if (TutorialManager.Instance.isTutorPlyReturn) {
      bool isHumanPlayer = !BoardManager.instance.currentPlayer.isAI;
      if (isHumanPlayer) {
        TutorialManager.Instance.StartTutorial(TutorialManager.TutorType.PLY_RETURN);
        // The tiny wait yields so the tutorial can start before the dialog logic continues.
        yield return new WaitForSeconds(0.0001f);
      }
    }

    if (patch.asset.reinvestCount == 0) {
      reinvestUI.Initialize(patch, reinvestCost);

      if(TutorialManager.Instance.isTutorPlyReinvest) {
        bool isHumanPlayer = !BoardManager.instance.currentPlayer.isAI;
        if (isHumanPlayer) {
          TutorialManager.Instance.StartTutorial(TutorialManager.TutorType.PLY_REINVEST);
          yield return new WaitForSeconds(0.0001f);
        }
      }

      float tick = 0;
      // Waits for an answer and at least two seconds of unscaled time, so the wait still advances
      // if the time scale is zero.
      while (!reinvestUI.isDone || tick < 2f) {
        yield return null;
        tick += Time.unscaledDeltaTime;
      }

      while (!reinvestUI.isDone) {
        yield return null;
      }

      // If applying the choice fails, the whole confirmation runs again and the player must choose
      // again.
      if (reinvestUI.result) {
        if (!Reinvest()) {
          yield return StartCoroutine(ShowConfirmation());
        }
      } else {
        if (!SkipReinvest()) {
          yield return StartCoroutine(ShowConfirmation());
        }
      }
    } else if (!player.isNetwork && !player.isAI) {
      string message = Localization.Get("window.return_investment.desc");
      message = message.Replace("[INVESTATION]", string.Empty + assetOnPolicy.finalInvestation);
      message = message.Replace("[ASSET_NAME]", patch.asset.name);
      BoardManager.instance.moduleConfirmation.ShowMessage(
        Localization.Get("window.return_investment.title"),
        message
      );
    }
  }

  private void OnGUI() {
  }

  public bool Reinvest() {
    // The cost delta is passed only when the asset goes to the community; otherwise 0 is passed.
    if (player.ReinvestPatch(patch, reinvestCost, assetOnPolicy.isToCommunity ? assetOnPolicy.costDelta : 0)) {
      if (GameManager.instance.isOnlinePlay && !player.isNetwork) {
        LidgrenNetworkManager.instance.SendReinvestComfirmation(player, true);
      }

      Done();
      return true;
    } else {
      Debug.LogError("Reinvest failed on patch " + patch.index + " with reinvest cost " + reinvestCost + " from player " + player.playerName + " (" + player.playerIndex + ") with " + player.wallet.cash + "p");
    }

    return false;
  }

  public bool SkipReinvest() {
    if (player.ReleasePatch(patch)) {
      if (GameManager.instance.isOnlinePlay && !player.isNetwork) {
        LidgrenNetworkManager.instance.SendReinvestComfirmation(player, false);
      }

      Done();
      return true;
    }

    return false;
  }

  private void Done() {
    // Clearing busy tells whoever polls this module that the choice is settled.
    busy = false;
    HideUI();
  }
}
