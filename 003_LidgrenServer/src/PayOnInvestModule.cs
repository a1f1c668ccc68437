/*
 * Asks the current player to pay tax on an asset they built. init stores both patches and both
 * players and computes the policy-adjusted cost of each patch's asset. OnGUI draws the prompt
 * while the object is active. The Pay button appears only when the player's wallet covers the
 * target patch's finalInvestation; otherwise the prompt offers the mortgage module. Pay marks
 * isBeenPayed on success.
 */
using UnityEngine;

public class PayOnInvestModule : MonoBehaviour {
	public Patch patch;
	public Patch targetPatch;
	public Player player;
	public Player targetPlayer;
	public bool isBeenPayed;
	public MortageModule moduleMortage;
	public AssetOnPolicy assetOnPolicy;
	public AssetOnPolicy assetOnPolicyTarget;
	
	public Rect uiArea = new Rect();
	// Use this for initialization
	void Start() {
		HideUI();
	}
	
	// Update is called once per frame
	void Update() {
		
	}
	
	public void init(Patch patch, Patch targetPatch, Player player, Player targetPlayer) {
		this.patch = patch;
		this.targetPatch = targetPatch;
		this.player = player;
		this.targetPlayer = targetPlayer;
		this.isBeenPayed = false;
		assetOnPolicy = AssetOnPolicy.Calculate(patch.asset);
		assetOnPolicyTarget = AssetOnPolicy.Calculate(targetPatch.asset);
	}
	
	public void ShowUI() {
		gameObject.SetActive(true);
	}
	
	public void HideUI() {
		gameObject.SetActive(false);
	}
	
	void OnGUI() {
		GUI.skin = GUIManager.instance.guiSkin;
		GUILayout.BeginArea(uiArea);
		GUILayout.Label("You've build an asset. You should pay " + patch.asset.name + "'s tax to " + targetPlayer.name);
		// The suffix depends on the sign of investationDelta: positive gives "Tax included",
		// negative gives "Subsidized", and zero adds nothing.
		string deltaInvest = (assetOnPolicyTarget.investationDelta == 0) ? string.Empty : (assetOnPolicyTarget.investationDelta > 0) ? " (Tax included)" : " (Subsidized)";
		GUILayout.Label("You should pay " + assetOnPolicyTarget.finalInvestation + "p" + deltaInvest);
		GUILayout.Space(30);
		if(player.wallet.IsHasMoney(assetOnPolicyTarget.finalInvestation)) {
			if(GUILayout.Button("Pay")) {
				Pay();
				HideUI();
			}
		}else {
			GUILayout.Label("You do not have enough cash");
			GUILayout.Label("Please mortage any of your asset");
			if(moduleMortage && GUILayout.Button("Mortage Asset")) {
				moduleMortage.show = true;
			}
		}
		GUILayout.EndArea();
	}
	
	public bool Pay() {
		// Charges BoardManager.instance.currentPlayer, not the stored player field that decided
		// whether the button was shown.
		if(BoardManager.instance.currentPlayer.PayInvestRent(patch, targetPatch, targetPlayer)) {
			this.isBeenPayed = true;
			return true;
		}
		return false;
	}
}
