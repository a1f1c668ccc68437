/*
 * Runs a game lobby over Unity's built-in networking: it registers or finds a room through the
 * master server, then hosts or joins it, and keeps five seat labels in sync across peers. The host
 * owns the seat table (gameConfigGuid, parallel to playerLabels) and the guid-to-name map. Clients
 * ask for seats through the RequestOnlineSlot RPC and receive label changes through SetSlotName
 * RPCs. A client's name reaches the host through RegisterName after connecting, and seat
 * assignment reads it from guidToName. StartGame makes the host broadcast LoadLevel, and each peer
 * reloads gameScene with message handling paused during the switch.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class NetworkManager : MonoBehaviour {

	/// <summary>
	/// Set in Awake. The getter logs an error but still returns null if it is read before any
	/// instance has woken.
	/// </summary>
	private static NetworkManager _instance = null;

	public static NetworkManager Instance {
		get{
			if (_instance == null){
				Debug.LogError("NetworkManager still null");
			}
			return _instance;
		}
	}

	void Awake(){
		_instance = this;
	}

	public string gameName = "LandscapeWELROTROGame";
	public string roomName = "Room 101";
	public string gameScene = "Demo";
	public UILabel serverStatusLabel;
	public Dictionary<string, string> guidToName;
	/// <summary>
	/// Guids of the current client connections, rebuilt from Network.connections on each connect
	/// and disconnect.
	/// </summary>
	public string[] connectedClientGuid;
	/// <summary>
	/// Host seat table, one entry per seat: the TakeOnlineSlot wrappers map P1 to P4 to indexes 0
	/// to 3 and Gov to 4. Each entry holds the occupant's guid, or string.Empty for a free seat.
	/// </summary>
	public string[] gameConfigGuid;
	public NetworkPlayer[] gameConfig;
	public HostData[] hostList;
	public string[] hostNames;
	public bool isHost;
	public HostData connectedHost;

	public UILabel[] playerLabels;

	void Start () {
		initialize();
		// Keeps this object alive across Application.LoadLevel, so the network state and RPC
		// handlers survive the switch to gameScene.
		DontDestroyOnLoad(this);
	}
	
	void Update () {
	
	}

	/// <summary>
	/// Resets the name map and makes all five seats free. Entries must be string.Empty rather than
	/// null, because every seat check compares against string.Empty.
	/// </summary>
	public void initialize(){
		guidToName = new Dictionary<string, string>();
		gameConfig = new NetworkPlayer[5];
		gameConfigGuid = new string[]{string.Empty,string.Empty,string.Empty, string.Empty, string.Empty};

		for (int i = 0; i < playerLabels.Length; i++){
			playerLabels[i].text = "-Available-";
		}
	}

	public void UpdateServerStatusLabel(string message){
		if (serverStatusLabel != null) {
			serverStatusLabel.text = message;
		}
	}

	public void LeaveRoom(){
		if (isHost) {
			UpdateServerStatusLabel("Deleting room " + roomName + " ...");
			// Unregisters from the master server before disconnecting, then resets the seats so
			// the next room starts with every seat free.
			MasterServer.UnregisterHost();	
			Network.Disconnect();
			initialize();
			UpdateServerStatusLabel("Room " + roomName + " deleted");
		} else {
			Network.Disconnect();
		}

	
	}

	public void CreateRoom(){
		UpdateServerStatusLabel("Creating room "+roomName + " ...");
		// NAT punchthrough is requested only when this machine has no public address.
		bool useNat = !Network.HavePublicAddress();
		Network.InitializeServer(5, 25000, useNat);
		// The registration result arrives later through OnMasterServerEvent.
		MasterServer.RegisterHost(gameName, roomName);
		isHost = true;
	}

	void OnServerInitialized(){
		UpdateServerStatusLabel("Registering "+roomName);
		connectedClientGuid = new string[0];
		guidToName = new Dictionary<string, string>();
		// The host records its own name here because it never sends RegisterName to itself.
		guidToName[Network.player.guid] = GameManager.instance.onlineName;
	}

	void OnPlayerConnected(NetworkPlayer player){
		Debug.Log("Player connected: " + player.guid);
		int connected = Network.connections.Length;
		connectedClientGuid = new string[connected];
		for ( int i = 0; i < connected; i++){
			connectedClientGuid[i] = Network.connections[i].guid;
		}
		// Sends the newcomer the current label of each of the five seats, then the host's game
		// settings. The newcomer's own name is not in guidToName yet; it arrives later through
		// RegisterName.
		for (int i = 0; i < 5; i++) {
			if (gameConfigGuid[i] != string.Empty) {
				networkView.RPC("SetSlotName", player, guidToName[gameConfigGuid[i]], i);
			} else {
				networkView.RPC("SetSlotName", player, "-Available-", i );
			}
		}
		networkView.RPC("InitializeGameRemote", player, GameManager.instance.isGovInPlay, GameManager.instance.playerNumber, GameManager.instance.onlinePlayerIndex);
	}

	void OnPlayerDisconnected(NetworkPlayer player){
		Debug.Log("Player disconnected: " + player.guid);
		int connected = Network.connections.Length;
		connectedClientGuid = new string[connected];
		for ( int i = 0; i < connected; i++){
			connectedClientGuid[i] = Network.connections[i].guid;
		}
		// Slot -1 frees any seat this player held and marks it available on every peer. This
		// happens before the player's name is removed from the map.
		SetOnlineSlot(-1, player);
		UnregisterName(player);
	}

	public void StartGame(){
		if (Network.isServer){
			// AllBuffered also runs LoadLevel on the host itself, and buffers the call so peers
			// that connect later still receive it.
			networkView.RPC("LoadLevel", RPCMode.AllBuffered);
		}
	}

	public void SearchForRoom(){
		UpdateServerStatusLabel("Searching room...");
		MasterServer.RequestHostList(gameName);
	}

	void OnMasterServerEvent(MasterServerEvent msEvent){
		if (msEvent == MasterServerEvent.HostListReceived){
			// Only the first host in the list is joined automatically. An empty list leaves this
			// peer unconnected.
			hostList = MasterServer.PollHostList();
			hostNames = new string[hostList.Length];
			for (int i = 0; i < hostNames.Length; i++) {
				hostNames[i] = hostList[i].gameName;
			}
			if (hostList.Length > 0){
				JoinRoom(hostList[0]);
			}
		} else if (msEvent == MasterServerEvent.RegistrationSucceeded) {
			UpdateServerStatusLabel("Room "+roomName + " registered. Waiting for player");
		} else if (msEvent == MasterServerEvent.RegistrationFailedGameName ) { 
			UpdateServerStatusLabel("Room "+roomName + " creation failed: name already used");
		} else if (msEvent == MasterServerEvent.RegistrationFailedGameType ) {
			UpdateServerStatusLabel("Room "+roomName + " creation failed: invalid game name");
		} else if (msEvent == MasterServerEvent.RegistrationFailedNoServer ) {
			UpdateServerStatusLabel("Room "+roomName + " creation failed: server not found");
		} else {
			Debug.Log("OnMasterServerEvent: " + msEvent.ToString());
		}
	}

	public void JoinRoom(HostData hostData){
		UpdateServerStatusLabel("Connecting to " + hostData.gameName+ "...");
		connectedHost = hostData;
		Network.Connect(hostData);
		isHost = false;
	}

	void OnConnectedToServer(){
		UpdateServerStatusLabel("Connected to "+connectedHost.gameName + "...");
		Debug.Log ("Server Joined");
		// Sends this client's display name to the host, which stores it under the sender's guid.
		networkView.RPC("RegisterName", RPCMode.Server, GameManager.instance.onlineName);
	}

	public void TakeOnlineSlotSpectator() {
		TakeOnlineSlot(GameManager.instance.onlineName, -1);
	}
	
	public void TakeOnlineSlotP1() {
		TakeOnlineSlot(GameManager.instance.onlineName, 0);
	}
	
	public void TakeOnlineSlotP2() {
		TakeOnlineSlot(GameManager.instance.onlineName, 1);
	}
	
	public void TakeOnlineSlotP3() {
		TakeOnlineSlot(GameManager.instance.onlineName, 2);
	}
	
	public void TakeOnlineSlotP4() {
		TakeOnlineSlot(GameManager.instance.onlineName, 3);
	}
	
	public void TakeOnlineSlotGov() {
		TakeOnlineSlot(GameManager.instance.onlineName, 4);
	}

	public void TakeOnlineSlot(string name, int slot){
		if (Network.isServer) {
			// On the host, out-of-range seats are clamped: 7 becomes 4 and -3 becomes -1. The
			// local index is set even if SetOnlineSlot then refuses the seat.
			slot = Mathf.Clamp(slot, -1, 4);
			GameManager.instance.onlinePlayerIndex = slot;
			SetOnlineSlot(slot, Network.player);
		} else {
			// A client shows its own name with a (P) suffix at once. The host's reply either
			// replaces it with the registered name or, if the seat is taken, restores the holder's
			// name.
			if (slot >= 0) {
				SetSlotName(name+"(P)", slot);
			}
			networkView.RPC("RequestOnlineSlot", RPCMode.Server, slot);
		}
	}

	/// <summary>
	/// Host-only seat assignment. It returns true when a seat was taken or freed, and false on a
	/// client, on an out-of-range slot or on an occupied seat. Example: A holds seat 1 and asks for
	/// empty seat 3. Seat 1 becomes -Available- everywhere, then seat 3 shows A's name and stores
	/// A's guid.
	/// </summary>
	public bool SetOnlineSlot(int slot, NetworkPlayer player) {
		if (Network.isServer) {
			if (slot < -1 || slot >= gameConfigGuid.Length) {
				return false;
			}
			if (slot == -1) {
				for (int i = 0; i < 5; i ++) {
					if (gameConfigGuid[i] == player.guid){
						SetSlotName("-Available-", i);
						networkView.RPC("SetSlotName", RPCMode.Others, "-Available-", i);
						gameConfigGuid[i] = string.Empty;
					}
				}
				return true;
			} else if (gameConfigGuid[slot] == string.Empty){
				for (int i = 0; i < 5; i ++) {
					if (gameConfigGuid[i] == player.guid){
						SetSlotName("-Available-", i);
						networkView.RPC("SetSlotName", RPCMode.Others, "-Available-", i);
						gameConfigGuid[i] = string.Empty;
					}
				}
				// The player's guid must already be in guidToName here, or the dictionary lookup
				// throws.
				SetSlotName(guidToName[player.guid], slot);
				networkView.RPC("SetSlotName", RPCMode.Others, guidToName[player.guid], slot);
				gameConfigGuid[slot] = player.guid;
				return true;
			} else {
				// The seat is taken, so both the host's label and the requester's label are reset
				// to the holder's name. This undoes a client's (P) preview.
				SetSlotName(guidToName[gameConfigGuid[slot]], slot);
				networkView.RPC("SetSlotName", player, guidToName[gameConfigGuid[slot]], slot);
				return false;
			}
		} else {
			return false;
		}

	}

	[RPC]//call everyone
	public void SetSlotName(string name, int slot){
		// Callers pass only seats 0 to 4 here, never -1.
		playerLabels[slot].text = name;
	}

	[RPC]//call only to server
	public void RequestOnlineSlot(int slot, NetworkMessageInfo info){
		Debug.Log("got rpc call from " + info.sender.ToString() + "(" + info.sender.guid + ")");
		if (Network.isClient){
			Debug.Log("server guid " + connectedHost.ToString() + " (" + connectedHost.guid + ")");
		}
		if (Network.isServer) {
			// Only the host acts. The sender comes from the message info, so a request can only
			// move the peer that sent it.
			SetOnlineSlot(slot, info.sender);
		}
	}

	//call client by server
	[RPC]
	public void InitializeGameRemote(bool isGovInPlay, int playerNumber, int playerIndex,  NetworkMessageInfo info){
		// Settings are applied only when they come from the host this client joined.
		if (info.sender.guid == connectedHost.guid) {
			GameManager.instance.isGovInPlay = isGovInPlay;
			GameManager.instance.playerNumber = playerNumber;
			GameManager.instance.onlinePlayerIndex = playerIndex;
		}
	}

	//call server by client
	[RPC]
	public void RegisterName(string name, NetworkMessageInfo info){
		Debug.Log("register " + info.sender.guid + " with " + name );
		// Overwrites any earlier name stored for the same guid.
		guidToName[info.sender.guid] = name; 
	}

	public void UnregisterName(NetworkPlayer player)
	{
		guidToName.Remove(player.guid);
	}

	[RPC]
	public void LoadLevel(NetworkMessageInfo info){
		StartCoroutine(LoadLevelInternal(info));
	}

	public IEnumerator LoadLevelInternal(NetworkMessageInfo info) {
		// && binds before ||, so the load runs when this is the host calling itself, or when the
		// sender's guid equals connectedHost's.
		if (Network.isServer && info.sender == Network.player || info.sender.guid == connectedHost.guid){
			// Sending on group 0 and message processing stay off during the load, so incoming
			// network messages wait until the new scene's objects exist.
			Network.SetSendingEnabled(0, false);
			Network.isMessageQueueRunning = false;
			Application.LoadLevel(gameScene); 
			// Two frame waits let the level load finish before networking resumes.
			yield return 0;
			yield return 0;
			Network.isMessageQueueRunning = true;
			Network.SetSendingEnabled(0, true);
			// Every GameObject in the new scene gets OnNetworkLoadedLevel. Objects without that
			// method are skipped silently.
			GameObject[] gameObjects = (GameObject[])GameObject.FindObjectsOfType(typeof(GameObject));
			for (int i = 0; i < gameObjects.Length; i++){
				gameObjects[i].SendMessage("OnNetworkLoadedLevel", SendMessageOptions.DontRequireReceiver);
			}
		} 
	}
}
