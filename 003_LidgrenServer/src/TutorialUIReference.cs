/*
 * Holds inspector references to tutorial backgrounds and to UI elements the tutorials point at.
 * Awake registers the component with TutorialManager, which reaches these objects through
 * tutorUIRef.
 */
using UnityEngine;

public class TutorialUIReference : MonoBehaviour {

  [Header("Background")]
  public GameObject tutorBGMainMenu;
  public GameObject tutorBGInGame;
  public GameObject tutorBGPlayerOverview;
  public GameObject[] tutorBGInvest;
  public GameObject[] tutorBGAsset;
  public GameObject tutorBGPopupGen;
  public GameObject[] tutorBGAward;
  public GameObject tutorBGSellLoan;
  public GameObject[] tutorBGSell;
  public GameObject[] tutorBGAuction;
  public GameObject tutorBGDisaster;
  public GameObject tutorBGSuggestPolicy;

  [Header("UI")]
  public GameObject[] btnRollDices;
  public GameObject btnInvest;
  public GameObject btnPass;
  public GameObject btnMap;
  public GameObject guiGovEvent;
  public GameObject guiNewsticker;
  public GameObject guiInvestDetail;
  public GameObject guiInvestCost;
  public GameObject guiInvestReturn;
  public GameObject guiInvestMax;
  public GameObject[] guiSellLoan;
  public GameObject btnGoalProgress;
  public GameObject guiLandscapeStatus;
  public GameObject btnSuggestPolicy;


  /// <summary>
  /// Registering in Awake makes the references available before any scene object's Start runs.
  /// </summary>
  private void Awake() {
    TutorialManager.Instance.tutorUIRef = this;
  }
}
