using UnityEngine;

public class StatusModule : MonoBehaviour {
	public Player player;
	
	public Rect uiArea = new Rect();
	// Use this for initialization
	void Start () {
	}
	
	/// <summary>
	/// Unlike the other modules, init also shows the panel.
	/// </summary>
	public void init(Player player) {
		this.player = player;
		ShowUI();
	}
	
	public void ShowUI() {
		gameObject.SetActive(true);
	}
	
	public void HideUI() {
		gameObject.SetActive(false);
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
