using UnityEngine;

public class WhiteboardModule : MonoBehaviour {
	[System.Serializable]
	public class WhiteboardData {
		public bool isSubsidy;
		public bool isIncomeTax;
		public bool isBan;
		public AssetData data;
	}
	
	public WhiteboardData[] playerRequests;

	// Use this for initialization
	void Start () {
		// One request per player for four players. Entries stay null until filled.
		playerRequests = new WhiteboardData[4];
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	public void ClearData() {
		playerRequests = new WhiteboardData[4];
	}
}
