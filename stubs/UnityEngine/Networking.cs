// Stand-in for UnityEngine (Unity 4) legacy networking: Network, NetworkView (RPC by name), NetworkPlayer, MasterServer, HostData.
// In-process: this program is one peer; RPCs meant for this peer run at once, those for remote peers are dropped.
// Remote peers exist only as the host makes them (Network.AddRemotePlayer/RemoveRemotePlayer, NetworkView.Receive).
using System;
using System.Collections.Generic;
using System.Reflection;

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
	}

	public sealed class Network
	{
		static readonly List<NetworkPlayer> remote = new List<NetworkPlayer>();
		static int nextIndex = 1;
		static readonly string localGuid = Guid.NewGuid().ToString("N");

		public static bool isServer { get; private set; }
		public static bool isClient { get; private set; }
		public static bool isMessageQueueRunning { get; set; } = true;
		public static NetworkPlayer player { get { return new NetworkPlayer(isClient ? localIndex : 0, localGuid); } }
		public static NetworkPlayer[] connections { get { return remote.ToArray(); } }
		static int localIndex;

		public static bool HavePublicAddress() { return false; }
		public static void SetSendingEnabled(int group, bool enabled) { }

		public static NetworkConnectionError InitializeServer(int connections, int listenPort, bool useNat)
		{
			if (isServer || isClient) return NetworkConnectionError.AlreadyConnectedToAnotherServer;
			isServer = true;
			Notify("OnServerInitialized", null);
			return NetworkConnectionError.NoError;
		}

		// Joins the host in-process: the host becomes this client's one connection (player 0).
		public static NetworkConnectionError Connect(HostData hostData)
		{
			if (isServer || isClient) return NetworkConnectionError.AlreadyConnectedToAnotherServer;
			if (hostData == null || hostData.guid == localGuid) return NetworkConnectionError.ConnectionFailed;
			isClient = true;
			localIndex = nextIndex++;
			remote.Add(new NetworkPlayer(0, hostData.guid));
			Notify("OnConnectedToServer", null);
			return NetworkConnectionError.NoError;
		}

		public static void Disconnect()
		{
			bool wasClient = isClient;
			isServer = isClient = false;
			remote.Clear();
			if (wasClient) Notify("OnDisconnectedFromServer", null);
		}

		// Host hooks: a remote client joins or leaves this server (OnPlayerConnected/OnPlayerDisconnected are sent).
		public static NetworkPlayer AddRemotePlayer(string guid)
		{
			var p = new NetworkPlayer(nextIndex++, guid);
			remote.Add(p);
			Notify("OnPlayerConnected", p);
			return p;
		}
		public static void RemoveRemotePlayer(NetworkPlayer p) { if (remote.Remove(p)) Notify("OnPlayerDisconnected", p); }

		// Host/test hook: back to the unconnected state with an empty master server.
		public static void Reset() { isServer = isClient = false; remote.Clear(); isMessageQueueRunning = true; MasterServer.hosts.Clear(); MasterServer.ClearHostList(); }

		// Unity's network messages go to every script of every active object.
		internal static void Notify(string message, object arg)
		{
			foreach (GameObject g in Object.FindObjectsOfType(typeof(GameObject))) g.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
		}
	}

	public sealed class NetworkView : Behaviour
	{
		public void RPC(string name, RPCMode mode, params object[] args)
		{
			bool here = mode == RPCMode.All || mode == RPCMode.AllBuffered || (mode == RPCMode.Server && Network.isServer);
			if (here) Receive(Network.player, name, args);
		}

		public void RPC(string name, NetworkPlayer target, params object[] args)
		{
			if (target == Network.player) Receive(Network.player, name, args);
		}

		// Runs the named RPC on this object's scripts as sent by sender; a trailing NetworkMessageInfo parameter gets it. Host hook for remote senders.
		public void Receive(NetworkPlayer sender, string name, params object[] args)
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

	// In-process master server: the hosts registered here (by this peer or the host program) and the last list requested.
	public sealed class MasterServer
	{
		public static readonly List<HostData> hosts = new List<HostData>(); // host hook: add remote hosts here
		static HostData[] polled = new HostData[0];

		public static void RegisterHost(string gameTypeName, string gameName, string comment = "")
		{
			MasterServerEvent e;
			if (!Network.isServer) e = MasterServerEvent.RegistrationFailedNoServer;
			else if (string.IsNullOrEmpty(gameTypeName)) e = MasterServerEvent.RegistrationFailedGameType;
			else if (string.IsNullOrEmpty(gameName)) e = MasterServerEvent.RegistrationFailedGameName;
			else
			{
				UnregisterHost();
				hosts.Add(new HostData { gameType = gameTypeName, gameName = gameName, comment = comment, guid = Network.player.guid });
				e = MasterServerEvent.RegistrationSucceeded;
			}
			Network.Notify("OnMasterServerEvent", e);
		}

		public static void UnregisterHost() { string me = Network.player.guid; hosts.RemoveAll(h => h.guid == me); }

		public static void RequestHostList(string gameTypeName)
		{
			polled = hosts.FindAll(h => h.gameType == gameTypeName).ToArray();
			Network.Notify("OnMasterServerEvent", MasterServerEvent.HostListReceived);
		}

		public static HostData[] PollHostList() { return (HostData[])polled.Clone(); }
		public static void ClearHostList() { polled = new HostData[0]; }
	}
}
