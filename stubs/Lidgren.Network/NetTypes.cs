// Stand-in for Lidgren.Network: configuration, enums, NetClient and NetUtility.
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;

namespace Lidgren.Network
{
	public class NetPeerConfiguration
	{
		public NetPeerConfiguration(string appIdentifier) { AppIdentifier = appIdentifier; }
		public string AppIdentifier { get; private set; }
		public bool AutoFlushSendQueue { get; set; } = true; // sends always go out at once
		public bool AcceptIncomingConnections { get; set; }
		public int Port { get; set; } // 0 = any free port
	}

	public enum NetIncomingMessageType { VerboseDebugMessage, DebugMessage, WarningMessage, ErrorMessage, StatusChanged, Data, DiscoveryRequest, DiscoveryResponse }
	/// <summary>
	/// A connection goes straight to Connected or Disconnected here, without Lidgren's in-between
	/// statuses such as InitiatedConnect or Disconnecting.
	/// </summary>
	public enum NetConnectionStatus { None, Connected, Disconnected }
	public enum NetDeliveryMethod { ReliableOrdered }
	public enum NetSendResult { FailedNotConnected, Sent }

	public class NetClient : NetPeer
	{
		public NetClient(NetPeerConfiguration config) : base(config) { }

		public NetSendResult SendMessage(NetOutgoingMessage msg, NetDeliveryMethod method)
		{
			var list = Connections;
			return list.Count == 0 ? NetSendResult.FailedNotConnected : list[0].SendMessage(msg, method, 0);
		}
	}

	public static class NetUtility
	{
		// True when ip is loopback or one of this machine's interface addresses.
		public static bool IsLocalIpAddress(string ip)
		{
			IPAddress a;
			return IPAddress.TryParse(ip, out a) && (IPAddress.IsLoopback(a) || NetworkInterface.GetAllNetworkInterfaces()
				.SelectMany(n => n.GetIPProperties().UnicastAddresses).Any(u => u.Address.Equals(a)));
		}
	}
}
