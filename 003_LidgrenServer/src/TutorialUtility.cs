/*
 * A paged tutorial popup. Show resets to page 0, writes the first page and plays the show tween,
 * and FinishAnim then accepts input. Each click advances through Hide: middle pages swap text and
 * play the FX, and the last page also queues StopTutorial for when the show tween finishes. The
 * click after the last page reverses the tween to hide. With 3 pages: Show leaves currPage at 1,
 * clicks move it to 2, 3 and 4, and the fourth click hides.
 */
using UnityEngine;

public class TutorialUtility : MonoBehaviour {

  [Header("Tweener")]
  public TweenScale animShowHide;
  public TweenAlpha animShowHideFXAlpha;
  public TweenScale animShowHideFXScale;

  [Header("UI")]
  [SerializeField] private Transform guiMain;
  [SerializeField] private Transform guiFX;
  public UILabel[] labels;
  public string[] nextPagesInfos;
  public UIButton btnTapper;

  private EventDelegate onFinishAnim;
  private EventDelegate onClick;
  private int currPage;
  private bool isAnimFinish;
  private bool isInputEnabled; 

  private void Awake()
  {
    onFinishAnim = new EventDelegate(FinishAnim);
    onClick = new EventDelegate(Hide);

    animShowHide.AddOnFinished(onFinishAnim);
  }

  /// <summary>
  /// A press advances and disables input, and the next release re-enables it, so one press moves
  /// one page. isInputEnabled starts false, so a release must come first.
  /// </summary>
  private void Update()
  {
    if (!isAnimFinish) { return; }

    if (Input.GetMouseButtonDown(0) && isInputEnabled)
    {
      isInputEnabled = false;
      Hide();
    }
    else if (Input.GetMouseButtonUp(0) && !isInputEnabled)
    {
      isInputEnabled = true;
    }
  }

  public void Show()
  {
    currPage = 0;
    NextPage();
    animShowHideFXAlpha.gameObject.SetActive(false);
    gameObject.SetActive(true);
    animShowHide.PlayForward();
  }

  public void Hide()
  {
    if (currPage < nextPagesInfos.Length - 1)
    {
      NextPage();
      PlayFX();
    }
    else if (currPage < nextPagesInfos.Length)
    {
      animShowHide.onFinished.Add(new EventDelegate(TutorialManager.Instance.StopTutorial));
      NextPage();
      PlayFX();
    }
    else if (currPage == nextPagesInfos.Length)
    {
      FocusUI();
      currPage++;
      isAnimFinish = false;
      // The hide tween is shortened to 0.15 s.
      animShowHide.duration = 0.15f;
      animShowHide.PlayReverse();
    }
  }

  public void FinishAnim()
  {
    PlayFX();
    // Removing itself means FinishAnim runs only when the show tween finishes, not after the
    // reverse on hide.
    animShowHide.RemoveOnFinished(onFinishAnim);
    isAnimFinish = true;

    // With one page, Hide goes straight to the hide step, so StopTutorial is queued here instead.
    if(nextPagesInfos == null || nextPagesInfos.Length <= 1)
    {
      animShowHide.onFinished.Add(new EventDelegate(TutorialManager.Instance.StopTutorial));
    }
  }

  public void FinishAnimFX()
  {
    animShowHideFXAlpha.gameObject.SetActive(false);
  }

  private void PlayFX()
  {
    animShowHideFXAlpha.ResetToBeginning();
    animShowHideFXScale.ResetToBeginning();
    animShowHideFXAlpha.gameObject.SetActive(true);
    animShowHideFXAlpha.PlayForward();
    animShowHideFXScale.PlayForward();
  }

  /// <summary>
  /// Writes the current page's text into every label, then moves currPage past it.
  /// </summary>
  private void NextPage()
  {
    for (int i = 0; i < labels.Length; i++)
    {
      labels[i].text = Localization.Get(nextPagesInfos[currPage]);
    }

    FocusUI();
    currPage++;
  }

  private void FocusUI()
  {

  }

}
