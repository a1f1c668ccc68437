// J25 online play against the game server stand-in, started in-process: one game client through the host's scenes,
// and raw clients (the second member, the in-game relay, disconnect and reconnect) on the server's own messages.
using System.Collections.Generic;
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
	void Until(string shown)
	{
		DateTime end = DateTime.UtcNow.AddSeconds(10);
		while (!Run("show").Contains(shown))
		{
			Assert.True(DateTime.UtcNow < end, "never shown: " + shown);
			Run("wait 0.05");
			Thread.Sleep(5);
		}
	}

	[Fact]
	public void J25_GuestCreatesRoomAndSitsInIt()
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
		Room room = Assert.Single(server.rooms);
		Assert.Equal("room Guest1", room.Name);
		Assert.Equal(room.Id, LidgrenNetworkManager.instance.currentRoom.Id);
		Assert.True(LidgrenNetworkManager.instance.IsHost());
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
	public void J25_SecondMemberJoinsGameRelaysDisconnectsAndReconnects()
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
