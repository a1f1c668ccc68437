// Online play against the game server stand-in, started in-process: one game client through the host's scenes,
// two game clients (this process and a second run of the host program) through lobby, game, vote and host disconnect,
// and raw clients (the second member, the in-game relay, disconnect and reconnect) on the server's own messages.
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Lidgren.Network;
using LidgrenServer;
using UnityEngine;
using Xunit;
using Environment = System.Environment;
using DateTime = System.DateTime;
using Func = System.Func<bool>;

public class OnlineTests : HostTest, System.IDisposable
{
	readonly GameServer server = new GameServer();
	readonly int httpPort = FreeTcpPort();

	public OnlineTests()
	{
		server.Start(0, httpPort);
		Point(server.Port.ToString(), "http://127.0.0.1:" + httpPort + "/");
	}

	// HttpListener needs a given port: one the system has free.
	public static int FreeTcpPort()
	{
		TcpListener l = new TcpListener(IPAddress.Loopback, 0);
		l.Start();
		int port = ((IPEndPoint)l.LocalEndpoint).Port;
		l.Stop();
		return port;
	}

	// The settings the host's Initial scene reads.
	static void Point(string port, string http)
	{
		Environment.SetEnvironmentVariable("GAME_SERVER_PORT", port);
		Environment.SetEnvironmentVariable("GAME_STATUS_URL", http == null ? null : http + "status");
		Environment.SetEnvironmentVariable("GAME_NEWS_URL", http == null ? null : http + "news");
	}

	public new void Dispose()
	{
		base.Dispose();
		server.Stop();
		Point(null, null);
	}

	// Game time runs faster than the network: a few frames at a time until what the user waits for shows.
	void Until(string shown) { Until(c => Run(c), shown); }

	static string Until(System.Func<string, string> client, string shown, int seconds = 10) { return Until(client, s => s.Contains(shown), shown, seconds); }

	static string Until(System.Func<string, string> client, System.Func<string, bool> done, string what = "", int seconds = 10)
	{
		DateTime end = DateTime.UtcNow.AddSeconds(seconds);
		string screen;
		while (!done(screen = client("show")))
		{
			Assert.True(DateTime.UtcNow < end, "never shown: " + what + "\n" + screen);
			client("wait 0.05");
			Thread.Sleep(5);
		}
		return screen;
	}

	static void Do(System.Func<string, string> client, params string[] commands)
	{
		foreach (string c in commands) Assert.Matches("^(\\[.*\n)*$", client(c)); // no error; only the stand-ins' own log lines
	}

	// The second game client: the host program in its own process, fed typed commands; its output read back.
	internal sealed class Remote : System.IDisposable
	{
		readonly string prefs = Path.Combine(Path.GetTempPath(), "game-prefs-" + System.Guid.NewGuid().ToString("N"));
		readonly Process process;

		public Remote()
		{
			ProcessStartInfo start = new ProcessStartInfo("dotnet", "\"" + Path.Combine(System.AppContext.BaseDirectory, "Host.dll") + "\"")
				{ RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true };
			start.Environment["GAME_PREFS_DIR"] = prefs; // the server settings come from this process's environment
			process = Process.Start(start);
			process.ErrorDataReceived += (o, e) => { }; // the game's log
			process.BeginErrorReadLine();
			process.StandardOutput.ReadLine(); // the list of commands
		}

		// One command; an unknown one after it marks the end of its output.
		public string Run(string command)
		{
			process.StandardInput.WriteLine(command + "\nend");
			string output = "", line;
			while ((line = process.StandardOutput.ReadLine()) != "unknown command: end") output += (line ?? throw new System.Exception("the second client stopped")) + "\n";
			return output;
		}

		public void Dispose()
		{
			process.Kill();
			process.WaitForExit();
			if (Directory.Exists(prefs)) Directory.Delete(prefs, true);
		}
	}

	[Fact]
	public void GuestCreatesRoomAndSitsInIt()
	{
		Run("click Splash/btn_continue", "wait 1", "click Languages/btn_english", "wait 5");
		Assert.Equal("Main Menu", Application.loadedLevelName);
		Run("click UI Root/Menu/btn_online");
		Until("UI Root/Login/btn_guest [button]");
		Assert.True(LidgrenNetworkManager.instance.IsConnected);
		Run("click UI Root/Login/btn_guest");
		Until("UI Root/Room/btn_create [button]");
		Run("click UI Root/Room/btn_create");
		Until("UI Root/MapOnline/btn_next [button]");
		Run("click UI Root/MapOnline/btn_next");
		Until("UI Root/AvatarOnline/Seat1/lbl_name \"Guest1\"");
		Until("UI Root/AvatarOnline/lbl_host \"Guest1\"\nUI Root/AvatarOnline/lbl_map \"Random\"\nUI Root/AvatarOnline/lbl_room \"room Guest1\"");
		Room room = Assert.Single(server.rooms);
		Assert.Equal("room Guest1", room.Name);
		Assert.Equal(room.Id, LidgrenNetworkManager.instance.currentRoom.Id);
		Assert.True(LidgrenNetworkManager.instance.IsHost());
	}

	[Fact]
	public void ServerThatDoesNotAnswerIsGivenUpAndTheMenuIsBack()
	{
		Point(FreeTcpPort().ToString(), "http://127.0.0.1:" + httpPort + "/"); // the status page answers, nothing on that UDP port
		ToMenu();
		DateTime start = DateTime.UtcNow;
		Run("click UI Root/Menu/btn_online");
		Assert.DoesNotContain("Confirmation", Until(c => Run(c), "UI Root/Menu/btn_online [button]", 25));
		Assert.True(DateTime.UtcNow > start.AddSeconds(14)); // five connects 3 s apart, then given up
	}

	const string Seats = "UI Root/AvatarOnline/", Ok = "UI Root ingame/Confirmation/Root/btn_ok";

	// What a player taps when the game waits: messages closed, the dice rolled, the turn ended (nothing bought).
	static void Tap(System.Func<string, string> client, string screen)
	{
		string path = FirstButton(screen, new[] { "Confirmation/Root/btn_ok", "Confirmation/Root/btn_yes", "Disaster/btn_ok", "Reinvest/Panel/btn_release",
			"FundCard/btn_ok", "PlayerAction/Panel/btn_left", "/btn_skip", "btn_roll_dice", Hud + "btn_end_turn" }, true);
		if (path != null) Do(client, "click " + path);
	}

	// The host starts the room: both clients load the game; the guest is at the start positions before the host sends them.
	void StartGame(System.Func<string, string> a, System.Func<string, string> b)
	{
		Do(a, "click " + Seats + "btn_start");
		Until(a, "UI Root loading/lbl_message \"Waiting other player(s)\"");
		Assert.DoesNotContain("Placement/btn_roll", Until(b, "UI Root ingame/Placement/lbl_title"));
		Until(a, "UI Root ingame/Placement/btn_roll [button]");
		Until(b, "UI Root ingame/Placement/btn_roll [button]");
	}

	[Fact]
	public void TwoClientsMeetPlayInStepVoteToEndAndLoseTheHost()
	{
		using (Remote remote = new Remote())
		{
			System.Func<string, string> a = c => Run(c), b = remote.Run;
			foreach (System.Func<string, string> c in new[] { a, b })
			{
				Do(c, "click Splash/btn_continue", "wait 1", "click Languages/btn_english", "wait 5", "click UI Root/Menu/btn_options",
					"click UI Root/Options/tgl_move_instant", "click UI Root/Options/btn_confirm", "click UI Root/Menu/btn_online");
				Until(c, "UI Root/Login/btn_guest [button]");
			}

			// A registers, logs out and in again, and opens a room with a password.
			Do(a, "click UI Root/Login/btn_register", "type UI Root/Register/inp_username Ann", "type UI Root/Register/inp_password secret",
				"type UI Root/Register/inp_email ann@example.org", "click UI Root/Register/btn_register");
			Until(a, "UI Root/Room/btn_create [button]");
			User ann = LidgrenNetworkManager.instance.currentUser;
			Do(a, "click UI Root/Room/btn_back", "click UI Root/Menu/btn_online");
			Until(a, "UI Root/Login/btn_login [button]");
			Do(a, "type UI Root/Login/inp_email ann@example.org", "type UI Root/Login/inp_password secret", "click UI Root/Login/btn_login");
			Until(a, "UI Root/Room/btn_create [button]");
			Assert.Equal(ann.Id, LidgrenNetworkManager.instance.currentUser.Id);
			Do(a, "type UI Root/Room/inp_room_password pw", "click UI Root/Room/btn_create");
			Until(a, "UI Root/MapOnline/btn_next [button]");
			Do(a, "click UI Root/MapOnline/btn_next");
			Until(a, Seats + "Seat1/lbl_name \"Ann\"");
			Room room = Assert.Single(server.rooms);

			// B, a guest, finds the locked room; a wrong password is refused, the right one seats B next to A.
			Do(b, "click UI Root/Login/btn_guest");
			string rooms = Until(b, "UI Root/Room/Rooms/RoomRow(Clone)/lbl_name \"room Ann\"");
			Assert.Contains("RoomRow(Clone)/lbl_gov \"Gov: Computer\"", rooms);
			Assert.Contains("RoomRow(Clone)/lbl_slot \"1/5\"", rooms);
			Do(b, "wait 0.1", "click UI Root/Room/Rooms/RoomRow(Clone)", "type UI Root/JoinPass/inp_password nope", "click UI Root/JoinPass/btn_ok");
			Until(b, "UI Root/Confirmation/Root/lbl_message \"Wrong password.\"");
			Do(b, "click UI Root/Confirmation/Root/btn_ok");
			System.Action join = () =>
			{
				Do(b, "type UI Root/JoinPass/inp_password pw", "click UI Root/JoinPass/btn_ok");
				Until(b, Seats + "Seat2/lbl_name \"Guest1\"");
				Until(a, Seats + "Seat2/lbl_name \"Guest1\"");
			};
			join();

			// B changes its avatar; A's seat follows.
			int avatar = GameManager.instance.playerAvatarIndexes[1];
			Do(b, "click " + Seats + "Seat2/btn_down");
			Until(a, s => GameManager.instance.playerAvatarIndexes[1] != avatar);
			Assert.Equal(room.Members[1].avatar_id, GameManager.instance.playerAvatarIndexes[1]);

			// B takes the government seat and is kicked from it; back, it is kicked from its seat; back, it leaves by itself.
			Do(b, "click " + Seats + "Government/btn_gov");
			Until(a, Seats + "Government/lbl_name \"Guest1\"");
			Assert.Equal(GovType.human, room.govtype);
			foreach (string button in new[] { "Government/btn_close", "Seat2/btn_close", "btn_back" })
			{
				Do(button == "btn_back" ? b : a, "click " + Seats + button);
				Until(b, "UI Root/Room/Rooms/RoomRow(Clone)/lbl_slot \"1/5\"");
				Until(a, s => !s.Contains("\"Guest1\""), "Guest1 gone");
				Assert.Equal(GovType.computer, room.govtype);
				Do(b, "wait 0.1", "click UI Root/Room/Rooms/RoomRow(Clone)");
				join();
			}

			// A puts a computer in seat 3; B sees it, and B is ready.
			Do(a, "click " + Seats + "Seat3/btn_add_computer");
			Until(b, s => (Label(s, Seats + "Seat3/lbl_name") ?? "").EndsWith(" (AI)"));
			Assert.False(room.humanConfig[2]);
			string ready = "UI Root wait for other player (participant)/GUI_wait_for_other_player/btn_ready";
			Do(b, "click " + ready);
			Until(b, ready + "/ket btn \"Cancel\"");
			Until(a, s => room.Status[1]);

			// The game: both load it, take the host's start positions, and see the same order.
			StartGame(a, b);
			Assert.True(GameManager.instance.isOnlinePlay);
			Do(a, "click UI Root ingame/Placement/btn_roll");
			Do(b, "click UI Root ingame/Placement/btn_roll");
			System.Func<string, string> order = screen => string.Join("\n", screen.Split('\n').Where(l => l.Contains("PlacementOrder/row") && !l.Contains("(AI)")));
			Assert.Equal(order(Until(a, "UI Root ingame/PlacementOrder/btn_ok [button]")), order(Until(b, "UI Root ingame/PlacementOrder/btn_ok [button]")));
			Do(a, "click UI Root ingame/PlacementOrder/btn_ok");
			Do(b, "click UI Root ingame/PlacementOrder/btn_ok");
			BoardManager board = BoardManager.instance;
			Player guest = board.players.First(p => p.playerName == "Guest1");
			Assert.IsType<HumanInput>(board.players.First(p => p.playerName == "Ann").playerInput);
			Assert.IsType<NetworkInput>(guest.playerInput);
			Assert.IsType<GovAIInput>(board.government.playerInput);

			// Each plays its own turns, the other client replays them (A's roll shows at B, B's roll is rolled again at A), and
			// both pass the turns, the computer's and the (computer) government's, in step to the second round.
			bool annRollSeen = false, guestRollSeen = false;
			DateTime end = DateTime.UtcNow.AddSeconds(20);
			while (true)
			{
				string sa = a("show"), sb = b("show");
				string turn = Label(sa, Hud + "lbl_player_turn"), dice = Label(sa, Hud + "lbl_dice_total");
				bool same = turn == Label(sb, Hud + "lbl_player_turn") && dice == Label(sb, Hud + "lbl_dice_total") && dice != "";
				annRollSeen |= same && turn == "Ann's Turn";
				if (same && turn == "Guest1's Turn" && !guestRollSeen)
				{
					guestRollSeen = true;
					Assert.Equal(int.Parse(dice), board.dice.diceResult);
					Assert.Same(guest, board.currentPlayer);
				}
				if (annRollSeen && guestRollSeen && Label(sa, Hud + "lbl_turn") == "Turn 2/15" && Label(sb, Hud + "lbl_turn") == "Turn 2/15"
					&& turn == Label(sb, Hud + "lbl_player_turn")) break;
				Assert.True(DateTime.UtcNow < end, "not in step:\n" + sa + "\n" + sb);
				Tap(a, sa);
				Tap(b, sb);
				Do(a, "wait 0.1");
				Do(b, "wait 0.1");
				Thread.Sleep(5);
			}

			// A calls a vote to end; B agrees; both end the game with the same results, and A's statistics reach the server.
			Do(a, "key Escape", "click UI Root ingame/GameMenu/btn_vote");
			Until(b, "UI Root ingame/VoteToEnd/Vote/btn_yes [button]");
			Do(b, "click UI Root ingame/VoteToEnd/Vote/btn_yes");
			Until(a, "Confirmation/Root/lbl_title \"Vote Passed\"");
			Until(b, "Confirmation/Root/lbl_title \"Vote Passed\"");
			Do(a, "click " + Ok);
			Do(b, "click " + Ok);
			System.Func<string, bool> results = screen => !string.IsNullOrEmpty(Label(screen, "UI Root result/Player1/lbl_total"));
			string resultA = Until(a, results), resultB = Until(b, results);
			System.Func<string, string> totals = screen => string.Join("\n", screen.Split('\n').Where(l => l.Contains("/lbl_total ")));
			Assert.Equal(totals(resultA), totals(resultB));
			Until(a, s => server.statistics.Count == 1);
			Assert.Equal(room.Id, server.statistics[0].Second.Id);
			Assert.Equal(2, server.statistics[0].First.Count);
			Assert.Empty(server.rooms);

			// A second game, no password, B's room; B's program ends (no goodbye): once its connection times out (25 s) the server
			// ends the room, A is told and goes back to the menu.
			foreach (System.Func<string, string> c in new[] { a, b })
			{
				Do(c, "click UI Root result/btn_main_menu", "wait 1", "click UI Root/Menu/btn_online");
				Until(c, "UI Root/Login/btn_guest [button]");
			}
			Do(b, "click UI Root/Login/btn_guest");
			Until(b, "UI Root/Room/btn_create [button]");
			Do(b, "click UI Root/Room/btn_create");
			Until(b, "UI Root/MapOnline/btn_next [button]");
			Do(b, "click UI Root/MapOnline/btn_next");
			Do(a, "type UI Root/Login/inp_email ann@example.org", "type UI Root/Login/inp_password secret", "click UI Root/Login/btn_login");
			Until(a, "UI Root/Room/Rooms/RoomRow(Clone)/lbl_name \"room Guest2\"");
			Do(a, "wait 0.1", "click UI Root/Room/Rooms/RoomRow(Clone)");
			Until(b, Seats + "Seat2/lbl_name \"Ann\"");
			StartGame(b, a);
			remote.Dispose();
			Until(a, "Confirmation/Root/lbl_title \"Host Left\"", 40);
			Do(a, "click " + Ok);
			Until(a, "UI Root/Menu/btn_online [button]");
			Assert.Empty(server.rooms);

			// A starts the program again and is back online with its account.
			Boot();
			Do(a, "click Splash/btn_continue", "wait 1", "click Languages/btn_english", "wait 5", "click UI Root/Menu/btn_online");
			Until(a, "UI Root/Login/btn_login [button]");
			Do(a, "type UI Root/Login/inp_email ann@example.org", "type UI Root/Login/inp_password secret", "click UI Root/Login/btn_login");
			Until(a, "UI Root/Room/btn_create [button]");
			Assert.Equal(ann.Id, LidgrenNetworkManager.instance.currentUser.Id);
		}
	}
}

public class OnlineServerTests
{
	// A game client's side of the wire, without the game: the project's own message utils over the Lidgren stand-in.
	class Client
	{
		readonly NetClient net = new NetClient(new NetPeerConfiguration("chat"));
		public User user;

		public Client(int port)
		{
			net.Start();
			net.Connect("127.0.0.1", port, net.CreateMessage("This is the hail message"));
			Wait(() => net.ConnectionsCount == 1);
		}

		public void Send<P>(GameMessageRequestType type, P obj)
		{
			GameMessageRequest req = GameMessageRequestUtil.Create(type, user == null ? System.Guid.Empty : user.Id, obj);
			net.SendMessage(NetHelper.Create(net, req), NetDeliveryMethod.ReliableOrdered);
		}

		// The next respond of that type (others on the way are passed over).
		public GameMessageRespond Next(GameMessageRespondType type)
		{
			GameMessageRespond found = null;
			Wait(() =>
			{
				NetIncomingMessage inc = net.ReadMessage();
				if (inc != null && inc.MessageType == NetIncomingMessageType.Data)
				{
					GameMessageRespond r = GameMessageRespondUtil.Deserialize(inc.ReadBytes(inc.LengthBytes));
					if (r.RespondType == type) found = r;
				}
				return found != null;
			});
			return found;
		}

		public User Login(GameMessageRequestType type, string name, string email)
		{
			Send(type, new LidgrenServer.Tuple<User, string>(new User { Name = name, Email = email }, "secret"));
			GameMessageRespond r = Next(type == GameMessageRequestType.CreateUserRequest ? GameMessageRespondType.CreateUserRespond : GameMessageRespondType.AuthenticateUserRespond);
			Assert.True(r.IsSuccess);
			return user = r.GetMessage<User>();
		}

		public void Close() { net.Shutdown("bye"); }
	}

	static void Wait(Func done)
	{
		DateTime end = DateTime.UtcNow.AddSeconds(5);
		while (!done()) { Assert.True(DateTime.UtcNow < end, "timed out"); Thread.Sleep(1); }
	}

	static GameDataMessage Relayed(Client c, GameDataMessageType type)
	{
		GameDataMessage dc;
		do dc = c.Next(GameMessageRespondType.BroadcastRoom).GetMessage<GameDataMessage>(); while (dc.Type != type);
		return dc;
	}

	[Fact]
	public void SecondMemberJoinsGameRelaysDisconnectsAndReconnects()
	{
		GameServer server = new GameServer();
		server.Start(0, OnlineTests.FreeTcpPort());
		try
		{
			Client a = new Client(server.Port), b = new Client(server.Port);
			a.Login(GameMessageRequestType.CreateUserRequest, "Ann", "ann@example.org");
			User bob = b.Login(GameMessageRequestType.CreateUserRequest, "Bob", "bob@example.org");
			a.Send(GameMessageRequestType.CreateRoomRequest, new LidgrenServer.Tuple<Room, string>(new Room { Name = "room Ann", Creator = a.user, seed = 4242,
				humanConfig = new List<bool> { true, true, true, true } }, "pw"));
			Room room = a.Next(GameMessageRespondType.CreateRoomRespond).GetMessage<Room>();

			// Search shows the locked room; a wrong password is refused, the right one seats Bob in the next seat.
			b.Send(GameMessageRequestType.SearchRoomRequest, "ann");
			Assert.True(Assert.Single(b.Next(GameMessageRespondType.SearchRoomRespond).GetMessage<List<Room>>()).hasPassword);
			b.Send(GameMessageRequestType.JoinRoomRequest, new LidgrenServer.Tuple<Room, string>(room, "nope"));
			Assert.Equal(2, b.Next(GameMessageRespondType.JoinRoomRespond).GetMessage<LidgrenServer.Tuple<Room, int>>().Second);
			b.Send(GameMessageRequestType.JoinRoomRequest, new LidgrenServer.Tuple<Room, string>(room, "pw"));
			Assert.Equal(1, b.Next(GameMessageRespondType.JoinRoomRespond).GetMessage<LidgrenServer.Tuple<Room, int>>().First.Members[1].colorIndex);
			Assert.Equal(2, a.Next(GameMessageRespondType.UpdateRoomInfo).GetMessage<Room>().Members.Count);

			// Start: the room (with its seed) to both, then the two load phases.
			a.Send(GameMessageRequestType.StartRoomRequest, room);
			foreach (Client c in new[] { a, b })
			{
				Assert.Equal(4242, c.Next(GameMessageRespondType.StartRoomRespond).GetMessage<Room>().seed);
				c.Next(GameMessageRespondType.BeginGamePhase1);
				c.Send(GameMessageRequestType.BeginGamePhase2, room);
			}
			a.Next(GameMessageRespondType.BeginGamePhase2);
			b.Next(GameMessageRespondType.BeginGamePhase2);

			// An in-game message reaches the other member unchanged.
			a.Send(GameMessageRequestType.BroadcastRoomRequest, GameDataMessageUtil.Create(GameDataMessageType.EndTurn, (int)GameObjectType.GENERAL, 1, 0));
			GameDataMessage relayed = Relayed(b, GameDataMessageType.EndTurn);
			Assert.Equal(0, relayed.SenderPlayer);
			Assert.Equal(1, relayed.GetMessage<int>());

			// Bob drops: Ann is told which seat; Bob logs in again, hears of his game and goes back to it.
			b.Close();
			Assert.Equal(1, Relayed(a, GameDataMessageType.PlayerDisconnected).SenderPlayer);
			Client b2 = new Client(server.Port);
			b2.Login(GameMessageRequestType.AuthenticateUserRequest, null, "bob@example.org");
			Assert.Equal(room.Id, b2.Next(GameMessageRespondType.ReconnectInformation).GetMessage<Room>().Id);
			b2.Send(GameMessageRequestType.ReconnectRoomRequest, bob);
			Assert.Empty(b2.Next(GameMessageRespondType.ReconnectRoomRespond).GetMessage<Room>().MembersDisconnected);
			Assert.Equal(1, Relayed(a, GameDataMessageType.PlayerReconnected).SenderPlayer);

			// End statistics: stored, and the game's room is over.
			a.Send(GameMessageRequestType.StatisticUpdate, new LidgrenServer.Tuple<List<int>, Room>(new List<int> { 1, 0 }, room));
			Assert.Equal(new List<int> { 1, 0 }, a.Next(GameMessageRespondType.StatisticUpdate).GetMessage<List<int>>());
			Assert.Equal(new List<int> { 1, 0 }, Assert.Single(server.statistics).First);
			Assert.Empty(server.rooms);
			a.Close();
			b2.Close();
		}
		finally { server.Stop(); }
	}
}
