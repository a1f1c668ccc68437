// Stand-in for the game server: keeps accounts, online users and rooms in memory and answers the client's requests
// over the Lidgren stand-in (spec/network.md §2.6); it never plays, it relays the room's in-game messages. It also
// serves the status page the client checks before connecting and the urgent news over HTTP.
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Threading;
using Lidgren.Network;
using LidgrenServer;
using ProtoBuf;
using Guid = System.Guid;
using DateTime = System.DateTime;
using Console = System.Console;
using T = LidgrenServer.GameMessageRequestType;
using R = LidgrenServer.GameMessageRespondType;

public class GameServer
{
	public const int DefaultPort = 46473, DefaultHttpPort = 46480;
	const string StatusJson = "{\"status\":\"0\",\"min\":\"1.0\",\"current\":\"1.0\"}";
	const int MaxMsgObject = 1000; // the client drops larger responds

	public string news; // the urgent news line; null = no news
	public readonly List<Room> rooms = new List<Room>();
	public readonly List<Tuple<List<int>, Room>> statistics = new List<Tuple<List<int>, Room>>();
	readonly Dictionary<string, Tuple<User, string>> accounts = new Dictionary<string, Tuple<User, string>>(); // email -> user, password
	readonly Dictionary<IPEndPoint, User> online = new Dictionary<IPEndPoint, User>();
	readonly Dictionary<Guid, string> passwords = new Dictionary<Guid, string>();      // room -> password
	readonly Dictionary<Guid, HashSet<Guid>> loaded = new Dictionary<Guid, HashSet<Guid>>(); // room -> members whose map is built
	NetPeer peer;
	HttpListener http;
	Thread loop;
	volatile bool running;
	int guests;

	public int Port { get { return peer.Port; } }

	// --master-port PORT runs Unity's master server replacement instead (LanMasterServer).
	public static void Main(string[] args)
	{
		if (args.Length == 2 && args[0] == "--master-port")
		{
			new LanMasterServer().Start(int.Parse(args[1]));
			Console.WriteLine("Master server on 127.0.0.1:" + args[1] + ". Enter stops it.");
			if (Console.ReadLine() == null) Thread.Sleep(Timeout.Infinite);
			return;
		}
		int port = DefaultPort, httpPort = DefaultHttpPort;
		GameServer server = new GameServer();
		for (int i = 0; i + 1 < args.Length; i += 2)
		{
			if (args[i] == "--port") port = int.Parse(args[i + 1]);
			if (args[i] == "--http-port") httpPort = int.Parse(args[i + 1]);
			if (args[i] == "--news") server.news = args[i + 1];
		}
		server.Start(port, httpPort);
		Console.WriteLine("Game server on 127.0.0.1:" + server.Port + ", status on http://127.0.0.1:" + httpPort + "/status. Enter stops it.");
		if (Console.ReadLine() == null) Thread.Sleep(Timeout.Infinite); // no console: run until killed
		server.Stop();
	}

	public void Start(int port, int httpPort)
	{
		peer = new NetPeer(new NetPeerConfiguration("chat") { AcceptIncomingConnections = true, Port = port });
		peer.Start();
		http = new HttpListener();
		http.Prefixes.Add("http://127.0.0.1:" + httpPort + "/");
		http.Start();
		running = true;
		loop = new Thread(Loop) { IsBackground = true };
		loop.Start();
		new Thread(Serve) { IsBackground = true }.Start();
	}

	public void Stop()
	{
		running = false;
		loop.Join();
		peer.Shutdown("Server stopped");
		http.Close();
	}

	// HTTP: /status (the fixed status document) and /news ({} when there is none).
	void Serve()
	{
		while (true)
		{
			HttpListenerContext ctx;
			try { ctx = http.GetContext(); }
			catch { return; }
			string path = ctx.Request.Url.AbsolutePath;
			string body = path == "/status" ? StatusJson : path == "/news"
				? (news == null ? "{}" : JsonSerializer.Serialize(new Dictionary<string, string> { { "news", news } })) : null;
			byte[] bytes = Encoding.UTF8.GetBytes(body ?? "{}");
			ctx.Response.StatusCode = body == null ? 404 : 200;
			ctx.Response.ContentType = "application/json";
			ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
			ctx.Response.Close();
		}
	}

	void Loop()
	{
		while (running)
		{
			NetIncomingMessage inc = peer.ReadMessage();
			if (inc == null) { Thread.Sleep(1); continue; }
			try
			{
				if (inc.MessageType == NetIncomingMessageType.StatusChanged && (NetConnectionStatus)inc.ReadByte() == NetConnectionStatus.Disconnected)
					Dropped(inc.SenderEndPoint);
				if (inc.MessageType != NetIncomingMessageType.Data) continue;
				GameMessageRequest req;
				using (MemoryStream m = new MemoryStream(inc.ReadBytes(inc.LengthBytes))) req = Serializer.Deserialize<GameMessageRequest>(m);
				NetConnection conn = peer.Connections.Find(c => c.RemoteEndPoint.Equals(inc.SenderEndPoint));
				if (conn != null && Valid(req)) Handle(conn, req);
			}
			catch (System.Exception e) { Console.Error.WriteLine("GameServer: " + e.Message); }
		}
	}

	static bool Valid(GameMessageRequest req)
	{
		using (MD5 md5 = MD5.Create())
			return req.MsgObject != null && System.BitConverter.ToString(md5.ComputeHash(req.MsgObject)) == req.CheckSum;
	}

	static P Read<P>(GameMessageRequest req)
	{
		using (MemoryStream m = new MemoryStream(AesEncryption.Decrypt(req.MsgObject))) return Serializer.Deserialize<P>(m);
	}

	void Send<P>(NetConnection to, R type, P obj, bool ok = true)
	{
		if (to == null) return;
		NetOutgoingMessage msg = peer.CreateMessage(0);
		msg.Write(GameMessageRespondUtil.Serialize(GameMessageRespondUtil.Create(type, obj, ok)));
		to.SendMessage(msg, NetDeliveryMethod.ReliableOrdered, 0);
	}

	// To every member still connected to the room, but the one left out.
	void SendRoom<P>(Room room, User except, R type, P obj)
	{
		foreach (User m in room.Members)
			if ((except == null || m.Id != except.Id) && !room.MembersDisconnected.Exists(d => d.Id == m.Id)) Send(m.Connection, type, obj);
	}

	Room RoomOf(User u) { return u == null ? null : rooms.Find(r => r.Members.Exists(m => m.Id == u.Id)); }

	static int FreeSeat(Room r)
	{
		for (int i = 0; i < 4; i++) if (r.humanConfig[i] && !r.Members.Exists(m => m.colorIndex == i)) return i;
		return -1;
	}

	// The settings the creator edits locally (game config, map) come with its Room payloads.
	static void Merge(Room room, User sender, Room from)
	{
		if (from == null || sender.Id != room.Creator.Id) return;
		room.map = from.map;
		room.gameTurn = from.gameTurn;
		room.gameTurnDuration = from.gameTurnDuration;
		room.govgoal = from.govgoal;
	}

	void Handle(NetConnection conn, GameMessageRequest req)
	{
		User user;
		online.TryGetValue(conn.RemoteEndPoint, out user);
		if (user == null && req.RequestType > T.GuestEnterRequest && req.RequestType != T.AuthenticateUserFBRequest) return;
		Room room = RoomOf(user);
		bool host = room != null && room.Creator.Id == user.Id;
		switch (req.RequestType)
		{
			case T.CreateUserRequest:
				Tuple<User, string> reg = Read<Tuple<User, string>>(req);
				if (string.IsNullOrEmpty(reg.First.Name) || string.IsNullOrEmpty(reg.First.Email) || string.IsNullOrEmpty(reg.Second) || accounts.ContainsKey(reg.First.Email))
				{
					Send(conn, R.CreateUserRespond, reg.First, false);
					break;
				}
				User created = new User { Id = Guid.NewGuid(), Name = reg.First.Name, Email = reg.First.Email, TimeCreation = DateTime.UtcNow };
				accounts[created.Email] = new Tuple<User, string>(created, reg.Second);
				Login(conn, created, R.CreateUserRespond);
				break;
			case T.AuthenticateUserRequest:
				Tuple<User, string> auth = Read<Tuple<User, string>>(req);
				Tuple<User, string> account;
				if (accounts.TryGetValue(auth.First.Email ?? "", out account) && account.Second == auth.Second) Login(conn, account.First, R.AuthenticateUserRespond);
				else Send(conn, R.AuthenticateUserRespond, new User(), false);
				break;
			case T.AuthenticateUserFBRequest: // no Facebook sign-in here: not signed in
				Send(conn, R.AuthenticateUserRespond, new User(), false);
				break;
			case T.GuestEnterRequest:
				Login(conn, new User { Id = Guid.NewGuid(), Name = "Guest" + (++guests), IsGuest = true, TimeCreation = DateTime.UtcNow }, R.GuestEnterRespond);
				break;
			case T.LogOutRequest:
				Leave(user, room);
				Logout(conn.RemoteEndPoint);
				break;
			case T.SearchRoomRequest:
				string query = Read<string>(req) ?? "";
				List<Room> found = rooms.FindAll(r => r.IsOpen && (r.Name ?? "").IndexOf(query, System.StringComparison.OrdinalIgnoreCase) >= 0);
				found.Reverse(); // newest first; as many as fit in one respond
				while (found.Count > 0 && GameMessageRespondUtil.Create(R.SearchRoomRespond, found).MsgObject.Length > MaxMsgObject) found.RemoveAt(found.Count - 1);
				Send(conn, R.SearchRoomRespond, found);
				break;
			case T.CreateRoomRequest:
				Tuple<Room, string> create = Read<Tuple<Room, string>>(req);
				Leave(user, room);
				Room nr = create.First;
				nr.Id = Guid.NewGuid();
				nr.TimeCreation = DateTime.UtcNow;
				nr.IsOpen = true;
				nr.Creator = user;
				nr.Members = new List<User>();
				nr.Status = new List<bool>();
				nr.MembersDisconnected = new List<User>();
				while (nr.humanConfig.Count < 4) nr.humanConfig.Add(true);
				nr.hasPassword = !string.IsNullOrEmpty(create.Second);
				passwords[nr.Id] = create.Second ?? "";
				rooms.Add(nr);
				Seat(nr, user, System.Math.Max(0, FreeSeat(nr)));
				Send(conn, R.CreateRoomRespond, nr);
				break;
			case T.JoinRoomRequest:
				Tuple<Room, string> join = Read<Tuple<Room, string>>(req);
				Room jr = join.First == null ? null : rooms.Find(r => r.Id == join.First.Id);
				int code = jr == null || !jr.IsOpen ? 3 : passwords[jr.Id] != (join.Second ?? "") ? 2 : jr != room && FreeSeat(jr) < 0 ? 1 : 0;
				if (code != 0) { Send(conn, R.JoinRoomRespond, new Tuple<Room, int>(null, code)); break; }
				if (jr != room)
				{
					Leave(user, room);
					Seat(jr, user, FreeSeat(jr));
					SendRoom(jr, user, R.UpdateRoomInfo, jr);
				}
				Send(conn, R.JoinRoomRespond, new Tuple<Room, int>(jr, 0));
				break;
			case T.LeaveRoomRequest:
				Leave(user, room);
				Send(conn, R.LeaveRoomRespond, true);
				break;
			case T.RefreshRoomRequest:
				if (room == null) break;
				Merge(room, user, Read<Room>(req));
				Send(conn, R.RefreshRoomRespond, room);
				SendRoom(room, user, R.UpdateRoomInfo, room);
				break;
			case T.ReadyUpRequest:
				if (room == null) break;
				room.ChangeStatus(user);
				SendRoom(room, null, R.ReadyUpResponse, room);
				break;
			case T.ChangePositionRequest: // seats 0-3, or 4: the government
				if (room == null || !room.IsOpen) break;
				Tuple<User, Tuple<Room, int>> pos = Read<Tuple<User, Tuple<Room, int>>>(req);
				Merge(room, user, pos.Second.First);
				int to = pos.Second.Second;
				if (to >= 0 && to <= 4 && (to == 4 || room.humanConfig[to]) && !room.Members.Exists(m => m.colorIndex == to))
				{
					if (user.colorIndex == 4) room.govtype = GovType.computer;
					user.colorIndex = to;
					if (to == 4) room.govtype = GovType.human;
				}
				SendRoom(room, null, R.UpdateRoomInfo, room);
				break;
			case T.AvatarChangeRequest:
				if (room == null) break;
				Tuple<int, int> avatar = Read<Tuple<User, Tuple<int, int>>>(req).Second;
				User seated = room.Members.Find(m => m.colorIndex == avatar.First);
				if (seated != null) seated.avatar_id = avatar.Second;
				SendRoom(room, user, R.AvatarChangedRespond, avatar);
				break;
			case T.KickPlayerRequest:
				if (!host) break;
				User kicked = room.Members.Find(m => m.Id == Read<User>(req).Id);
				if (kicked != null && kicked.Id != user.Id) Kick(room, kicked);
				break;
			case T.AddAIRequest:
			case T.RemAIRequest:
				if (!host || !room.IsOpen) break;
				Tuple<Room, int> ai = Read<Tuple<Room, int>>(req);
				Merge(room, user, ai.First);
				User sitting = room.Members.Find(m => m.colorIndex == ai.Second);
				if (ai.Second == 4 && sitting != null) Kick(room, sitting); // "kick" on a human government
				else if (ai.Second == 4) room.govtype = GovType.computer;
				else if (ai.Second >= 0 && ai.Second < 4 && sitting == null) room.humanConfig[ai.Second] = req.RequestType == T.RemAIRequest;
				SendRoom(room, null, R.UpdateRoomInfo, room);
				break;
			case T.StartRoomRequest:
				if (!host || !room.IsOpen) break;
				Merge(room, user, Read<Room>(req));
				room.IsOpen = false;
				room.nPlayerLoaded = 0;
				loaded[room.Id] = new HashSet<Guid>();
				SendRoom(room, null, R.StartRoomRespond, room);
				SendRoom(room, null, R.BeginGamePhase1, true);
				break;
			case T.BeginGamePhase2: // one per member once its map is built; all in: the game begins
				if (room == null || room.IsOpen) break;
				loaded[room.Id].Add(user.Id);
				room.nPlayerLoaded = loaded[room.Id].Count;
				if (room.nPlayerLoaded >= room.Members.Count - room.MembersDisconnected.Count) SendRoom(room, null, R.BeginGamePhase2, true);
				break;
			case T.BroadcastRoomRequest: // in-game relay, unchanged, to the rest of the room
				if (room != null && !room.IsOpen) SendRoom(room, user, R.BroadcastRoom, Read<GameDataMessage>(req));
				break;
			case T.ReconnectRoomRequest:
				Room back = rooms.Find(r => r.MembersDisconnected.Exists(d => d.Id == user.Id));
				if (back == null) break;
				back.MembersDisconnected.RemoveAll(d => d.Id == user.Id);
				int at = back.Members.FindIndex(m => m.Id == user.Id);
				user.colorIndex = back.Members[at].colorIndex;
				user.RoomId = back.Id;
				back.Members[at] = user;
				Send(conn, R.ReconnectRoomRespond, back);
				SendRoom(back, user, R.BroadcastRoom, GameDataMessageUtil.Create(GameDataMessageType.PlayerReconnected, (int)GameObjectType.GENERAL, true, user.colorIndex));
				break;
			case T.StatisticUpdate: // the creator's end-of-game results: stored, answered; the game is over
				Tuple<List<int>, Room> stats = Read<Tuple<List<int>, Room>>(req);
				statistics.Add(stats);
				if (host) End(room);
				Send(conn, R.StatisticUpdate, stats.First);
				break;
		}
	}

	void Login(NetConnection conn, User user, R type)
	{
		user.Connection = conn;
		user.IsOnline = true;
		online[conn.RemoteEndPoint] = user;
		Send(conn, type, user);
		Room last = rooms.Find(r => r.MembersDisconnected.Exists(d => d.Id == user.Id));
		if (last != null) Send(conn, R.ReconnectInformation, last);
	}

	void Logout(IPEndPoint from)
	{
		User user;
		if (!online.Remove(from, out user)) return;
		user.Connection = null;
		user.IsOnline = false;
	}

	void Dropped(IPEndPoint from)
	{
		User user;
		if (!online.TryGetValue(from, out user)) return;
		Logout(from);
		Leave(user, RoomOf(user));
	}

	static void Seat(Room room, User user, int seat)
	{
		user.colorIndex = seat;
		user.RoomId = room.Id;
		room.Members.Add(user);
		room.Status.Add(false);
	}

	void Unseat(Room room, User user)
	{
		int i = room.Members.FindIndex(m => m.Id == user.Id);
		room.Members.RemoveAt(i);
		room.Status.RemoveAt(i);
		user.RoomId = Guid.Empty;
		if (user.colorIndex == 4) room.govtype = GovType.computer;
	}

	void Kick(Room room, User kicked)
	{
		Unseat(room, kicked);
		Send(kicked.Connection, R.KickPlayerRespond, true);
		SendRoom(room, null, R.UpdateRoomInfo, room);
	}

	// A member goes: in the lobby it is removed; in a game it stays a member (the clients look seats up by it), marked
	// disconnected, and the others are told. The creator going ends the room: the others get LeaveRoomRespond.
	void Leave(User user, Room room)
	{
		if (room == null) return;
		if (!room.IsOpen && !room.MembersDisconnected.Exists(d => d.Id == user.Id))
		{
			room.MembersDisconnected.Add(user);
			SendRoom(room, user, R.BroadcastRoom, GameDataMessageUtil.Create(GameDataMessageType.PlayerDisconnected, (int)GameObjectType.GENERAL, true, user.colorIndex));
		}
		else if (room.IsOpen && room.Creator.Id != user.Id)
		{
			Unseat(room, user);
			SendRoom(room, null, R.UpdateRoomInfo, room);
		}
		if (room.Creator.Id == user.Id || room.MembersDisconnected.Count == room.Members.Count) Close(room, user);
	}

	void Close(Room room, User except)
	{
		SendRoom(room, except, R.LeaveRoomRespond, true);
		End(room);
	}

	void End(Room room)
	{
		rooms.Remove(room);
		loaded.Remove(room.Id);
		foreach (User m in room.Members) m.RoomId = Guid.Empty;
	}
}
