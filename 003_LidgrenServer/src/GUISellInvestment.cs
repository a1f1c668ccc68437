/*
 * Popup that lets a player pick owned patches to sell or send to auction while short of cash.
 * GUIPatchList holds the selection, and UpdateUI, also called back by the list on every change,
 * sums the mortgage value of the selected patches and shows the cash balance afterward. init must
 * run first, because UpdateUI does nothing while player is null. Auction passes the chosen patches
 * to GUIAuction and, online, sends the chosen indexes over the network.
 */
using UnityEngine;
using System.Collections.Generic;

public class GUISellInvestment : MonoBehaviour {

	public bool show ;
	public Player player;
	public Patch activePatch;

	public UIRoot popupRoot;
	public UIRoot prevRoot;

	public UICenterOnChild uiCenterOnChild;
	public GUIPatchList uiPatchList;
	public UIGrid cardGrid;

	public UIButton buttonSell;
	public UIButton buttonAuction;
	public UILabel labelCurrentCash;
	public UILabel labelSellValue;
	public UILabel labelBalance;

	public GameObject[] cardPrefabs;

	public int activeIdx;

	public GUIAuction guiAuction;

	// Use this for initialization
	void Start () {
		uiPatchList.onElementChangeEvents.Add(new EventDelegate(UpdateUI));
	}

	void Update(){
	}

	public void init(Player player){
		this.player = player;
		show = false;

		uiPatchList.Initialize(player.ownedPatch.ToArray());
		labelCurrentCash.text = "" + player.wallet.cash;

        UpdateUI();
    }

	public void UpdateUI(){
		if(player != null){
			activeIdx = 0;

			// Rebuilds the list when the player's patch count no longer matches, such as after
			// patches were sold.
			if(uiPatchList.patches.Length != player.ownedPatch.Count){
				uiPatchList.Initialize(player.ownedPatch.ToArray());
			}

			uiPatchList.Refresh();
			int[] selected = uiPatchList.activeIndexes;

			int sellValue = 0;

			for (int i = 0; i < selected.Length; i++){				
				sellValue += player.ownedPatch[selected[i]].asset.mortage;
			}

			labelSellValue.text = "" + sellValue; 

			int balance = player.wallet.cash + sellValue;
			labelBalance.text = "" + balance;
				// Auction is allowed when every owned patch is selected or the selection clears
				// the debt. Example: cash -300 with selected values 100 and 250 gives a balance of
				// 50, so it is enabled.
				buttonAuction.isEnabled = selected.Length == player.ownedPatch.Count || (balance >= 0);
		}
	}

	public void SetFocus(){
		SetFocus(activeIdx);
	}

	public void SetFocus(int idx){
		SetFocus(idx, false);
	}

	/// <summary>
	/// Refreshes the totals first, then reads back the index the list actually focused, so
	/// activeIdx tracks the list.
	/// </summary>
	public void SetFocus(int idx, bool forceFocus){
		UpdateUI();
		uiPatchList.SetFocus(idx, forceFocus);
		activeIdx = uiPatchList.activeIndex;
	}

	public void SetFocusNext(){
		SetFocus(activeIdx + 1);
	}

	public void SetFocusPrev(){
		SetFocus(activeIdx - 1);
	}

	public void ShowInvestmentUI(){
		ShowUI(false);
	}

	public void ShowUI(){
		ShowUI(true);
	}

	/// <summary>
	/// Swaps the previous UI root for the popup root. The auction tutorial starts only when its
	/// flag is set and the current player is human.
	/// </summary>
	public void ShowUI(bool showSell){	
		gameObject.SetActive(true);
		if(prevRoot != null )prevRoot.gameObject.SetActive(false);
		popupRoot.gameObject.SetActive(true);
		UpdateUI();

		if(TutorialManager.Instance.isTutorPlyAuction_1){
                bool checkHuman = !BoardManager.instance.currentPlayer.isAI;
                if(checkHuman) TutorialManager.Instance.StartTutorial(TutorialManager.TutorType.PLY_AUCTION_1);
		}

	}
		
	public void HideUI(){		
		gameObject.SetActive(false);
		if(prevRoot != null) prevRoot.gameObject.SetActive(true);
		popupRoot.gameObject.SetActive(false);
	}

	/// <summary>
	/// Preselects patches in owned order until their mortgage values exceed the debt. Example: cash
	/// -300 gives cost 300, and patches worth 100 and 250 leave cost 200 and then -50, so both are
	/// selected. With positive cash nothing is selected.
	/// </summary>
	public void AutoSell(){
		int cost = -player.wallet.cash;
		List<int> selectedIdxs = new List<int>();
		int i = 0;
		int len = player.ownedPatch.Count;

		while(selectedIdxs.Count != len && cost >= 0){
			selectedIdxs.Add(i);
			cost -= player.ownedPatch[i].asset.mortage;
			i++;
		}

		uiPatchList.Reset();

		len = selectedIdxs.Count;
		for(i = 0; i < len; i++){
			uiPatchList.SetFocus(selectedIdxs[i], true);
		}
	}

	public void DoAuction(){
        Auction();
		HideUI();
	}

	/// <summary>
	/// Maps the selected list indexes to the player's Patch objects in the same order, so the
	/// GUIAuction patches and the networked indexes match.
	/// </summary>
	public void Auction(){
        int[] selectedIdxs = uiPatchList.activeIndexes;


        Patch[] patchs = new Patch[selectedIdxs.Length];
        for (int i = 0; i < selectedIdxs.Length; i++){
            patchs[i] = player.ownedPatch[selectedIdxs[i]];
        }


        guiAuction.Initialize(player, patchs);

        if (GameManager.instance.isOnlinePlay){
            LidgrenNetworkManager.instance.SendAuctionInit(player, selectedIdxs);
        }
	}
}
