/*
 * Tells a human player they owe rent on a patch. init computes the policy-adjusted cost of the
 * patch's asset. ShowUI fills in a localized message and shows it through the board's confirmation
 * module with a 3-second countdown. Pay charges the current player and ends the visit on success.
 */
using UnityEngine;

public class RentModule : MonoBehaviour {
	public Patch patch;
	public Player player;
	public AssetOnPolicy assetOnPolicy;
	
	public Rect uiArea = new Rect();
	// Use this for initialization
	void Start () {
		HideUI();
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	public void init(Patch patch, Player player) {
		this.patch = patch;
		this.player = player;
		assetOnPolicy = AssetOnPolicy.Calculate(patch.asset);
	}
	
	public void ShowUI() {
		// Network and AI players get no pop-up, and the object stays hidden for them.
		if(!player.isNetwork && !player.isAI) {
			gameObject.SetActive(true);
			string messageTitle = Localization.Get("window.popup.rent.title");
			string message = Localization.Get("window.popup.rent.message");
			// Replaces the placeholders in the localized text with the player, asset, cost and
			// owner.
			message = message.Replace("[PLAYER]", player.playerName);
			message = message.Replace("[ASSET]", patch.asset.name);
			message = message.Replace("[VALUE]", string.Empty + assetOnPolicy.finalInvestation);
			message = message.Replace("[OWNER]", patch.owner.name);
			BoardManager.instance.moduleConfirmation.ShowMessage(messageTitle, message);
			BoardManager.instance.moduleConfirmation.SetCountdown(3f);
		}
	}
	
	public void HideUI() {
		gameObject.SetActive(false);
	}
	
	void OnGUI() {
	}
	
	public bool Pay() {
		if(BoardManager.instance.currentPlayer.PayRent(patch)) {
			// OnVisitDone runs only after a successful payment, so a failed payment leaves the
			// visit open.
			BoardManager.instance.OnVisitDone();
			return true;
		}
		return false;
	}
}
