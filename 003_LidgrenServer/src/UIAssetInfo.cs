/*
 * Lists the patches a player owns as a grid of cards and tracks which patch is selected. Start
 * clears any cards placed in the grid and hides the panel. Init then shows the panel for a player,
 * runs Refresh, which grows a reusable card pool to the patch count, and selects the first card.
 * Each selection change sets the active card, patch and asset and fires onElementChangeEvents.
 * Clicking a card opens the mortgage module UI and also runs onClickCardCallback when it is set.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIAssetInfo : MonoBehaviour {
	public UIGrid grid;
	public UIWidget arrowLeft;
	public UIWidget arrowRight;
	
	public GameObject cardPrefab;
	public UIAssetInfoCard[] currentCards;
	
	public Player player;
	
	/// <summary>
	/// Extra click handler added to each card when the card is created; setting it later does not
	/// reach cards that already exist.
	/// </summary>
	public EventDelegate onClickCardCallback;
	/// <summary>
	/// Run after every selection change, including a reset to no selection.
	/// </summary>
	public List<EventDelegate> onElementChangeEvents;
	
	public UIAssetInfoCard activeElement;
	public Patch activePatch;
	public AssetData activeAsset;
	
	void Start()
	{
		if(grid == null) {
			grid = GetComponentInChildren<UIGrid>();
		}
		
		// Returns early and leaves the panel active, with the grid's existing children in place.
		if(grid == null || cardPrefab == null) {
			Debug.LogError("UIAssetInfo on " + name + " is not initialized correctly");
			return;
		}
		else if(cardPrefab.GetComponent<UIAssetInfoCard>() == null) {
			Debug.LogError("Prefab of " + cardPrefab.name + " on " + name + " is does not have UIAssetInfoCard");
			return;
		}
		
		int childCount = grid.transform.childCount;
		currentCards = new UIAssetInfoCard[0];
		for(int i=0; i<childCount; i++) {
			// Destroy takes effect at the end of the frame, so child indexes stay valid while this
			// loop runs.
			Destroy(grid.transform.GetChild(i).gameObject);
		}
		
		if(arrowLeft != null) arrowLeft.gameObject.SetActive(false);
		if(arrowRight != null) arrowRight.gameObject.SetActive(false);
		
		gameObject.SetActive(false);
	}
	
	void Update()
	{
	}
	
	public void Init(Player player)
	{
		this.player = player;
		// A null player hides the panel and clears the selection; OnElementSelected checks the
		// index first, so the null player is never read.
		if(player == null) {
			gameObject.SetActive(false);
			if(arrowLeft != null) arrowLeft.gameObject.SetActive(false);
			if(arrowRight != null) arrowRight.gameObject.SetActive(false);
			OnElementSelected(-1);
		}
		else {
			gameObject.SetActive(true);
			if(arrowLeft != null) arrowLeft.gameObject.SetActive(true);
			if(arrowRight != null) arrowRight.gameObject.SetActive(true);
			Refresh();
			OnElementSelected(0);
		}
	}
	
	public void ShowInvestationMenu()
	{
		BoardManager.instance.moduleMortage.ShowUI();
	}

	public void Refresh()
	{
		if(player != null) {
			
			int patchNum = player.ownedPatch.Count;
			
			if(arrowLeft != null) arrowLeft.gameObject.SetActive(patchNum > 0);
			if(arrowRight != null) arrowRight.gameObject.SetActive(patchNum > 0);
			
			// The pool only grows: with 3 cards and 5 patches, cards 0 to 2 are kept and cards 3
			// and 4 are created; fewer patches later leave the extra cards hidden.
			if(currentCards.Length < patchNum) {
				UIAssetInfoCard[] cards = currentCards;
				currentCards = new UIAssetInfoCard[patchNum];
				for(int i=0; i<cards.Length; i++) {
					currentCards[i] = cards[i];
				}
				for(int i=cards.Length; i<patchNum; i++) {
					GameObject cObj = (GameObject) GameObject.Instantiate(cardPrefab);
					cObj.transform.parent = grid.transform;
					cObj.transform.localScale = Vector3.one;
					cObj.name = "card " + i;
					currentCards[i] = cObj.GetComponent<UIAssetInfoCard>();
					currentCards[i].index = i;
					currentCards[i].onFocusCallback = OnElementSelected;
					cObj.GetComponent<UIButton>().onClick.Add(new EventDelegate(this, "ShowInvestationMenu"));
					if(onClickCardCallback != null) {
						UIButton btn = cObj.GetComponent<UIButton>();
						btn.onClick.Add(onClickCardCallback);
					}
				}
			}
			
			for(int i=0; i<patchNum; i++) {
				currentCards[i].gameObject.SetActive(true);
				// Card i always shows ownedPatch[i], so card and patch indexes line up for
				// OnElementSelected.
				currentCards[i].Initialize(player.ownedPatch[i]);
			}
			
			for(int i=patchNum; i<currentCards.Length; i++) {
				currentCards[i].gameObject.SetActive(false);
			}
			
			// Lays the active cards out again, and repositionNow flags another layout pass.
			grid.enabled = true;
			grid.Reposition();
			grid.repositionNow = true;
			
		}
	}
	
	private void OnElementSelected(int index)
	{
		// An index out of range, such as -1, clears all three selection fields.
		if(index >= 0 && index < player.ownedPatch.Count) {
			activeElement = currentCards[index];
			activePatch = player.ownedPatch[index];
			activeAsset = activePatch.asset;
		}
		else {
			activeElement = null;
			activeAsset = null;
			activePatch = null;
		}
		
		EventDelegate.Execute(onElementChangeEvents);
	}
	
}
