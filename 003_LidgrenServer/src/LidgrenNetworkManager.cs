/*
 * Runs the game client's side of a networked match over a Lidgren NetClient, from the version
 * check through login, room lobby and in-game traffic. Initialize fetches a status document and,
 * if the build version is accepted, sets a flag; the next Update builds the client and connects.
 * Update then reads at most one incoming message per frame, checks it with MessageValid and hands
 * it to ExecuteRespondMessage. That method updates currentUser, currentRoom, the menu screens and
 * the game singletons, and it queues in-game data messages by sender for other code to drain. The
 * public Send and request methods each wrap a payload in a request, usually tagged with
 * currentUser.Id, and send it reliable and ordered, so they need a created client and, in most
 * cases, a logged-in user.
 */
using UnityEngine;
using System.Collections;
using Guid = System.Guid;
using String = System.String;
using Boolean = System.Boolean;
using Lidgren.Network;
using LidgrenServer;
using System.Collections.Generic;
using System.Security.Cryptography;

public class LidgrenNetworkManager : MonoBehaviour
{
	/// <summary>
	/// Host used by ConnectServer. The key sequence in Update can swap it for a debug host, and Q
	/// swaps it back to host_real, so a change only takes effect if it happens before connecting.
	/// </summary>
	public string host = "203.0.113.10";
	/// <summary>
	/// Host that Q in Update restores, and the value compared against to tell whether the debug
	/// host is active.
	/// </summary>
	public string host_real = "203.0.113.10";
	public int port = 46473;
	/// <summary>
	/// Queried by Initialize for a JSON table with "status", "min", "current" and, during
	/// maintenance, "maintenanceHour".
	/// </summary>
	public string statusUrl = "http://status.example/play/api_status.php";
	/// <summary>
	/// Major version of this build, compared with the server's "min" major in Initialize.
	/// serverMinorVersion is never assigned here, so it stays 0.
	/// </summary>
	private int serverVersion = 1;
	private int serverMinorVersion;

	public NetClient netClient;
	public Room currentRoom;
	/// <summary>
	/// Room offered for reconnection. A ReconnectInformation respond sets it, and CreateRoom,
	/// JoinRoom and ReconnectRoom clear it.
	/// </summary>
	public Room lastRoom;
	/// <summary>
	/// Latest SearchRoomRespond result, also passed to the room list screen.
	/// </summary>
	public List<Room> roomsOpen;
	public User currentUser;
	public MainMenuManager mainMenuManager;

	/// <summary>
	/// Remembered so that SearchRoom() and a failed join can repeat the user's last search.
	/// </summary>
	public string lastRoomSearchQuery = string.Empty;

	/// <summary>
	/// Set false when a BeginGamePhase1 respond arrives and true when BeginGamePhase2 arrives. It
	/// marks that the second loading phase was reported.
	/// </summary>
	public bool AllLoaded = false;
	public bool MapReady = false;
	/// <summary>
	/// Flattened tile list from a MapInit broadcast. Each entry is a tile type and a height, in the
	/// row-major order SendMapInfo uses.
	/// </summary>
	public List<Tuple<int,float>> MapInfo = null;
	public List<int> UniquePatch = null;

	public bool IsConnected;

	private static LidgrenNetworkManager _instance;
	/// <summary>
	/// Lazy singleton accessor. If Awake has not yet stored an instance, it searches the scene and
	/// keeps the found object across scene loads. It returns null when there is none.
	/// </summary>
	public static LidgrenNetworkManager instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType(typeof(LidgrenNetworkManager)) as LidgrenNetworkManager;
				
				if (_instance != null)
				{
					DontDestroyOnLoad(_instance.gameObject);
				}
			}
			return _instance;
		}
	}

	/// <summary>
	/// The first instance becomes the singleton and survives scene loads. A later copy destroys its
	/// own GameObject. The queues are created here, so CleanMessages and the BroadcastRoom branch
	/// depend on Awake having run.
	/// </summary>
	private void Awake()
	{
		if (_instance == null)
		{
			_instance = this;
			DontDestroyOnLoad(this);
		}
		else
		{
			if (this != _instance) 
			{
				Destroy(this.gameObject);
			}
		}

		LogicQueue = new Queue<GameMessageRespond> ();
		// Five per-sender queues, indexed by SenderPlayer 0 to 4. Index 4 is the colour slot that
		// IsPlayerGov treats as government. Senders outside this range are rejected in
		// ExecuteRespondMessage.
		LogicQueues = new Queue<GameDataMessage>[5];
		for (int i = 0; i < 5; i++)
			LogicQueues [i] = new Queue<GameDataMessage> ();
	}
	public Queue<GameMessageRespond> LogicQueue;
	public Queue<GameDataMessage>[] LogicQueues;

	/// <summary>
	/// True once Update has created netClient. Update polls for messages only while this is set,
	/// and Logout clears it.
	/// </summary>
	private bool IsInit = false;
	/// <summary>
	/// Set by Initialize after a successful version check. It is consumed by the next Update, so
	/// the client is built and connected on the main loop rather than inside the coroutine.
	/// </summary>
	private bool shouldInit = false;

	Rect debugPosition = new Rect(10, 50, 300, 300);
	/// <summary>
	/// Shows a marker label only while host equals the debug host chosen by the key sequence in
	/// Update.
	/// </summary>
	private void OnGUI()
	{
		if( host.Equals ("debug-server.example") )
			GUI.Label (debugPosition, "DEBUG SERVER");
	}

	/// <summary>
	/// Drops all pending in-game messages, both the combined queue and every per-sender queue.
	/// </summary>
	public void CleanMessages()
	{
		LogicQueue.Clear ();
		for (int i = 0; i < LogicQueues.Length; i++)
			LogicQueues [i].Clear ();
	}

	/// <summary>
	/// A user is host when the room creator's Id matches the current user's Id. With no room the
	/// result is false.
	/// </summary>
	public bool IsHost()
	{
		if (currentRoom == null)
			return false;

		return currentRoom.Creator.Id.Equals(currentUser.Id);
	}

	/// <summary>
	/// Returns the position in currentRoom.Members, not the colour index, of the member whose Id
	/// matches currentUser. It skips null slots and returns -1 if the user is absent.
	/// </summary>
	public int GetOnlinePlayerIndex()
	{
		for (int i = 0; i < currentRoom.Members.Count; i++)
			if (currentRoom.Members[i] != null && currentRoom.Members[i].Id == currentUser.Id)
				return i;

		return -1;
	}

	/// <summary>
	/// Looks up the current user's member entry and tests whether its colour slot is 4, the
	/// government slot.
	/// </summary>
	public bool IsPlayerGov()
	{
		return currentRoom.Members [GetOnlinePlayerIndex ()].colorIndex == 4;
	}

	public Room GetRoomInfo()
	{
		return currentRoom;
	}
	/// <summary>
	/// Linear search of the room members by Id. It returns the first match, or null.
	/// </summary>
	public User GetUserByGuid(Guid id)
	{
		for (int i = 0; i < currentRoom.Members.Count; i++)
		{
			if (currentRoom.Members[i].Id == id)
			{
				return currentRoom.Members[i];
			}
		}

		return null;
	}
	/// <summary>
	/// Returns the first member holding the given colour slot. It returns null when there is no
	/// room or no member holds that slot.
	/// </summary>
	public User GetUserByColorIdx(int colorIndex)
	{
		if (currentRoom == null)
			return null;
		
		for (int i = 0; i < currentRoom.Members.Count; i++)
		{
			if (currentRoom.Members[i].colorIndex == colorIndex)
			{
				return currentRoom.Members[i];
			}
		}
		
		return null;
	}

	// Update is called once per frame
	void Update()
	{
		// One-shot client setup. The flag is cleared first, so the client and connection attempt
		// are created exactly once per Initialize success.
		if (shouldInit)
		{
			shouldInit = false;
			NetPeerConfiguration cfg = new NetPeerConfiguration("chat");
			cfg.AutoFlushSendQueue = true;

			netClient = new NetClient(cfg);
			netClient.Start();

			IsInit = true;
			ConnectServer();
		}

		// Polling needs netClient, which only exists after the setup above. Only one message is
		// read per frame, so a burst of messages drains over several frames.
		if (IsInit)
		{
			NetIncomingMessage inc;

			if ((inc = netClient.ReadMessage()) != null)
			{
				switch (inc.MessageType)
				{
				case NetIncomingMessageType.VerboseDebugMessage:
				case NetIncomingMessageType.DebugMessage:
				case NetIncomingMessageType.WarningMessage:
				case NetIncomingMessageType.ErrorMessage:
					string text = inc.ReadString();
					Debug.Log(text);
					break;
				case NetIncomingMessageType.StatusChanged:
					NetConnectionStatus status = (NetConnectionStatus)inc.ReadByte();
					string reason = inc.ReadString();
					Debug.Log(status.ToString() + ": " + reason);
					// The status byte is compared by its enum name. Disconnect returns the menu to
					// the utility screen when a menu manager exists. Connect opens the login
					// screen.
					if (status.ToString().Equals ("Disconnected")) {
						if( mainMenuManager != null )
						{
							mainMenuManager.DisableAllUI();
							mainMenuManager.utilMenu.Enable();
						}
						IsConnected = false;
					}
					else if (status.ToString().Equals ("Connected")) { 
						IsConnected = true; 
						mainMenuManager.utilLogin.Enable();
					}
					break;
				case NetIncomingMessageType.Data:
					// The whole payload is read as bytes and deserialized into a respond. Only
					// respondents that pass MessageValid are acted on.
					byte[] data = inc.ReadBytes(inc.LengthBytes);
					GameMessageRespond respond = GameMessageRespondUtil.Deserialize(data);

					Debug.Log("Get "+ respond.RespondType);
					if (MessageValid(respond))
					{
						ExecuteRespondMessage(respond);
					}
					break;
				default:
					// handle other enumvalues
					Debug.Log("Unhandled type: " + inc.MessageType + " " + inc.LengthBytes + " bytes");
					break;
				}
				// Returns the message to Lidgren's pool after every type, including the unhandled
				// default branch.
				netClient.Recycle(inc);
			}
		}

		// The server switch is only checked while disconnected, because host is read only when
		// connecting.
		if (!IsConnected)
		{
			// Each matching key press advances one step. A wrong key leaves the state unchanged
			// instead of resetting it. After the eleventh key the state sits at 11, so the switch
			// runs once until Q resets it.
			switch (cheatState)
			{
			case 0: if( Input.GetKeyDown(KeyCode.D) ) cheatState++; break;
			case 1: if( Input.GetKeyDown(KeyCode.E) ) cheatState++; break;
			case 2: if( Input.GetKeyDown(KeyCode.B) ) cheatState++; break;
			case 3: if( Input.GetKeyDown(KeyCode.U) ) cheatState++; break;
			case 4: if( Input.GetKeyDown(KeyCode.G) ) cheatState++; break;
			case 5: if( Input.GetKeyDown(KeyCode.S) ) cheatState++; break;
			case 6: if( Input.GetKeyDown(KeyCode.E) ) cheatState++; break;
			case 7: if( Input.GetKeyDown(KeyCode.R) ) cheatState++; break;
			case 8: if( Input.GetKeyDown(KeyCode.V) ) cheatState++; break;
			case 9: if( Input.GetKeyDown(KeyCode.E) ) cheatState++; break;
			case 10: if( Input.GetKeyDown(KeyCode.R) ) 
				{
					cheatState++;
					host = "debug-server.example";
					Debug.Log("Change server to test server");
				}
				break;
			}

			// Q restores host_real and restarts the sequence, but only if the debug host or
			// another host is currently set.
			if (Input.GetKeyDown(KeyCode.Q) && host != host_real)
			{
				Debug.Log("Change server to production server");
				host = host_real;
				cheatState = 0;
			}
		}
	}
	/// <summary>
	/// Progress through the key sequence in Update, from 0 up to 11.
	/// </summary>
	public int cheatState = 0;

	#region Receiver
	/// <summary>
	/// A respond with no payload passes without checks. Otherwise the payload's MD5 must match
	/// CheckSum and its length must be within a fixed range.
	/// </summary>
	bool MessageValid(GameMessageRespond gM)
	{
		if (gM.MsgObject == null)
			return true; //just checksum empty message
		byte[] hash;
		string checksum;
		using (MD5 md5Hash = MD5.Create())
		{
			hash = md5Hash.ComputeHash(gM.MsgObject);
		}
		// BitConverter writes the digest as uppercase hex pairs joined by dashes, for example
		// "9E-10-…". CheckSum must use exactly that form to match.
		checksum = System.BitConverter.ToString(hash);
		if (checksum.Equals(gM.CheckSum))
		{
			// The range is inclusive. A 2-byte or 1000-byte payload passes, while 1 or 1001 bytes
			// fails with the same log as a checksum mismatch.
			const int minMessageSize = 2;//2 bytes for gamemessagerespondtype
			const int maxMessageSize = 1000;
			if (gM.MsgObject.Length >= minMessageSize
			    && gM.MsgObject.Length <= maxMessageSize)
			{
				return true;
			}
			else
			{
				Debug.Log("Message not valid");
				return false;
			}
		}
		else
		{
			Debug.Log("Message not valid");
			return false;
		}
	}
	/// <summary>
	/// Dispatches on RespondType. Each branch replaces the locally held user or room with the
	/// server's copy and then drives the menu or game managers. Respond types without a case are
	/// ignored.
	/// </summary>
	void ExecuteRespondMessage(GameMessageRespond gm)
	{
		switch (gm.RespondType)
		{
		case GameMessageRespondType.CreateUserRespond:
			// The user is stored before IsSuccess is checked and is reset to null on failure, so a
			// failed register leaves no user.
			currentUser = gm.GetMessage<User>();
			if (gm.IsSuccess)
			{
				Debug.Log("You are now now : " + currentUser);
				mainMenuManager.utilRoom.Enable();
			}
			else
			{
				Debug.Log("Failed");
				mainMenuManager.utilRegister.Enable();
				currentUser = null;
				mainMenuManager.moduleConfirmation.ShowMessage(Localization.Get("window.popup.register.fail.title"), Localization.Get("window.popup.register.fail.message"));
				mainMenuManager.moduleConfirmation.SetCountdown(5.0f);
			}
			break;
		case GameMessageRespondType.AuthenticateUserRespond:
			currentUser = gm.GetMessage<User>();
			if (gm.IsSuccess)
			{
				Debug.Log("You are now : " + currentUser);
				mainMenuManager.utilLogin.Disable();
				mainMenuManager.utilRoom.Enable();
			}
			else
			{
				Debug.Log("Failed");
				currentUser = null;
				mainMenuManager.utilLogin.Enable();
				mainMenuManager.moduleConfirmation.ShowMessage(Localization.Get("window.popup.login.fail.title"), Localization.Get("window.popup.login.fail.message"));
				mainMenuManager.moduleConfirmation.SetCountdown(5.0f);
			}
			break;
		case GameMessageRespondType.GuestEnterRespond:
			currentUser = gm.GetMessage<User>();
			Debug.Log("You are now : " + currentUser.ToString());
			mainMenuManager.utilRoom.Enable();
			break;
		case GameMessageRespondType.SearchRoomRespond:
			// Keeps the list and passes it to the room list screen. The count log assumes the
			// payload is a list.
			roomsOpen = gm.GetMessage<List<Room>>();
			Debug.Log("Rooms\t found : " + roomsOpen.Count);
			mainMenuManager.RefreshRoomList(roomsOpen);
			break;
		case GameMessageRespondType.RefreshRoomRespond:
			Debug.Log("Refreshed");
			currentRoom = gm.GetMessage<Room>();
			mainMenuManager.LoadSelAvaOnline(currentRoom);
			break;
		case GameMessageRespondType.KickPlayerRespond:
			Debug.Log("Player Kicked");
			currentRoom = null;
			mainMenuManager.utilRoom.Enable();
			mainMenuManager.utilMapSelOnline.Disable();
			mainMenuManager.selAvaOnline.gameObject.SetActive(false);
			break;
		case GameMessageRespondType.PlayGovRespond:
			Debug.Log("Play As Goverment");
			break;
		case GameMessageRespondType.AvatarChangedRespond:
			Debug.Log("Avatar Changed");
			// The pair is a colour slot and a new avatar id. The menu is updated first, then the
			// first local member with that colour gets the avatar id.
			Tuple<int,int> avChange = gm.GetMessage<Tuple<int,int>>();
			
			mainMenuManager.AvatarChange( avChange.First, avChange.Second );
			
			User changedMember = null;
			for (int i = 0; i < currentRoom.Members.Count && changedMember == null; i++)
			{
				if (currentRoom.Members[i].colorIndex == avChange.First)
				{
					changedMember = currentRoom.Members[i];
				}
			}
			if (changedMember != null)
				changedMember.avatar_id = avChange.Second;
			
			break;
		case GameMessageRespondType.JoinRoomRespond:
			// The pair is a room and a result code. The join counts as successful only if the room
			// is non-null, open and has a creator. Otherwise the code selects the popup.
			Tuple<Room,int> potentialRoom = gm.GetMessage<Tuple<Room,int>>();
			currentRoom = potentialRoom.First;
			if (currentRoom != null && currentRoom.IsOpen && currentRoom.Creator != null)
			{
				Debug.Log("You are now in room : " + currentRoom.ToString());
				mainMenuManager.utilRoom.Disable();
				mainMenuManager.utilJoinPass.Disable();
				mainMenuManager.selAvaOnline.gameObject.SetActive(true);
				mainMenuManager.LoadSelAvaOnline(currentRoom);
			}
			else
			{
				// Code 1 shows the room-full popup and returns to the room list. Codes 2 and 3
				// only show their popups, and other codes show nothing. In every failure case the
				// room is cleared and the last search is repeated.
				int type = potentialRoom.Second;
				switch (type)
				{
				case 1:mainMenuManager.moduleConfirmation.ShowMessage(Localization.Get("window.popup.room.title"), Localization.Get("window.popup.room.messagefull"));
					mainMenuManager.utilRoom.Enable();
					mainMenuManager.utilJoinPass.Disable();
					break;
				case 2:mainMenuManager.moduleConfirmation.ShowMessage(Localization.Get("window.popup.room.title"), Localization.Get("window.popup.room.wrongpassword"));
					break;
				case 3:mainMenuManager.moduleConfirmation.ShowMessage(Localization.Get("window.popup.room.title"), Localization.Get("window.popup.room.messageerror"));
					break;
				}
				currentRoom = null;
				SearchRoom();
			}
			
			break;
		case GameMessageRespondType.CreateRoomRespond:
			currentRoom = gm.GetMessage<Room>();
			// The new room's first member is taken as the creator, and the creator's colour slot
			// is copied onto currentUser.
			currentUser.colorIndex = currentRoom.Members[0].colorIndex;
			Debug.Log("You are now in room : " + currentRoom.ToString());
			mainMenuManager.utilMapSelOnline.Enable();
			break;
		case GameMessageRespondType.LeaveRoomRespond:
			currentRoom = null;
			// Leaving can arrive in the menu or in a match. Without a menu manager, the board
			// manager handles it as a server disconnect.
			if( mainMenuManager != null )
			{
				mainMenuManager.utilRoom.Enable();
				mainMenuManager.utilMapSelOnline.Disable();
				mainMenuManager.selAvaOnline.gameObject.SetActive(false);
			}
			else if (BoardManager.instance != null)
			{
				BoardManager.instance.OnServerDisconnect();
			}
			else
			{
				Debug.LogError("Cannot handle leave room respond");
			}
			Debug.Log("You are now roomless");
			break;
		case GameMessageRespondType.ReadyUpResponse:
			currentRoom = gm.GetMessage<Room>();
			Debug.Log("Ready! room:" + currentRoom.ToString());
			mainMenuManager.LoadRoomScreenHost(currentRoom);
			mainMenuManager.LoadRoomScreenParticipant(currentRoom);
			break;
		case GameMessageRespondType.StartRoomRespond:
			if (gm.IsSuccess)
			{
				currentRoom = gm.GetMessage<Room>();

				mainMenuManager.LoadSelAvaOnline(currentRoom);
				mainMenuManager.selAvaOnline.OnlineReady();

				// Copies displayed names for the four player slots that are marked as joined. Slot
				// 4 (government) is not copied.
				for (int i = 0; i < 4; i++)
				{
					if (GameManager.instance.isJoinGame[i])
					{
						GameManager.instance.playerNames[i] = mainMenuManager.selAvaOnline.guiPlayers[i].lblNameStatic.text;
					}
				}
				GameManager.instance.isOnlinePlay = true;
				GameManager.instance.isGovInPlay = true;
				// onlinePlayerIndex is the member-list position, matching GetOnlinePlayerIndex
				// rather than the colour slot.
				for (int i = 0; i < currentRoom.Members.Count; i++)
				{
					if (currentRoom.Members[i].Id == currentUser.Id)
						GameManager.instance.onlinePlayerIndex = i;
				}
			}
			
			Debug.Log("Start! room:" + currentRoom.ToString());
			break;
		case GameMessageRespondType.BroadcastRoom:
			// In-game broadcasts. Map, position, roll and connection events are handled
			// immediately. Every other type from sender 0 to 4 is queued for later processing, and
			// anything else is logged as invalid.
			GameDataMessage dc = gm.GetMessage<GameDataMessage> ();
			Debug.Log ("Get " + dc.Type);
			// The map arrives as a pair of the flattened tile list and the unique patch ids,
			// unpacked into MapInfo and UniquePatch.
			if (dc.Type == GameDataMessageType.MapInit) {
				MapReady = true;
				Tuple<List<Tuple<int,float>>, List<int>> tupleOfMapInfo_UniquePatch = dc.GetMessage<Tuple<List<Tuple<int,float>>, List<int>>> ();
				MapInfo = tupleOfMapInfo_UniquePatch.First;
				UniquePatch = tupleOfMapInfo_UniquePatch.Second;
				Debug.Log("Got unique patch data " + UniquePatch);
			} else if (dc.Type == GameDataMessageType.InitPosition) {
				List<int> initPosition = dc.GetMessage<List<int>> ();
				BoardManager.instance.SetModulePlacement(initPosition);
			} else if (dc.Type == GameDataMessageType.RollPosition) {
				int senderPlayerIdx = dc.SenderPlayer;
				BoardManager.instance.modulePlacement.RevealValue (senderPlayerIdx);
			} else if (dc.Type == GameDataMessageType.PlayerDisconnected) {
				Debug.Log (dc.SenderPlayer + " has been disconnected");
				// Marks the sender slot as disconnected. The slot index is used unchecked against
				// IsConnectedPlayers.
				GameManager.instance.IsConnectedPlayers[dc.SenderPlayer] = false;
			} else if (dc.Type == GameDataMessageType.PlayerReconnected) {
				Debug.Log (dc.SenderPlayer + " has been reconnected");
				GameManager.instance.IsConnectedPlayers[dc.SenderPlayer] = true;
			} else if (dc.SenderPlayer >= 0 && dc.SenderPlayer < LogicQueues.Length) {
				LogicQueue.Enqueue (gm);
				LogicQueues[dc.SenderPlayer].Enqueue (dc);
				Debug.Log ("enqueue message for "+dc.SenderPlayer+": "+LogicQueues[dc.SenderPlayer].Count);
			} else {
				Debug.Log ("Message not valid");
			}
			break;
		case GameMessageRespondType.UpdateRoomInfo:
			// The user entry inside the new room replaces currentUser, so fields such as
			// colorIndex follow the server's view.
			currentRoom = gm.GetMessage<Room> ();
			int memberCount = currentRoom.Members.Count;
			for (int i = 0; i < memberCount; i++)
			{
				if (currentRoom.Members[i].Id == currentUser.Id)
				{
					currentUser = currentRoom.Members[i];
				}
			}
			Debug.Log ("Updated! room:" + currentRoom.ToString ());
			if( mainMenuManager != null )
				mainMenuManager.LoadSelAvaOnline (currentRoom);
			break;
		case GameMessageRespondType.ReconnectInformation:
			// Only stored and logged. ReconnectRoom is what asks the server to rejoin.
			lastRoom = gm.GetMessage<Room>();
			Debug.Log ("Want to reconnect? room:" + lastRoom.ToString ());
			break;
		case GameMessageRespondType.ReconnectRoomRespond:
			currentRoom = gm.GetMessage<Room> ();
			Debug.Log ("Reconnected! room:" + currentRoom.ToString());
			break;
		case GameMessageRespondType.BeginGamePhase1:
			// The client echoes BeginGamePhase1 with its own user before starting the online
			// scene. The two flags are reset so the load waits for fresh map data and a new
			// BeginGamePhase2.
			GameMessageRequest req = GameMessageRequestUtil.Create<User> (GameMessageRequestType.BeginGamePhase1, currentUser.Id, currentUser);
			NetOutgoingMessage sendMsg = NetHelper.Create (netClient, req);
			netClient.SendMessage (sendMsg, NetDeliveryMethod.ReliableOrdered);

			AllLoaded = false;
			MapReady = false;
			mainMenuManager.StartOnline ();
			break;
		case GameMessageRespondType.BeginGamePhase2:
			// Answer to SendLoadingDone, which sends the BeginGamePhase2 request.
			AllLoaded = true;
			break;
		}
	}
	#endregion

	/// <summary>
	/// Coroutine that waits for the status request. It then shows a maintenance message, rejects an
	/// outdated build, or sets shouldInit. A request error, an undecodable reply or missing keys
	/// all show the connection error popup.
	/// </summary>
	public IEnumerator Initialize () {
		WWW w = new WWW(statusUrl);
		yield return w;
		
		Hashtable data = (Hashtable)GA_MiniJSON.JsonDecode(w.text);
		
		if (w.error == null && data != null && data.ContainsKey("status") && data.ContainsKey("min") && data.Contains("current"))
		{
			string status = data["status"].ToString();
			
			// Status "1" means maintenance. The [HOUR] placeholder in the localized text is
			// replaced with the reply's "maintenanceHour" string.
			if (status == "1") {
				string errorMessage = Localization.Get("window.mainmenu.confirmation.error.maintenance");
				errorMessage = errorMessage.Replace("[HOUR]", (string)data["maintenanceHour"]);
				mainMenuManager.moduleConfirmation.ShowMessage(Localization.Get("window.mainmenu.confirmation.error.title.connection"), errorMessage);
				mainMenuManager.utilMenu.Enable();
			} else {
				// Versions are "major.minor" strings split on the dot. A value without a dot or a
				// non-numeric part throws here.
				int minMajor = int.Parse(((string)data["min"]).Split(new char[] {'.'})[0]);
				int minMinor = int.Parse(((string)data["min"]).Split(new char[] {'.'})[1]);
				
				int curMajor = int.Parse(((string)data["current"]).Split(new char[] {'.'})[0]);
				int curMinor = int.Parse(((string)data["current"]).Split(new char[] {'.'})[1]);
				
				// The build is accepted when its major is above the minimum, or equal with a minor
				// at least as high. With serverVersion 1 and minor 0, a "min" of "1.0" passes and
				// "1.2" fails.
				if (serverVersion > minMajor || (serverVersion == minMajor && serverMinorVersion >= minMinor)) {
					shouldInit = true;
				} else {
					mainMenuManager.moduleConfirmation.ShowMessage(Localization.Get("window.mainmenu.confirmation.error.title.outdatedversion"), Localization.Get("window.mainmenu.confirmation.error.versionandroid"));
					mainMenuManager.utilMenu.Enable();
				}
			}
		}
		else
		{
			mainMenuManager.moduleConfirmation.ShowMessage(Localization.Get("window.mainmenu.confirmation.error.title.connection"), Localization.Get(string.Empty));
			mainMenuManager.utilMenu.Enable();
		}
	}
	
	/// <summary>
	/// The hail text is sent with the connect attempt. The resulting status change arrives later
	/// through Update.
	/// </summary>
	public void ConnectServer()
	{
		NetOutgoingMessage approval = netClient.CreateMessage("This is the hail message");
		netClient.Connect(host, port, approval);
	}

	#region Player Functions (Request)
	/// <summary>
	/// Sends a user carrying only the email, plus the password. No sender Id is attached because no
	/// user exists yet. The reply is AuthenticateUserRespond.
	/// </summary>
	public void Login()
	{
		string email = mainMenuManager.loginPanel.emailInput.value;
		string password = mainMenuManager.loginPanel.passwordInput.value;

		User user = new User {
			Email = email
		};

		GameMessageRequest req = GameMessageRequestUtil.Create<Tuple<User, string>> (
			                         GameMessageRequestType.AuthenticateUserRequest,
			                         new Tuple<User, string> (user, password));
		NetOutgoingMessage sendMsg = NetHelper.Create (netClient, req);
		netClient.SendMessage (sendMsg, NetDeliveryMethod.ReliableOrdered);
	}
	/// <summary>
	/// Tells the server first and then clears local state. Clearing IsInit stops Update from
	/// reading messages.
	/// </summary>
	public void Logout()
	{
		GameMessageRequest req = GameMessageRequestUtil.Create<User> (GameMessageRequestType.LogOutRequest, currentUser.Id, currentUser);
		NetOutgoingMessage sendMsg = NetHelper.Create (netClient, req);
		netClient.SendMessage (sendMsg, NetDeliveryMethod.ReliableOrdered);
		currentUser = null;
		currentRoom = null;
		IsInit = false;
		IsConnected = false; // PlayOnline reads it: the next Online connects afresh
	}
	/// <summary>
	/// Sends a user with name and email, plus the password, without a sender Id. The reply is
	/// CreateUserRespond.
	/// </summary>
	public void Register(string username, string password, string email)
	{
		User user = new User
		{
			Name = username,
			Email = email
		};
		GameMessageRequest req = GameMessageRequestUtil.Create<Tuple<User, string>> (GameMessageRequestType.CreateUserRequest,
		                                                                              new Tuple<User, string>(user, password));
		NetOutgoingMessage sendMsg = NetHelper.Create (netClient, req);
		netClient.SendMessage (sendMsg, NetDeliveryMethod.ReliableOrdered);
	}
	public void SearchRoom()
	{
		SearchRoom (lastRoomSearchQuery);
	}
	/// <summary>
	/// Stores the query before sending, so a later SearchRoom() or a failed join repeats this
	/// search.
	/// </summary>
	public void SearchRoom(string query)
	{
		lastRoomSearchQuery = query;
		Debug.Log ("Searching for room :"+query);
		GameMessageRequest req = GameMessageRequestUtil.Create<string> (GameMessageRequestType.SearchRoomRequest, currentUser.Id, query);
		NetOutgoingMessage sendMsg = NetHelper.Create (netClient, req);
		netClient.SendMessage (sendMsg, NetDeliveryMethod.ReliableOrdered);
	}
	public void RefreshRoom()
	{
		GameMessageRequest req = GameMessageRequestUtil.Create<Room> (GameMessageRequestType.RefreshRoomRequest, currentUser.Id, currentRoom);
		NetOutgoingMessage sendMsg = NetHelper.Create (netClient, req);
		netClient.SendMessage (sendMsg, NetDeliveryMethod.ReliableOrdered);
	}
	public void AvatarChange(int colorIndex, int avatarId)
	{
		GameMessageRequest req = GameMessageRequestUtil.Create<Tuple<User, Tuple<int, int>>>(GameMessageRequestType.AvatarChangeRequest, currentUser.Id,
			new Tuple<User, Tuple<int, int>>(currentUser,
			new Tuple<int, int>(colorIndex, avatarId)));
		NetOutgoingMessage sendMsg = NetHelper.Create (netClient, req);
		netClient.SendMessage (sendMsg, NetDeliveryMethod.ReliableOrdered);
	}
	/// <summary>
	/// Government play is requested as a move to slot 4.
	/// </summary>
	public void PlayGoverment()
	{
		SendChangePositionToPlayer (4);
	}
	/// <summary>
	/// Slots 0 to 3 marked human in humanConfig are kicked by looking up the member with that
	/// colour. Any other index, including 4 or a slot not marked human, is sent as an AI removal.
	/// </summary>
	public void KickPlayer(int idx)
	{
		if (idx < 4 && currentRoom.humanConfig [idx]) 
		{
			User user = GetUserByColorIdx (idx);
			GameMessageRequest req = GameMessageRequestUtil.Create<User> (GameMessageRequestType.KickPlayerRequest, currentUser.Id, user);
			NetOutgoingMessage sendMsg = NetHelper.Create (netClient, req);
			netClient.SendMessage (sendMsg, NetDeliveryMethod.ReliableOrdered);
		} 

		else 
		{
			SendRemAI (idx);
		}
	}
	public void CreateRoom()
	{
		CreateRoom (string.Empty);
	}
	/// <summary>
	/// Builds a room named after the current user, with the user as creator. hasPassword is true
	/// for any non-empty password, and the password travels beside the room.
	/// </summary>
	public void CreateRoom(string roomPassword)
	{
		string roomName = "room " + currentUser.Name;
		Room room = new Room
		{
			Name = roomName,
			hasPassword = roomPassword.Length > 0,
			Creator = currentUser
		};

		// Five seats: four player slots plus government. map -1 leaves the map unset until map
		// selection.
		room.maxPlayer = 5;
		room.map = -1;

		// A game of 15 turns.
		room.gameTurn    = 15;
		room.gameTurnDuration     = 45; // turn duration, realtime in sec

		room.govtype = GovType.computer;
		room.govgoal = GovGoal.hard;

		// One flag per player slot 0 to 3, all starting as human. KickPlayer reads these flags.
		room.humanConfig = new List<bool>();
		room.humanConfig.Add(true);
		room.humanConfig.Add(true);
		room.humanConfig.Add(true);
		room.humanConfig.Add(true);

		// Random.Range with ints excludes the upper bound, so the seed lies between 0 and 1234566.
		room.seed = UnityEngine.Random.Range(0, 1234567);

		GameMessageRequest req = GameMessageRequestUtil.Create<Tuple<Room, string>> (GameMessageRequestType.CreateRoomRequest, currentUser.Id,
			new Tuple<Room, string>(room, roomPassword));
		NetOutgoingMessage sendMsg = NetHelper.Create (netClient, req);
		netClient.SendMessage (sendMsg, NetDeliveryMethod.ReliableOrdered);
		// Creating a room drops any pending reconnection offer.
		lastRoom = null;
	}
	/// <summary>
	/// Asks to rejoin the room from the last ReconnectInformation and drops the stored offer.
	/// </summary>
	public void ReconnectRoom()
	{
		GameMessageRequest req = GameMessageRequestUtil.Create<User> (GameMessageRequestType.ReconnectRoomRequest, currentUser.Id, currentUser);
		NetOutgoingMessage sendMsg = NetHelper.Create (netClient, req);
		netClient.SendMessage (sendMsg, NetDeliveryMethod.ReliableOrdered);
		lastRoom = null;
	}
	/// <summary>
	/// Sends a ready toggle and flips the button label by name lookup. "Ready" becomes "Cancel",
	/// and any other text becomes "Ready". The label path must exist in the scene, or Find returns
	/// null.
	/// </summary>
	public void ReadyUp()
	{
		GameMessageRequest req = GameMessageRequestUtil.Create<User>(GameMessageRequestType.ReadyUpRequest, currentUser.Id, currentUser);
		NetOutgoingMessage sendMsg = NetHelper.Create (netClient, req);
		netClient.SendMessage (sendMsg, NetDeliveryMethod.ReliableOrdered);

		// change the label
		UILabel label = GameObject.Find("UI Root wait for other player (participant)/GUI_wait_for_other_player/btn_ready/ket btn").GetComponent<UILabel>();
		if (label.text == "Ready")  label.text = "Cancel";
		else label.text = "Ready";
	}
	public void StartRoom()
	{
		GameMessageRequest req = GameMessageRequestUtil.Create<Room> (GameMessageRequestType.StartRoomRequest, currentUser.Id, currentRoom);
		NetOutgoingMessage sendMsg = NetHelper.Create (netClient, req);
		netClient.SendMessage (sendMsg, NetDeliveryMethod.ReliableOrdered);
	}
	public void StartRoom(Room rm)
	{
		GameMessageRequest req = GameMessageRequestUtil.Create<Room> (GameMessageRequestType.StartRoomRequest, currentUser.Id, currentRoom);
		NetOutgoingMessage sendMsg = NetHelper.Create (netClient, req);
		netClient.SendMessage (sendMsg, NetDeliveryMethod.ReliableOrdered);
	}
	public void LeaveRoom()
	{
		GameMessageRequest req = GameMessageRequestUtil.Create<User> (GameMessageRequestType.LeaveRoomRequest, currentUser.Id, currentUser);
		NetOutgoingMessage sendMsg = NetHelper.Create (netClient, req);
		netClient.SendMessage (sendMsg, NetDeliveryMethod.ReliableOrdered);
	}
	/// <summary>
	/// Guest entry sends only a true flag and no user Id. The server's GuestEnterRespond supplies
	/// the user.
	/// </summary>
	public void LoginGuest()
	{
		GameMessageRequest req = GameMessageRequestUtil.Create<Boolean> (GameMessageRequestType.GuestEnterRequest, true);
		NetOutgoingMessage sendMsg = NetHelper.Create (netClient, req);
		netClient.SendMessage (sendMsg, NetDeliveryMethod.ReliableOrdered);
	}
	/// <summary>
	/// Sends the chosen room with the typed password and drops any reconnection offer. The outcome
	/// arrives as JoinRoomRespond.
	/// </summary>
	public void JoinRoom(Room rm, string pass)
	{
		GameMessageRequest req = GameMessageRequestUtil.Create<Tuple<Room, string>> (GameMessageRequestType.JoinRoomRequest, currentUser.Id, 
			new Tuple<Room, string>(rm, pass));
		NetOutgoingMessage sendMsg = NetHelper.Create (netClient, req);
		netClient.SendMessage (sendMsg, NetDeliveryMethod.ReliableOrdered);
		lastRoom = null;
	}
	public void Broadcast(String msg)
	{
		GameMessageRequest req = GameMessageRequestUtil.Create<String> (GameMessageRequestType.BroadcastRoomRequest, currentUser.Id, msg);
		NetOutgoingMessage sendMsg = NetHelper.Create (netClient, req);
		netClient.SendMessage (sendMsg, NetDeliveryMethod.ReliableOrdered);
	}
	public void SendLoadingDone()
	{
		GameMessageRequest req = GameMessageRequestUtil.Create<Room> (GameMessageRequestType.BeginGamePhase2, currentUser.Id, currentRoom);
		NetOutgoingMessage sendMsg = NetHelper.Create (netClient, req);
		netClient.SendMessage (sendMsg, NetDeliveryMethod.ReliableOrdered);
	}
	#endregion

	#region Facebook Functions (Request)
	/// <summary>
	/// Reads id and token from the login SDK's current session and forwards them to the overload.
	/// </summary>
	public void LoginWithFB()
	{
		string fbid = FB.UserId;
		string tokenaccess = FB.AccessToken;
		LoginWithFB (fbid, tokenaccess);
	}
	/// <summary>
	/// Sends the id and token pair without a sender Id. A matching respond type is not handled in
	/// ExecuteRespondMessage.
	/// </summary>
	public void LoginWithFB(String fbid, String tokenaccess)
	{
		Tuple<String, String> tslist = new Tuple<String, String> (fbid, tokenaccess);
		GameMessageRequest req = GameMessageRequestUtil.Create<Tuple<String, String>> (GameMessageRequestType.AuthenticateUserFBRequest, tslist);
		NetOutgoingMessage sendMsg = NetHelper.Create (netClient, req);
		netClient.SendMessage (sendMsg, NetDeliveryMethod.ReliableOrdered);
	}
	#endregion

	#region Game Functions (Data Message)
	/// <summary>
	/// Flattens the jagged tile grid row by row into type and height pairs. With rows of 3 tiles,
	/// tile [1][2] lands at entry 1*3+2 = 5. The unique patch list is sent alongside it as a
	/// MapInit broadcast from sender 0.
	/// </summary>
	public void SendMapInfo(LandscapeGenerator.Tile[][] tiles, List<int> uPatch)
	{
		List<Tuple<int,float>> mapInfoList = new List<Tuple<int,float>> ();
		for (int i = 0; i < tiles.Length; i++) {
			for (int j = 0; j < tiles[i].Length; j++) {
				mapInfoList.Add(new Tuple<int,float>((int)tiles[i][j].type, tiles[i][j].position.y));
			}
		}
		Tuple<List<Tuple<int,float>>,List<int>> mapInfo_uniquePatch = new Tuple<List<Tuple<int,float>>, List<int>>(mapInfoList, uPatch);
		GameDataMessage dc = GameDataMessageUtil.Create<Tuple<List<Tuple<int,float>>,List<int>>>(GameDataMessageType.MapInit, (int)LidgrenServer.GameObjectType.GENERAL, mapInfo_uniquePatch, 0);
		GameMessageRequest req = GameMessageRequestUtil.Create<GameDataMessage> (GameMessageRequestType.BroadcastRoomRequest, currentUser.Id, dc);
		NetOutgoingMessage sendMsg = NetHelper.Create (instance.netClient, req);
		instance.netClient.SendMessage (sendMsg, NetDeliveryMethod.ReliableOrdered);
		Debug.Log ("Send unique patch data " + uPatch);
	}
	/// <summary>
	/// A null policy sends a null policy part with only the delete index. Otherwise the policy's
	/// fields are copied into a PolicyData. The sender is the government role.
	/// </summary>
	public void SendGovAction(int deleteIndex, GovernmentPolicy policy)
	{
		PolicyData pd = null;
		if( policy != null )
		{
			pd = new PolicyData();
			pd.assetType = (int)policy.assetType;
			pd.isBan = policy.isBan;
			pd.banProbability = policy.banProbability;
			pd.returnInvest = policy.returnInvest;
			pd.isAllAsset = policy.isAllAsset;
			pd.buyPrice = policy.buyPrice;
			pd.goesToCommunity = policy.goesToCommunity;
			pd.turnDuration = policy.turnDuration;
		}
		Tuple<int, PolicyData> govAction = new Tuple<int, PolicyData>(deleteIndex, pd);
		// Wrapped as a GovAction data message inside a room broadcast request, like every Send
		// method in this region.
		GameDataMessage dc = GameDataMessageUtil.Create<Tuple<int, PolicyData>> (GameDataMessageType.GovAction, (int)LidgrenServer.GameObjectType.GENERAL, govAction, (int)LidgrenServer.GameRole.GOV);
		GameMessageRequest req = GameMessageRequestUtil.Create<GameDataMessage> (GameMessageRequestType.BroadcastRoomRequest, currentUser.Id, dc);
		NetOutgoingMessage sendMsg = NetHelper.Create (instance.netClient, req);
		instance.netClient.SendMessage (sendMsg, NetDeliveryMethod.ReliableOrdered);
	}
	public void SendStartGovTurn() 
	{
		GameDataMessage dc = GameDataMessageUtil.Create<Boolean> (GameDataMessageType.StartGovTurn, (int)LidgrenServer.GameObjectType.GENERAL, true, (int)LidgrenServer.GameRole.GOV);
		GameMessageRequest req = GameMessageRequestUtil.Create<GameDataMessage> (GameMessageRequestType.BroadcastRoomRequest, currentUser.Id, dc);
		NetOutgoingMessage sendMsg = NetHelper.Create (instance.netClient, req);
		instance.netClient.SendMessage (sendMsg, NetDeliveryMethod.ReliableOrdered);
	}
	public void SendEndGovTurn() 
	{
		GameDataMessage dc = GameDataMessageUtil.Create<Boolean> (GameDataMessageType.EndGovTurn, (int)LidgrenServer.GameObjectType.GENERAL, true, (int)LidgrenServer.GameRole.GOV);
		GameMessageRequest req = GameMessageRequestUtil.Create<GameDataMessage> (GameMessageRequestType.BroadcastRoomRequest, currentUser.Id, dc);
		NetOutgoingMessage sendMsg = NetHelper.Create (instance.netClient, req);
		instance.netClient.SendMessage (sendMsg, NetDeliveryMethod.ReliableOrdered);
	}
	/// <summary>
	/// Sent under the board's current player index, so the receiving BroadcastRoom branch applies
	/// the list through SetModulePlacement.
	/// </summary>
	public void SendInitPosition(List<int> playerInitPosition)
	{
		Debug.Log ("SendInitPosition " + playerInitPosition);
		GameDataMessage dc = GameDataMessageUtil.Create<List<int>> (GameDataMessageType.InitPosition, (int)LidgrenServer.GameObjectType.GENERAL, playerInitPosition, BoardManager.instance.currentPlayer.playerIndex);
		GameMessageRequest req = GameMessageRequestUtil.Create<GameDataMessage> (GameMessageRequestType.BroadcastRoomRequest, currentUser.Id, dc);
		NetOutgoingMessage sendMsg = NetHelper.Create (instance.netClient, req);
		instance.netClient.SendMessage (sendMsg, NetDeliveryMethod.ReliableOrdered);
	}

	/// <summary>
	/// Request to put an AI in the given slot. The whole current room is sent with the index.
	/// </summary>
	public void SendAddAI(int index)
	{
		Debug.Log ("Try to add AI to index " + index);
		Tuple<Room, int> dc = new Tuple<Room, int>(currentRoom, index);
		GameMessageRequest req = GameMessageRequestUtil.Create<Tuple<Room, int>> (GameMessageRequestType.AddAIRequest, currentUser.Id, dc);
		NetOutgoingMessage sendMsg = NetHelper.Create (instance.netClient, req);
		instance.netClient.SendMessage (sendMsg, NetDeliveryMethod.ReliableOrdered);
	}

	public void SendRemAI(int index)
	{
		Debug.Log ("Try to remove AI from index " + index);
		Tuple<Room, int> dc = new Tuple<Room, int>(currentRoom, index);
		GameMessageRequest req = GameMessageRequestUtil.Create<Tuple<Room, int>> (GameMessageRequestType.RemAIRequest, currentUser.Id, dc);
		NetOutgoingMessage sendMsg = NetHelper.Create (instance.netClient, req);
		instance.netClient.SendMessage (sendMsg, NetDeliveryMethod.ReliableOrdered);
	}

	/// <summary>
	/// Moves the current user to a slot. Index 4 or above is logged as government, and
	/// PlayGoverment uses 4.
	/// </summary>
	public void SendChangePositionToPlayer(int idx)
	{
		Debug.Log ("To "+(idx < 4 ? ""+idx : "government" ));
		Tuple<User, Tuple<Room, int>> dc = new Tuple<User, Tuple<Room, int>>(currentUser, new Tuple<Room, int>(currentRoom, idx));
		GameMessageRequest req = GameMessageRequestUtil.Create<Tuple<User,Tuple<Room, int>>> (GameMessageRequestType.ChangePositionRequest, currentUser.Id, dc);
		NetOutgoingMessage sendMsg = NetHelper.Create (instance.netClient, req);
		instance.netClient.SendMessage (sendMsg, NetDeliveryMethod.ReliableOrdered);
	}

	/// <summary>
	/// The auctioned patch ids are copied into a list and sent with the starter's index, which is
	/// also used as the sender.
	/// </summary>
	public void SendAuctionInit(Player player, int[] patchesAuctioned)
	{
		Debug.Log ("SendAuctionInit "+player.playerIndex);
		List<int> lst = new List<int>(patchesAuctioned);
		GameDataMessage dc = GameDataMessageUtil.Create<Tuple<int,List<int>>> (GameDataMessageType.AuctionStart, (int)LidgrenServer.GameObjectType.GENERAL, new Tuple<int,List<int>>(player.playerIndex, lst), player.playerIndex);
		GameMessageRequest req = GameMessageRequestUtil.Create<GameDataMessage> (GameMessageRequestType.BroadcastRoomRequest, currentUser.Id, dc);
		NetOutgoingMessage sendMsg = NetHelper.Create (instance.netClient, req);
		instance.netClient.SendMessage (sendMsg, NetDeliveryMethod.ReliableOrdered);
		Debug.Log ("Berhasil ke send");
	}

	/// <summary>
	/// The raise request carries the player index and a time value, and is sent under that player.
	/// </summary>
	public void SendTryRaiseAuction(int playerIndex, float time)
	{
		Debug.Log ("SendTryRaiseAuction "+playerIndex);
		GameDataMessage dc = GameDataMessageUtil.Create<Tuple<int,float>> (GameDataMessageType.AuctionRaise, (int)LidgrenServer.GameObjectType.GENERAL, new Tuple<int,float>(playerIndex, time), playerIndex);
		GameMessageRequest req = GameMessageRequestUtil.Create<GameDataMessage> (GameMessageRequestType.BroadcastRoomRequest, currentUser.Id, dc);
		NetOutgoingMessage sendMsg = NetHelper.Create (instance.netClient, req);
		instance.netClient.SendMessage (sendMsg, NetDeliveryMethod.ReliableOrdered);
	}

	/// <summary>
	/// Announces the raiser, who is both the payload and the sender.
	/// </summary>
	public void SendAuctionUpdate(int raiserPlayerIdx)
	{
		GameDataMessage dc = GameDataMessageUtil.Create<int> (GameDataMessageType.AuctionUpdate, (int)LidgrenServer.GameObjectType.GENERAL, raiserPlayerIdx, raiserPlayerIdx);
		GameMessageRequest req = GameMessageRequestUtil.Create<GameDataMessage> (GameMessageRequestType.BroadcastRoomRequest, currentUser.Id, dc);
		NetOutgoingMessage sendMsg = NetHelper.Create (instance.netClient, req);
		instance.netClient.SendMessage (sendMsg, NetDeliveryMethod.ReliableOrdered);
	}

	/// <summary>
	/// Sends the skipping player as both the payload and the sender.
	/// </summary>
	public void SendAuctionSkip(int playerIndex)
	{
		GameDataMessage dc = GameDataMessageUtil.Create<int> (GameDataMessageType.AuctionSkip, (int)LidgrenServer.GameObjectType.GENERAL, playerIndex, playerIndex);
		GameMessageRequest req = GameMessageRequestUtil.Create<GameDataMessage> (GameMessageRequestType.BroadcastRoomRequest, currentUser.Id, dc);
		NetOutgoingMessage sendMsg = NetHelper.Create (instance.netClient, req);
		instance.netClient.SendMessage (sendMsg, NetDeliveryMethod.ReliableOrdered);
	}
	#endregion

	#region Game Functions (Game Message)
	/// <summary>
	/// End-of-game results are a game request rather than a room broadcast, sent with the current
	/// room.
	/// </summary>
	public void SendStatisticEnd(List<int> resultList)
	{
		GameMessageRequest req = GameMessageRequestUtil.Create<Tuple<List<int>, Room>> (GameMessageRequestType.StatisticUpdate, currentUser.Id, new Tuple<List<int>, Room>(resultList, currentRoom));
		NetOutgoingMessage sendMsg = NetHelper.Create (instance.netClient, req);
		instance.netClient.SendMessage (sendMsg, NetDeliveryMethod.ReliableOrdered);
	}
	#endregion

	#region Room Functions (Data Message)
	/// <summary>
	/// Sends the three dice results as a RollDice broadcast, only during online play.
	/// </summary>
	public void SendDiceValue(Player player, int p1, int p2, int p3)
	{
		Debug.Log ("SendDiceValue");

		if (GameManager.instance.isOnlinePlay)
		{
			List<int> dataList = new List<int>();
			dataList.Add(p1);
			dataList.Add(p2);
			dataList.Add(p3);
			Debug.Log(p1 + " " + p2 + " " + p3);
			GameDataMessage dc = GameDataMessageUtil.Create<List<int>>(GameDataMessageType.RollDice, (int)LidgrenServer.GameObjectType.GENERAL, dataList, player.playerIndex);
			GameMessageRequest req = GameMessageRequestUtil.Create<GameDataMessage>(GameMessageRequestType.BroadcastRoomRequest, instance.currentUser.Id, dc);
			NetOutgoingMessage sendMsg = NetHelper.Create(instance.netClient, req);
			instance.netClient.SendMessage(sendMsg, NetDeliveryMethod.ReliableOrdered);
		}
	}
	/// <summary>
	/// Sends the dice physics setup so peers can replay the roll. Unlike SendDiceValue, it does not
	/// check isOnlinePlay.
	/// </summary>
	public void SendDiceAnimation(Player player,
	                              Vector3 dice0Rot, Vector3 dice0ForcePos, Vector3 dice0ForcePow,
	                              Vector3 dice1Rot, Vector3 dice1ForcePos, Vector3 dice1ForcePow,
	                              Vector3 dice2Rot, Vector3 dice2ForcePos, Vector3 dice2ForcePow,
	                              float val1, float val2, float val3)
	{
		Debug.Log ("SendDiceValue");

			// Thirty floats laid out as die*9 + group*3 + axis, with groups rotation, force
			// position and force power. The three values sit at 27 to 29, so die 1's force power y
			// is at 9+6+1 = 16.
			List<float> dataList = new List<float>();
			dataList.Add(dice0Rot.x);
			dataList.Add(dice0Rot.y);
			dataList.Add(dice0Rot.z);
			dataList.Add(dice0ForcePos.x);
			dataList.Add(dice0ForcePos.y);
			dataList.Add(dice0ForcePos.z);
			dataList.Add(dice0ForcePow.x);
			dataList.Add(dice0ForcePow.y);
			dataList.Add(dice0ForcePow.z);
			dataList.Add(dice1Rot.x);
			dataList.Add(dice1Rot.y);
			dataList.Add(dice1Rot.z);
			dataList.Add(dice1ForcePos.x);
			dataList.Add(dice1ForcePos.y);
			dataList.Add(dice1ForcePos.z);
			dataList.Add(dice1ForcePow.x);
			dataList.Add(dice1ForcePow.y);
			dataList.Add(dice1ForcePow.z);
			dataList.Add(dice2Rot.x);
			dataList.Add(dice2Rot.y);
			dataList.Add(dice2Rot.z);
			dataList.Add(dice2ForcePos.x);
			dataList.Add(dice2ForcePos.y);
			dataList.Add(dice2ForcePos.z);
			dataList.Add(dice2ForcePow.x);
			dataList.Add(dice2ForcePow.y);
			dataList.Add(dice2ForcePow.z);
			dataList.Add(val1);
			dataList.Add(val2);
			dataList.Add(val3);
		// Uses the same RollDice type as SendDiceValue, but with a float list instead of an int
		// list.
		GameDataMessage dc = GameDataMessageUtil.Create<List<float>>(GameDataMessageType.RollDice, (int)LidgrenServer.GameObjectType.GENERAL, dataList, player.playerIndex);
			GameMessageRequest req = GameMessageRequestUtil.Create<GameDataMessage>(GameMessageRequestType.BroadcastRoomRequest, instance.currentUser.Id, dc);
			NetOutgoingMessage sendMsg = NetHelper.Create(instance.netClient, req);
			instance.netClient.SendMessage(sendMsg, NetDeliveryMethod.ReliableOrdered);
	}

	/// <summary>
	/// The roll for the starting position is sent as RollPosition. Receivers reveal it for the
	/// sender index, which here is the colour slot of the local member rather than a board player
	/// index.
	/// </summary>
	public void SendInitPosition(int value)
	{
		Debug.Log ("SendInitPosition");

		if (GameManager.instance.isOnlinePlay)
		{
			GameDataMessage dc = GameDataMessageUtil.Create<int> (GameDataMessageType.RollPosition, (int)LidgrenServer.GameObjectType.GENERAL, value, instance.currentRoom.Members[GameManager.instance.onlinePlayerIndex].colorIndex);
			GameMessageRequest req = GameMessageRequestUtil.Create<GameDataMessage> (GameMessageRequestType.BroadcastRoomRequest, instance.currentUser.Id, dc);
			NetOutgoingMessage sendMsg = NetHelper.Create (instance.netClient, req);
			instance.netClient.SendMessage (sendMsg, NetDeliveryMethod.ReliableOrdered);
		}
	}
	
	public void SendMarketDynamic()
	{
	}
	
	/// <summary>
	/// The payload is a constant 1. Only the sender index identifies whose turn ended.
	/// </summary>
	public void SendEndTurn(Player player)
	{
		Debug.Log ("SendEndTurn");
		if (GameManager.instance.isOnlinePlay)
		{
			GameDataMessage dc = GameDataMessageUtil.Create<int>(GameDataMessageType.EndTurn, (int)LidgrenServer.GameObjectType.GENERAL, 1, player.playerIndex);
			GameMessageRequest req = GameMessageRequestUtil.Create<GameDataMessage>(GameMessageRequestType.BroadcastRoomRequest, instance.currentUser.Id, dc);
			NetOutgoingMessage sendMsg = NetHelper.Create(instance.netClient, req);
			instance.netClient.SendMessage(sendMsg, NetDeliveryMethod.ReliableOrdered);
		}
	}
	
	/// <summary>
	/// Sends the bought land id under the buying player's index.
	/// </summary>
	public void SendDoBuy(Player player, int id)
	{
		Debug.Log ("SendDoBuy");
		if (GameManager.instance.isOnlinePlay)
		{
			GameDataMessage dc = GameDataMessageUtil.Create<int>(GameDataMessageType.BuyLand, (int)LidgrenServer.GameObjectType.GENERAL, id, player.playerIndex);
			GameMessageRequest req = GameMessageRequestUtil.Create<GameDataMessage>(GameMessageRequestType.BroadcastRoomRequest, instance.currentUser.Id, dc);
			NetOutgoingMessage sendMsg = NetHelper.Create(instance.netClient, req);
			instance.netClient.SendMessage(sendMsg, NetDeliveryMethod.ReliableOrdered);
		}
	}

	/// <summary>
	/// Sends the reinvest choice under the player's index, only during online play.
	/// </summary>
	public void SendReinvestComfirmation(Player player, bool isReinvest)
	{
		if (GameManager.instance.isOnlinePlay)
		{
			GameDataMessage dc = GameDataMessageUtil.Create<Boolean> (GameDataMessageType.Reinvest, (int)LidgrenServer.GameObjectType.GENERAL, isReinvest, player.playerIndex);
			GameMessageRequest req = GameMessageRequestUtil.Create<GameDataMessage>(GameMessageRequestType.BroadcastRoomRequest, instance.currentUser.Id, dc);
			NetOutgoingMessage sendMsg = NetHelper.Create(instance.netClient, req);
			instance.netClient.SendMessage(sendMsg, NetDeliveryMethod.ReliableOrdered);
		}
	}

	/// <summary>
	/// Sends the loan amount under the player's index, only during online play.
	/// </summary>
	public void SendTakeLoan(Player player, int loan)
	{
		if (GameManager.instance.isOnlinePlay)
		{
			GameDataMessage dc = GameDataMessageUtil.Create<int> (GameDataMessageType.TakeLoan, (int)LidgrenServer.GameObjectType.GENERAL, loan, player.playerIndex);
			GameMessageRequest req = GameMessageRequestUtil.Create<GameDataMessage>(GameMessageRequestType.BroadcastRoomRequest, instance.currentUser.Id, dc);
			NetOutgoingMessage sendMsg = NetHelper.Create(instance.netClient, req);
			instance.netClient.SendMessage(sendMsg, NetDeliveryMethod.ReliableOrdered);
		}
	}

	/// <summary>
	/// Encodes a policy suggestion as ints. A null suggestion is the single value -1. Otherwise the
	/// list holds a kind, the data type and the patch type.
	/// </summary>
	public void SendSuggestPolicy(Player player, WhiteboardModule.WhiteboardData data)
	{
		Debug.Log ("SendSuggestPolicy");
		
		if (GameManager.instance.isOnlinePlay)
		{
			List<int> msg = new List<int>();
			if( data == null )
			{
				msg.Add(-1);
			}
			else
			{
				// The kind takes the first flag that is set, in order subsidy 0, income tax 1, ban
				// 2, otherwise 3. A suggestion marked both subsidy and ban is sent as 0.
				msg.Add(data.isSubsidy ? 0 : data.isIncomeTax ? 1 : data.isBan ? 2 : 3);
				msg.Add((int)data.data.type);
				msg.Add((int)data.data.patchType);
			}

			GameDataMessage dc = GameDataMessageUtil.Create<List<int>>(GameDataMessageType.SuggestPolicy, (int)LidgrenServer.GameObjectType.GENERAL, msg, player.playerIndex);
			GameMessageRequest req = GameMessageRequestUtil.Create<GameDataMessage>(GameMessageRequestType.BroadcastRoomRequest, instance.currentUser.Id, dc);
			NetOutgoingMessage sendMsg = NetHelper.Create(instance.netClient, req);
			instance.netClient.SendMessage(sendMsg, NetDeliveryMethod.ReliableOrdered);
		}
	}
	
	/// <summary>
	/// Sends the sync info of every board player up to playerNumber, not just the given player. The
	/// given player only sets the sender index.
	/// </summary>
	public void SendPlayerData(Player player)
	{
		if (GameManager.instance.isOnlinePlay)
		{
			List<PlayerData> dc = new List<PlayerData>();
			// Reads BoardManager.players by index, so the board must hold at least playerNumber
			// players.
			for (int i = 0; i < GameManager.instance.playerNumber; i++)
			{
				dc.Add(BoardManager.instance.players[i].GetSynchInfo());
			}
			GameDataMessage dat = GameDataMessageUtil.Create<List<PlayerData>>(GameDataMessageType.SynchPlayer, (int)LidgrenServer.GameObjectType.GENERAL, dc, player.playerIndex);
			GameMessageRequest req = GameMessageRequestUtil.Create<GameDataMessage>(GameMessageRequestType.BroadcastRoomRequest, instance.currentUser.Id, dat);
			NetOutgoingMessage sendMsg = NetHelper.Create(instance.netClient, req);
			instance.netClient.SendMessage(sendMsg, NetDeliveryMethod.ReliableOrdered);
		}
	}

	/// <summary>
	/// The VoteToEnd value encodes the action: -1 starts a vote, 1 accepts and 0 declines. A null
	/// player sends as the government role.
	/// </summary>
	public void SendVoteToEndStart(Player player)
	{
		if (GameManager.instance.isOnlinePlay)
		{
			GameDataMessage dc = GameDataMessageUtil.Create<int>(GameDataMessageType.VoteToEnd, (int)LidgrenServer.GameObjectType.GENERAL, -1, player != null ? player.playerIndex : (int)LidgrenServer.GameRole.GOV);
			GameMessageRequest req = GameMessageRequestUtil.Create<GameDataMessage>(GameMessageRequestType.BroadcastRoomRequest, instance.currentUser.Id, dc);
			NetOutgoingMessage sendMsg = NetHelper.Create(instance.netClient, req);
			instance.netClient.SendMessage(sendMsg, NetDeliveryMethod.ReliableOrdered);
		}
	}
	
	/// <summary>
	/// Acceptance is the value 1 of the VoteToEnd message. A null player votes as the government
	/// role.
	/// </summary>
	public void SendVoteToEndAccept(Player player)
	{
		if (GameManager.instance.isOnlinePlay)
		{
			GameDataMessage dc = GameDataMessageUtil.Create<int>(GameDataMessageType.VoteToEnd, (int)LidgrenServer.GameObjectType.GENERAL, 1, player != null ? player.playerIndex : (int)LidgrenServer.GameRole.GOV);
			GameMessageRequest req = GameMessageRequestUtil.Create<GameDataMessage>(GameMessageRequestType.BroadcastRoomRequest, instance.currentUser.Id, dc);
			NetOutgoingMessage sendMsg = NetHelper.Create(instance.netClient, req);
			instance.netClient.SendMessage(sendMsg, NetDeliveryMethod.ReliableOrdered);
		}
	}
	
	/// <summary>
	/// Declining is the value 0. A null player votes as the government role.
	/// </summary>
	public void SendVoteToEndDecline(Player player)
	{
		if (GameManager.instance.isOnlinePlay)
		{
			GameDataMessage dc = GameDataMessageUtil.Create<int>(GameDataMessageType.VoteToEnd, (int)LidgrenServer.GameObjectType.GENERAL, 0, player != null ? player.playerIndex : (int)LidgrenServer.GameRole.GOV);
			GameMessageRequest req = GameMessageRequestUtil.Create<GameDataMessage>(GameMessageRequestType.BroadcastRoomRequest, instance.currentUser.Id, dc);
			NetOutgoingMessage sendMsg = NetHelper.Create(instance.netClient, req);
			instance.netClient.SendMessage(sendMsg, NetDeliveryMethod.ReliableOrdered);
		}
	}
	#endregion
}
