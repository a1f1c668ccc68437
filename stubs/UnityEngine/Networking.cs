// Stand-in for UnityEngine (Unity 4) legacy networking: Network, NetworkView (RPC by name), NetworkPlayer, MasterServer, HostData.
// Carried between programs on this machine: a server listens on its port on 127.0.0.1 and clients connect over TCP; RPCs go
// to the peers their mode or player names (a client's through the server), and what arrives runs in the player loop.
// MasterServer talks to the master server replacement (stubs/GameServer --master-port) at $GAME_MASTER_SERVER.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
	public enum NetworkConnectionError { NoError = 0, AlreadyConnectedToAnotherServer = -1, ConnectionFailed = 15 }
	public enum RPCMode { Server = 0, Others = 1, OthersBuffered = 5, All = 2, AllBuffered = 6 }
	public enum MasterServerEvent { RegistrationFailedGameName = 0, RegistrationFailedGameType, RegistrationFailedNoServer, RegistrationSucceeded, HostListReceived }

	public struct NetworkPlayer
	{
		internal int index;
		internal string id;
		internal NetworkPlayer(int index, string guid) { this.index = index; id = guid; }

		public string guid { get { return id ?? ""; } }
		public override string ToString() { return index.ToString(); }
		public static bool operator ==(NetworkPlayer a, NetworkPlayer b) { return a.index == b.index && a.guid == b.guid; }
		public static bool operator !=(NetworkPlayer a, NetworkPlayer b) { return !(a == b); }
		public override bool Equals(object o) { return o is NetworkPlayer && this == (NetworkPlayer)o; }
		public override int GetHashCode() { return guid.GetHashCode(); }
	}

	public struct NetworkMessageInfo
	{
		internal NetworkPlayer from;
		public NetworkPlayer sender { get { return from; } }
	}

	public sealed class HostData
	{
		public string gameType, gameName, comment = "", guid;
		public string[] ip;
		public int port;
	}

	public sealed class Network
	{
		static readonly List<Peer> peers = new List<Peer>(); // on the server its clients, on a client the server
		static readonly List<object[]> buffered = new List<object[]>(); // the server's buffered RPCs, for later joiners
		internal static readonly ConcurrentQueue<Action> inbox = new ConcurrentQueue<Action>(); // what arrived, for the player loop
		static TcpListener listener;
		static int nextIndex, localIndex;
		internal static int listenPort;
		static readonly string localGuid = Guid.NewGuid().ToString("N");

		public static bool isServer { get; private set; }
		public static bool isClient { get; private set; }
		public static bool isMessageQueueRunning { get; set; } = true;
		public static NetworkPlayer player { get { return new NetworkPlayer(isClient ? localIndex : 0, localGuid); } }
		public static NetworkPlayer[] connections { get { return peers.Select(p => p.player).ToArray(); } }

		public static bool HavePublicAddress() { return false; }
		public static void SetSendingEnabled(int group, bool enabled) { }

		// Listens on 127.0.0.1:listenPort; a client that says hello becomes the next player (1, 2 ...).
		public static NetworkConnectionError InitializeServer(int connections, int listenPort, bool useNat)
		{
			if (isServer || isClient) return NetworkConnectionError.AlreadyConnectedToAnotherServer;
			TcpListener l = listener = new TcpListener(IPAddress.Loopback, Network.listenPort = listenPort);
			l.Start();
			new Thread(() => { try { for (;;) new Peer(l.AcceptTcpClient()); } catch (Exception) { } }) { IsBackground = true }.Start();
			isServer = true;
			nextIndex = 1;
			Notify("OnServerInitialized", null);
			return NetworkConnectionError.NoError;
		}

		// Connects to the host's address; the host becomes this client's one connection (player 0).
		public static NetworkConnectionError Connect(HostData hostData)
		{
			if (isServer || isClient) return NetworkConnectionError.AlreadyConnectedToAnotherServer;
			Peer server;
			try { server = new Peer(new TcpClient(hostData.ip[0], hostData.port)) { player = new NetworkPlayer(0, hostData.guid) }; }
			catch (SocketException) { return NetworkConnectionError.ConnectionFailed; }
			isClient = true;
			peers.Add(server);
			server.Send("hello", localGuid);
			return NetworkConnectionError.NoError;
		}

		public static void Disconnect()
		{
			bool wasClient = isClient;
			Close();
			if (wasClient) Notify("OnDisconnectedFromServer", null);
		}

		static void Close()
		{
			if (listener != null) listener.Stop();
			listener = null;
			foreach (Peer p in peers) p.Close();
			peers.Clear();
			buffered.Clear();
			isServer = isClient = false;
		}

		// Test hook (through PlayerLoop.Reset): back to the unconnected state, this host off the master server.
		internal static void Reset() { Close(); isMessageQueueRunning = true; inbox.Clear(); MasterServer.Reset(); }

		// Player loop: what arrived from peers and the master server runs on the main thread while the queue runs.
		internal static void Pump() { Action a; while (isMessageQueueRunning && inbox.TryDequeue(out a)) a(); }

		// A message from a peer: a client's hello, the server's welcome, an RPC; null when the connection closed.
		static void Receive(Peer p, object[] m)
		{
			if (m == null)
			{
				if (!peers.Remove(p)) return;
				if (isServer) Notify("OnPlayerDisconnected", p.player);
				else Disconnect();
			}
			else if ((string)m[0] == "hello")
			{
				if (!isServer) { p.Close(); return; }
				p.player = new NetworkPlayer(nextIndex++, (string)m[1]);
				peers.Add(p);
				p.Send("welcome", p.player.index);
				foreach (object[] b in buffered) p.Send(b);
				Notify("OnPlayerConnected", p.player);
			}
			else if (!peers.Contains(p)) return;
			else if ((string)m[0] == "welcome") { localIndex = (int)m[1]; Notify("OnConnectedToServer", null); }
			else if (isServer) Route(m);
			else NetworkView.Deliver(m);
		}

		// An RPC ("rpc", view, name, sender index, sender guid, mode or -1, target player or -1, args ...) on its way: a client
		// sends it to the server; the server runs a client's that names it, passes it to the clients it names (never back to
		// its sender) and keeps a buffered one for later joiners.
		internal static void Send(object[] m)
		{
			if (!isServer) { foreach (Peer p in peers) p.Send(m); return; }
			Route(m);
		}

		static void Route(object[] m)
		{
			int from = (int)m[3], mode = (int)m[5], to = (int)m[6];
			bool others = mode != -1 && mode != (int)RPCMode.Server;
			if (from != 0 && to <= 0) NetworkView.Deliver(m);
			foreach (Peer p in peers) if (p.player.index == to || others && p.player.index != from) p.Send(m);
			if (mode == (int)RPCMode.OthersBuffered || mode == (int)RPCMode.AllBuffered) buffered.Add(m);
		}

		// Unity's network messages go to every script of every active object.
		internal static void Notify(string message, object arg)
		{
			foreach (GameObject g in Object.FindObjectsOfType(typeof(GameObject))) g.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
		}

		// One TCP connection to another program; its messages are arrays of strings, ints, bools and floats.
		sealed class Peer
		{
			internal NetworkPlayer player;
			readonly TcpClient tcp;
			readonly BinaryWriter w;

			internal Peer(TcpClient tcp)
			{
				this.tcp = tcp;
				w = new BinaryWriter(tcp.GetStream());
				new Thread(Read) { IsBackground = true }.Start();
			}

			void Read()
			{
				BinaryReader r = new BinaryReader(tcp.GetStream());
				try
				{
					for (;;)
					{
						object[] m = new object[r.ReadInt32()];
						for (int i = 0; i < m.Length; i++)
							switch (r.ReadChar())
							{
								case 'i': m[i] = r.ReadInt32(); break;
								case 'b': m[i] = r.ReadBoolean(); break;
								case 'f': m[i] = r.ReadSingle(); break;
								default: m[i] = r.ReadString(); break;
							}
						inbox.Enqueue(() => Receive(this, m));
					}
				}
				catch (Exception) { inbox.Enqueue(() => Receive(this, null)); }
			}

			internal void Send(params object[] m)
			{
				w.Write(m.Length);
				foreach (object o in m)
				{
					if (o is int) { w.Write('i'); w.Write((int)o); }
					else if (o is bool) { w.Write('b'); w.Write((bool)o); }
					else if (o is float) { w.Write('f'); w.Write((float)o); }
					else { w.Write('s'); w.Write((string)o); }
				}
				w.Flush();
			}

			internal void Close() { tcp.Close(); }
		}
	}

	public sealed class NetworkView : Behaviour
	{
		public void RPC(string name, RPCMode mode, params object[] args)
		{
			if (mode == RPCMode.All || mode == RPCMode.AllBuffered || mode == RPCMode.Server && Network.isServer) Receive(Network.player, name, args);
			if (mode != RPCMode.Server || Network.isClient) Network.Send(Message(name, (int)mode, -1, args));
		}

		public void RPC(string name, NetworkPlayer target, params object[] args)
		{
			if (target == Network.player) Receive(Network.player, name, args);
			else Network.Send(Message(name, -1, target.index, args));
		}

		object[] Message(string name, int mode, int to, object[] args)
		{
			return new object[] { "rpc", gameObject.name, name, Network.player.index, Network.player.guid, mode, to }.Concat(args).ToArray();
		}

		// An RPC from another program runs on the view of the same object name.
		internal static void Deliver(object[] m)
		{
			foreach (NetworkView v in Object.FindObjectsOfType(typeof(NetworkView)))
				if (v.name == (string)m[1]) { v.Receive(new NetworkPlayer((int)m[3], (string)m[4]), (string)m[2], m.Skip(7).ToArray()); return; }
		}

		// Runs the named RPC on this object's scripts as sent by sender; a trailing NetworkMessageInfo parameter gets it.
		void Receive(NetworkPlayer sender, string name, object[] args)
		{
			bool got = false;
			foreach (var b in GetComponents<MonoBehaviour>())
				foreach (var m in b.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				{
					if (m.Name != name) continue;
					var ps = m.GetParameters();
					object[] a = args ?? new object[0];
					if (ps.Length == a.Length + 1 && ps[ps.Length - 1].ParameterType == typeof(NetworkMessageInfo))
					{
						Array.Resize(ref a, a.Length + 1);
						a[a.Length - 1] = new NetworkMessageInfo { from = sender };
					}
					if (ps.Length != a.Length) continue;
					got = true;
					try { m.Invoke(b, BindingFlags.DoNotWrapExceptions, null, a, null); }
					catch (Exception e) { Console.Error.WriteLine(e); }
					break;
				}
			if (!got) Console.Error.WriteLine("RPC call failed because the function '" + name + "' does not exist in any script attached to '" + gameObject.name + "'");
		}
	}

	// Client of the master server replacement at $GAME_MASTER_SERVER (default 127.0.0.1:23466): a registered host stays
	// listed while its connection lasts; a host list request gets the hosts of the game type. Events come in a later frame.
	public sealed class MasterServer
	{
		static TcpClient registration;
		static HostData[] polled = new HostData[0];

		public static void RegisterHost(string gameTypeName, string gameName, string comment = "")
		{
			MasterServerEvent e = MasterServerEvent.RegistrationSucceeded;
			if (!Network.isServer) e = MasterServerEvent.RegistrationFailedNoServer;
			else if (string.IsNullOrEmpty(gameTypeName)) e = MasterServerEvent.RegistrationFailedGameType;
			else if (string.IsNullOrEmpty(gameName)) e = MasterServerEvent.RegistrationFailedGameName;
			else
			{
				UnregisterHost();
				try { Ask(string.Join("\t", "register", gameTypeName, gameName, comment, Network.player.guid, Network.listenPort), true); }
				catch (Exception x) when (x is SocketException || x is IOException) { e = MasterServerEvent.RegistrationFailedNoServer; }
			}
			Network.inbox.Enqueue(() => Network.Notify("OnMasterServerEvent", e));
		}

		public static void UnregisterHost() { if (registration != null) registration.Close(); registration = null; }

		public static void RequestHostList(string gameTypeName)
		{
			List<HostData> found = new List<HostData>();
			try
			{
				foreach (string[] f in Ask("list\t" + gameTypeName, false).Select(l => l.Split('\t')))
					found.Add(new HostData { gameType = f[0], gameName = f[1], comment = f[2], guid = f[3], ip = new[] { f[4] }, port = int.Parse(f[5]) });
			}
			catch (Exception x) when (x is SocketException || x is IOException) { Debug.LogError("Failed to connect to master server: " + x.Message); return; }
			Network.inbox.Enqueue(() => { polled = found.ToArray(); Network.Notify("OnMasterServerEvent", MasterServerEvent.HostListReceived); });
		}

		public static HostData[] PollHostList() { return (HostData[])polled.Clone(); }

		internal static void Reset() { UnregisterHost(); polled = new HostData[0]; }

		// One request line; the answer is lines up to an empty one. A registration keeps its connection open.
		static List<string> Ask(string request, bool register)
		{
			string[] at = (Environment.GetEnvironmentVariable("GAME_MASTER_SERVER") ?? "127.0.0.1:23466").Split(':');
			TcpClient c = new TcpClient(at[0], int.Parse(at[1]));
			StreamWriter w = new StreamWriter(c.GetStream());
			w.WriteLine(request);
			w.Flush();
			StreamReader r = new StreamReader(c.GetStream());
			List<string> lines = new List<string>();
			for (string l; (l = r.ReadLine()) != ""; ) lines.Add(l ?? throw new IOException("the master server closed the connection"));
			if (register) registration = c; else c.Close();
			return lines;
		}
	}
}
