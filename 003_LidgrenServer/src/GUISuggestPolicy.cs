/*
 * Lets the current player suggest a subsidy, tax, income tax or ban on an asset.
 * BeginAddSuggestion opens the patch list. The list's focus calls SetActiveAsset, which opens the
 * suggestion options. An Apply method then builds a whiteboard record. ApplySuggestion stores that
 * record in the player's request slot, sends it in online play, refreshes the card, closes both
 * panels and logs analytics for local humans. Removal asks for confirmation, clears the slot and
 * sends a null suggestion.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class GUISuggestPolicy : MonoBehaviour {

    public UIRoot uiRoot;

    public AssetData activeAsset;
    public Patch.PatchType activePatchType;
    public GUIPatchListElement activeAssetView;
    public GUIPatchListElement activeAssetViewAll;

    public GameObject activeSuggestion;
    public GameObject addSuggestion;

    public UISprite suggestionIcon;
    public UILabel suggestionName;
    public UILabel suggestionType;

    public UIButton buttonAddSuggestion;
    public UIButton buttonRemoveSuggestion;

    public GameObject patchList;
    public GameObject suggestionOption;

    void Start() {
        // Seeds a view with the first asset and COUNT. This opens suggestionOption, which the next
        // lines close again.
        SetActiveAsset(AssetDataManager.instance.assetDatas[0], Patch.PatchType.COUNT);

        buttonAddSuggestion.onClick.Add(new EventDelegate(BeginAddSuggestion));
        buttonRemoveSuggestion.onClick.Add(new EventDelegate(RemoveSuggestion));

        patchList.SetActive(false);
        suggestionOption.SetActive(false);
    }

    void Update() {
    }

    void OnEnable() {
        Refresh();
        patchList.SetActive(false);
        suggestionOption.SetActive(false);

        // The tutorial starts only for a human current player, and one frame later, through the
        // coroutine.
        if (TutorialManager.Instance.isTutorPlySuggestPolicy_1) {
            bool isHumanPlayer = BoardManager.instance.currentPlayer.isAI == false;

            if (isHumanPlayer) {
                StartCoroutine(IEStartTutorial());
            }
        }
    }

    public void ShowUI() {
        uiRoot.gameObject.SetActive(true);
    }

    public void HideUI() {
        uiRoot.gameObject.SetActive(false);
    }

    IEnumerator IEStartTutorial() {
        yield return null;

        TutorialManager.Instance.StartTutorial(TutorialManager.TutorType.PLY_SUGGEST_POLICY_1,false);
    }

    public void Refresh() {
        // One slot per player, indexed by playerIndex. A null slot shows the add button instead of
        // the suggestion card.
        WhiteboardModule.WhiteboardData data = BoardManager.instance.moduleWhiteboard.playerRequests[BoardManager.instance.currentPlayer.playerIndex];

        if ( data == null) {
            activeSuggestion.SetActive(false);
            addSuggestion.SetActive(true);
        } else {
            suggestionIcon.spriteName = data.data.spriteName;
            suggestionName.text = data.data.name;

			// Flags are checked in the order ban, income tax, subsidy, so a record with no flag
			// set is shown as a tax.
			if (data.isBan) {
				suggestionType.text = Localization.Get("window.suggest.policy.type.ban");
			} else if (data.isIncomeTax) {
				suggestionType.text = Localization.Get("window.suggest.policy.type.incometax");
			} else if (data.isSubsidy) {
				suggestionType.text = Localization.Get("window.suggest.policy.type.subsidy");
			} else {
				suggestionType.text = Localization.Get("window.suggest.policy.type.tax");
			}
            activeSuggestion.SetActive(true);
            addSuggestion.SetActive(false);
        }
    }

    public void RemoveSuggestion() {
        StartCoroutine(_RemoveSuggestion());
    }

    IEnumerator _RemoveSuggestion() {
        ConfirmationModule popup = BoardManager.instance.moduleConfirmation;
        int id = popup.ShowConfirmation(Localization.Get("window.popup.suggest.remove.title"), Localization.Get("window.popup.suggest.remove.desc"));
        // Polls the popup once per frame until it is answered.
        while (!popup.IsDone(id)) { yield return null; }

        bool answer = popup.GetResult(id);
        if (answer == true) {
            // Remove request
            BoardManager.instance.moduleWhiteboard.playerRequests[BoardManager.instance.currentPlayer.playerIndex] = null;

            // Network send
            if (GameManager.instance.isOnlinePlay) {
                // Sends null as the suggestion, matching the null now stored in the slot.
                LidgrenNetworkManager.instance.SendSuggestPolicy(BoardManager.instance.currentPlayer,null);
            }

            Refresh();
        }
    }

    public void BeginAddSuggestion() {
        patchList.SetActive(true);
    }

    /// <summary>
    /// Always opens the options. The asset copy and its view are rebuilt only when the asset type
    /// or the patch type differs from the current one, so another asset of the same type under the
    /// same patch type keeps the earlier copy.
    /// </summary>
    public void SetActiveAsset(AssetData asset, Patch.PatchType patchType) {
        suggestionOption.SetActive(true);

        if (activeAsset.type != asset.type || activePatchType != patchType) {
            // A new object carries patchType, so the passed asset's own field is not set. Records
            // already applied keep the previous object.
            activeAsset = new AssetData();
            activeAsset.SetData(asset);
            activeAsset.patchType = patchType;

            activePatchType = patchType;

            if (activePatchType == Patch.PatchType.COUNT) {
                activeAssetViewAll.Initialize(activeAsset);
            } else {
                activeAssetView.Initialize(activeAsset);
            }

            // Exactly one view is shown: the all-types view for COUNT, the single-type view
            // otherwise.
            activeAssetView.gameObject.SetActive(!(patchType == Patch.PatchType.COUNT));
            activeAssetViewAll.gameObject.SetActive(patchType == Patch.PatchType.COUNT);
        }
    }

    void ApplySuggestion(WhiteboardModule.WhiteboardData data) {
        // Overwrites any earlier suggestion by this player.
        BoardManager.instance.moduleWhiteboard.playerRequests[BoardManager.instance.currentPlayer.playerIndex] = data;

        if (GameManager.instance.isOnlinePlay) {
            LidgrenNetworkManager.instance.SendSuggestPolicy(BoardManager.instance.currentPlayer,data);
        }

        Refresh();
        patchList.SetActive(false);
        suggestionOption.SetActive(false);

        // Uses the same flag precedence as Refresh.
        string typeSubstring = string.Empty;
        if (data.isBan) {
            typeSubstring = "ban";
        } else if (data.isIncomeTax) {
            typeSubstring = "income tax";
        } else if (data.isSubsidy) {
            typeSubstring = "subsidy";
        } else {
            typeSubstring = "tax";
        }
        // Only local human players are logged. For example, turn 3 sends "In
        // Game:Actor:Suggest:Turn:3", and a COUNT asset adds a type event containing ":All:"
        // followed by the asset type.
        if (BoardManager.instance.currentPlayer.isAI == false && BoardManager.instance.currentPlayer.isNetwork == false) {
            GameManager.instance.SendAnalytics("In Game:Actor:Suggest:Turn:" + BoardManager.instance.gameTurn);
            GameManager.instance.SendAnalytics("In Game:Actor:Suggest:Type:" + typeSubstring);

            if (data.data.patchType == Patch.PatchType.COUNT) {
                GameManager.instance.SendAnalytics("In Game:Actor:Suggest:Type:" + typeSubstring + ":All:" + data.data.type);
            } else {
                GameManager.instance.SendAnalytics("In Game:Actor:Suggest:Type:" + typeSubstring + ":" + data.data.patchType + ":" + data.data.type);
            }
        }
    }

    /// <summary>
    /// All four Apply methods share this pattern: the record holds a reference to activeAsset plus
    /// at most one set flag.
    /// </summary>
    public void ApplySubsidy() {
        WhiteboardModule.WhiteboardData data = new WhiteboardModule.WhiteboardData();
        data.data = activeAsset;
        data.isBan = false;
        data.isIncomeTax = false;
        data.isSubsidy = true;
        ApplySuggestion(data);
    }

    public void ApplyTax() {
        WhiteboardModule.WhiteboardData data = new WhiteboardModule.WhiteboardData();
        data.data = activeAsset;
        data.isBan = false;
        data.isIncomeTax = false;
        data.isSubsidy = false;
        ApplySuggestion(data);
    }

    public void ApplyIncomeTax() {
        WhiteboardModule.WhiteboardData data = new WhiteboardModule.WhiteboardData();
        data.data = activeAsset;
        data.isBan = false;
        data.isIncomeTax = true;
        data.isSubsidy = false;
        ApplySuggestion(data);
    }

    public void ApplyBan() {
        WhiteboardModule.WhiteboardData data = new WhiteboardModule.WhiteboardData();
        data.data = activeAsset;
        data.isBan = true;
        data.isIncomeTax = false;
        data.isSubsidy = false;
        ApplySuggestion(data);
    }
}
