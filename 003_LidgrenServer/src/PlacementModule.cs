/*
 * Panel that shows a player's name and puts that player on a random board tile. It starts hidden.
 */
using UnityEngine;

public class PlacementModule : MonoBehaviour {
	public Player player;
	public UILabel playerName;
	
	public Rect uiArea = new Rect();
	// Use this for initialization
	void Start () {
		HideUI();
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	public void Init(Player player) {
		this.player = player;
		playerName.text = player.name;
	}
	
	public void ShowUI() {
		gameObject.SetActive(true);
	}
	
	public void HideUI() {
		gameObject.SetActive(false);
	}
	
	public void RandomizePosition() {
		// The integer Random.Range excludes its upper bound, so a tile from 0 to tileNum-1 is
		// chosen before the player object is shown.
		player.currentPatch = UnityEngine.Random.Range(0, BoardManager.instance.tileNum);
		player.gameObject.SetActive(true);
	}
}
