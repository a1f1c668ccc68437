/*
 * Lists awards. Start creates one GUIAwardItem per fund and then one per turn fund under the grid,
 * each reporting clicks to OnFocused. OnFocused highlights the clicked item and shows its
 * localized title, description, claim state and taker. items holds funds first and turn funds
 * after them, while each item's index points into its own source list. Each time the panel is
 * enabled, it refocuses the first item and refreshes the trophy icons.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GUIAward : MonoBehaviour 
{
  public UIGrid grid;
  public UIScrollView scrollView;
  public GameObject itemPrefab;
  public UILabel labelTitle;
  public UILabel labelDescription;
  public UILabel labelTaker;
  public UILabel labelClaim;
  public UILabel labelUnclaim;
  public UIButton buttonClose;
  public GUIAwardItem[] items;

  private int lastFocusedIdx = -1;

  private void Start () {
    if (scrollView == null) {
      scrollView = GetComponentInChildren<UIScrollView>();
    }

    // With 5 funds and 3 turn funds, there are 8 slots; the turn funds sit at 5–7 with index 0–2.
    items = new GUIAwardItem[FundDataManager.instance.funds.Count + FundDataManager.instance.fundTurns.Count];

    int fundCount = FundDataManager.instance.funds.Count;
    for (int i = 0; i < fundCount; i++) {
      GameObject g = (GameObject)Instantiate(itemPrefab);
      items[i] = g.GetComponent<GUIAwardItem>();
      items[i].transform.parent = grid.transform;
      // Items are stacked along y, one cellHeight apart.
      items[i].transform.localPosition = new Vector3(0, grid.cellHeight * i);
      items[i].transform.localScale = Vector3.one;
      items[i].Initialize(FundDataManager.instance.funds[i].title);
      items[i].onClickCallback += OnFocused;
      items[i].isTurnFund = false;
      items[i].index = i;
    }

    int fundTurnCount = FundDataManager.instance.fundTurns.Count;
    for (int i = 0; i < fundTurnCount; i++) {
      int itemIdx = i + fundCount;
      GameObject g = (GameObject)Instantiate(itemPrefab);
      items[itemIdx] = g.GetComponent<GUIAwardItem>();
      items[itemIdx].transform.parent = grid.transform;
      items[itemIdx].transform.localScale = Vector3.one;
      items[itemIdx].transform.localPosition = new Vector3(0, grid.cellHeight * itemIdx);
      items[itemIdx].Initialize(FundDataManager.instance.fundTurns[i].title);
      items[itemIdx].onClickCallback += OnFocused;
      items[itemIdx].isTurnFund = true;
      // index is relative to fundTurns, not to items.
      items[itemIdx].index = i;
    }
    lastFocusedIdx = -1;
    Initialize();

    buttonClose.onClick.Add(new EventDelegate(HideUI));

    InitTrophy();

    ResetPositionScroll();
  }

  private void ResetPositionScroll() {
    StartCoroutine(IEResetPositionScroll());
  }

  /// <summary>
  /// Defers ResetPosition by one frame, after the newly parented items have been through a frame.
  /// </summary>
  private IEnumerator IEResetPositionScroll() {
    yield return null;
    scrollView.ResetPosition();
  }

  /// <summary>
  /// items may not be built yet on the first enable, so Initialize and the length check skip
  /// focusing and icons until Start fills it.
  /// </summary>
  private void OnEnable() {
    if (scrollView != null) {
      scrollView.ResetPosition();
    }

    Initialize();
    if (items.Length > 0) {
      InitTrophy();
    }

    if (TutorialManager.Instance.isTutorPlyAwards_2)
    {
      TutorialManager.Instance.StartTutorial(TutorialManager.TutorType.PLY_AWARDS_2);
    }
  }

  /// <summary>
  /// Picks each item's claimed or unclaimed sprite from the taken flags of its own source list.
  /// </summary>
  private void InitTrophy()
  {
    int fundCount = FundDataManager.instance.funds.Count;
    for (int i = 0; i < fundCount; i++)
    {
      if (FundDataManager.instance.isTakens[items[i].index])
      {
        items[i].icoTrophy.spriteName = "ico_award_claimed";
      }
      else
      {
        items[i].icoTrophy.spriteName = "ico_award_unclaimed";
      }
    }

    int fundTurnCount = FundDataManager.instance.fundTurns.Count;
    for (int i = 0; i < fundTurnCount; i++)
    {
      int itemIdx = i + fundCount;
      if (FundDataManager.instance.isFundTurnTakens[items[itemIdx].index])
      {
        items[itemIdx].icoTrophy.spriteName = "ico_award_claimed";
      }
      else
      {
        items[itemIdx].icoTrophy.spriteName = "ico_award_unclaimed";
      }
    }
  }

  private void Initialize()
  {
    if(items.Length > 0)
      OnFocused(items[0]);
  }

  public void HideUI()
  {
    gameObject.SetActive(false);
  }

  /// <summary>
  /// Exactly the clicked item ends up focused; isTurnFund selects whether funds or fundTurns
  /// supplies the text and taker.
  /// </summary>
  public void OnFocused (GUIAwardItem item) {
    for (int i = 0; i < items.Length; i++) {
      items[i].SetFocus(items[i] == item);
    }

    if (!item.isTurnFund)
    {
      FundData data = FundDataManager.instance.funds[item.index];
      labelTitle.text = Localization.Get(data.title);
      labelDescription.text = Localization.Get(data.description);
      if (FundDataManager.instance.isTakens[item.index])
      {
        labelClaim.gameObject.SetActive(true);
        labelUnclaim.gameObject.SetActive(false);
        labelTaker.text = FundDataManager.instance.takers[item.index].playerName;
      }
      else
      {
        labelClaim.gameObject.SetActive(false);
        labelUnclaim.gameObject.SetActive(true);
        labelTaker.text = string.Empty;
      }
    }
    else
    {
      FundTurnData data = FundDataManager.instance.fundTurns[item.index];
      labelTitle.text = Localization.Get(data.title);
      labelDescription.text = Localization.Get(data.description);
      if (FundDataManager.instance.isFundTurnTakens[item.index])
      {
        labelClaim.gameObject.SetActive(true);
        labelUnclaim.gameObject.SetActive(false);
        labelTaker.text = FundDataManager.instance.fundTurnTakers[item.index].playerName;
      }
      else
      {
        labelClaim.gameObject.SetActive(false);
        labelUnclaim.gameObject.SetActive(true);
        labelTaker.text = string.Empty;
      }
    }
  }
}
