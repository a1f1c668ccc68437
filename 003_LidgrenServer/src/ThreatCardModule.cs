/*
 * Draws a threat card for a player and asks them to pay its cash penalty. init takes the next card
 * from ThreatCardManager, and OnGUI shows its title, description and penalty while the object is
 * active. The panel hides only after the bank payment succeeds.
 */
using UnityEngine;

public class ThreatCardModule : MonoBehaviour {
	public Player player;
	public ThreatCard card;
	
	public Rect uiArea = new Rect();
	// Use this for initialization
	void Start () {
		HideUI();
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	public void init(Player player) {
		this.player = player;
		// The card is drawn in init, so each call to init takes a new card.
		this.card = ThreatCardManager.instance.getCard();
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
		GUILayout.Label("You've got " + card.title);
		GUILayout.Label(card.description);
		GUILayout.Label("Penalty: " + card.penaltyCash + "p");
		if(GUILayout.Button("Pay")) {
			// A failed payment keeps the panel open so the player can try again.
			if(Pay()) {
				HideUI();
			}
		}
		GUILayout.EndArea();
	}
	
	public bool Pay() {
		if(player.wallet.PayToBank(card.penaltyCash)){
			return true;
		}
		return false;
	}
}
