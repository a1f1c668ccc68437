using UnityEngine;

public class EndGameModule : MonoBehaviour {
  public Rect area;

  // Use this for initialization
  void Start() {
    HideUI();
  }

  // Update is called once per frame
  void Update() {

  }

  public void ShowUI() {
    gameObject.SetActive(true);
  }

  public void HideUI() {
    gameObject.SetActive(false);
  }

  void OnGUI() {
  }

  /// <summary>
  /// Only flags the last turn; the game ends when the board reaches it.
  /// </summary>
  public void EndGame() {
    BoardManager.instance.lastTurn = true;
  }
}
