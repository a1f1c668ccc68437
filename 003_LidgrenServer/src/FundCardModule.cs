/*
 * Shows an award card to a local human player. init records the player and card and clears isDone;
 * ShowUI fills in the localized message and opens a confirmation; Continue sets isDone again.
 * While the awards tutorial flag is set, a coroutine starts the tutorial once the confirmation is
 * closed and at least 1.5 seconds have passed.
 */
using UnityEngine;
using System.Collections;

public class FundCardModule : MonoBehaviour {
  public Rect uiArea = new Rect();
  public Player player;
  public FundData card;
  public bool isDone = true;

  // Use this for initialization
  void Start() {
    HideUI();
  }

  // Update is called once per frame
  void Update() {

  }

  public void init(Player player, FundData card) {
    this.player = player;
    this.card = card;
    this.isDone = false;
  }

  public void ShowUI() {
    // Network and AI players get no window.
    if (!player.isNetwork && !player.isAI) {
      gameObject.SetActive(true);

      string message = Localization.Get("window.popup.award.message");
      message = message.Replace("[PLAYER]", player.playerName);
      message = message.Replace("[TITLE]", card.title);
      message = message.Replace("[VALUE]", string.Empty + card.rewardCash);
      int confKey = BoardManager.instance.moduleConfirmation.ShowMessage(Localization.Get("window.popup.award.title"), message);
      if (player.isAI || player.isNetwork) {
        BoardManager.instance.moduleConfirmation.SetCountdown(2f);
      }
      if (TutorialManager.Instance.isTutorPlyAwards_1) {
        StartCoroutine(ShowTutorial(confKey));
      }
    }
  }

  private IEnumerator ShowTutorial(int id) {
    float tick = 0;
    // Keeps waiting while the dialog is still open or less than 1.5 seconds have passed.
    while (!BoardManager.instance.moduleConfirmation.IsDone(id) || tick < 1.5f) {
      yield return null;
      tick += Time.deltaTime;
    }

    TutorialManager.Instance.StartTutorial(TutorialManager.TutorType.PLY_AWARDS_1);
  }

  public void HideUI() {
    gameObject.SetActive(false);
  }

  void OnGUI() {
  }

  public void Continue() {
    isDone = true;
  }
}
