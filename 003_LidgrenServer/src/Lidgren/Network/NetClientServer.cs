/*
 * Turns a Lidgren peer into a mesh node that accepts incoming connections and also dials out. When
 * a connection reaches Connected, SendFriendsInfo sends a "^FI^" list of this peer's remote
 * endpoints to the newest connection. The receiver's ExecuteSpecialMessage parses that list and
 * connects to every endpoint it isn't already linked to. Discovery requests are answered with the
 * peer's Type string, and discovery responses carrying the Initiator string are collected in
 * InitiatorKnown.
 */
using System.Collections.Generic;
using System.Net;
using System.Threading;
using System;


namespace Lidgren.Network
{
	public class NetClientServer: NetPeer
	{
		
		// type could be Initiator or Follower
		public string Type;
		
		// This list will contain initaitor's ip address that has been discovered during a discovery request.
		public List<IPEndPoint> InitiatorKnown = new List<IPEndPoint>();
		
		/// <summary>
		/// Type is the text sent back in discovery responses, and receivers compare it with
		/// NetClientServerType.Initiator.
		/// </summary>
		public NetClientServer(NetPeerConfiguration config, string type) : base(config) {
			this.Type = type;
			
			config.AcceptIncomingConnections = true;
			
			// The callback is registered only when a SynchronizationContext exists; otherwise the
			// owner must pass messages to precheckMessage itself.
			if (SynchronizationContext.Current != null)
				RegisterReceivedCallback(GotMessage);
		}

		public NetClientServer(NetPeerConfiguration config) : base(config) {

			config.AcceptIncomingConnections = true;
			
			if (SynchronizationContext.Current != null)
				RegisterReceivedCallback(GotMessage);
		}


		public bool ExecuteSpecialMessage(string msg) {

			if (msg.Length > 4 && msg.Substring(0, 4).Equals("^FI^")) {

				string remains = msg.Substring(4);

				char[] delemiter = { ' ' };
				char[] delemiter2 = { ':' };

				string[] hostAndPort;
				string[] address_and_port;
				string ip;
				int port;

				string[] list = remains.Split(delemiter);
				for (int i = 0; i < list.Length; i++) {
					// Tokens that don't split into exactly two parts are skipped, so an IPv6
					// endpoint with its extra colons is ignored.
					hostAndPort = list[i].Split(delemiter2);
					if (hostAndPort.Length != 2)
						continue;
					ip = hostAndPort[0];
					IPAddress address;
					if (!IPAddress.TryParse(ip, out address))
						continue;
					if (!int.TryParse(hostAndPort[1], out port) || port < IPEndPoint.MinPort || port > IPEndPoint.MaxPort)
						continue;

					// If this peer's ip is 127.0.0.1 and the port is the same then skip this 
					if (NetUtility.IsLocalIpAddress(ip) && port == this.Port)
						continue;

					// check to see if already connected otherwise skip
					bool foundOne = false;
					foreach (NetConnection nc in this.Connections) {
						Console.WriteLine(list[i] + " " + nc.RemoteEndPoint.ToString());
						// This is an exact text match between the token and
						// RemoteEndPoint.ToString(), so a differently formatted address counts as
						// not connected.
						if (list[i].Equals(nc.RemoteEndPoint.ToString()))
							foundOne = true;
					}

					if (!foundOne) {
						Console.WriteLine("[" + ip + ":" + port + "]Trying to connect to " + ip + " at port " + port);
						NetOutgoingMessage hailMessage = this.CreateMessage("This is the hail message");
						this.Connect(ip, port, hailMessage);
					} 
				}
				return true;

			} 

			// "^DC^" is recognised and reported as handled, but it triggers no action.
			if (msg.Length > 4 && msg.Substring(0, 4).Equals("^DC^")) {
				return true;
			}
			
			return false;
		}

		
		private void GotMessage(object peer) {
			
			var im = this.PeekMessage();
			if (im != null)
				precheckMessage(im);
		}

		public void precheckMessage(NetIncomingMessage im) {
			switch (im.MessageType) {
				
				case NetIncomingMessageType.StatusChanged:
				case NetIncomingMessageType.VerboseDebugMessage:
				case NetIncomingMessageType.DebugMessage:
				case NetIncomingMessageType.WarningMessage:
				case NetIncomingMessageType.ErrorMessage:
					
					// For StatusChanged, the first byte is the new connection status, and only
					// Connected triggers sharing the friend list.
					var status = (NetConnectionStatus)im.PeekByte();
					if (status == NetConnectionStatus.Connected) {
						SendFriendsInfo();
					}

					break;
				
				case NetIncomingMessageType.DiscoveryRequest:
					// make sure that the discovery request doesn't originate from the same server
					if (NetUtility.IsLocalIpAddress(im.SenderEndPoint.Address.ToString()) && im.SenderEndPoint.Port == this.Port)
						break;
					NetOutgoingMessage response = this.CreateMessage(Type);
					this.SendDiscoveryResponse(response, im.SenderEndPoint);
					break;

				case NetIncomingMessageType.DiscoveryResponse:
					
					string peerType = im.PeekString();
					
					// Contains keeps each initiator endpoint listed once, however many responses
					// it sends.
					if (peerType == NetClientServerType.Initiator && !InitiatorKnown.Contains(im.SenderEndPoint)) 
						InitiatorKnown.Add(im.SenderEndPoint);
					
					break;

				// other messages
				case NetIncomingMessageType.Data:

					string msg = im.PeekString();

					if (msg.Length > 4 && msg.Substring(0, 4).Equals("^FI^")) {

						if (this.ExecuteSpecialMessage(msg))
							break;
					}
					break;
			}
		}

		public override NetConnection Connect(System.Net.IPEndPoint remoteEndPoint, NetOutgoingMessage hailMessage) {
			
			return base.Connect(remoteEndPoint, hailMessage);
		}

		public void Disconnect(string byeMessage) {

			// foreach connection in connections disconnect
			foreach (NetConnection nc in this.Connections) {
				
				if (nc == null) {
					// A null entry falls back to pending handshakes, and the method returns after
					// handling the first one.
					lock (m_handshakes) {
						if (m_handshakes.Count > 0) {
							foreach (KeyValuePair<System.Net.IPEndPoint, NetConnection> kvp in m_handshakes)
								kvp.Value.Disconnect(byeMessage);

							return;
						}
					}
				
					LogWarning("Disconnect requested when not connected!");
					return;
				}
				
				// send message and disconnect from engine level
				nc.Disconnect(byeMessage);

			}
		}

		// overload method
		public NetSendResult SendMessage(NetConnection netConnection, NetOutgoingMessage msg, NetDeliveryMethod method) {

			return netConnection.SendMessage(msg, method, 0);
		}

		
		// overload method
		public void SendMessageToAll(NetOutgoingMessage msg, NetDeliveryMethod method) {
			
			this.SendMessage(msg, this.Connections, method, 0);
		}


		public void SendFriendsInfo() {

			string s = "^FI^";
			foreach(NetConnection nc in this.Connections) {
				string remoteEndPoint = nc.RemoteEndPoint.ToString();
				// The ternary leaves no space directly after the "^FI^" prefix, so the receiver's
				// split yields no empty first token.
				s = (s.Length > 4) ? s + " " + remoteEndPoint : s + remoteEndPoint;
			}
			System.Console.WriteLine(s);
			NetOutgoingMessage message = this.CreateMessage(s);
			// The list goes only to the last connection, which is normally the one that just
			// connected, and it is flushed at once. With zero connections nothing is sent.
			if (this.ConnectionsCount > 0) {
				this.SendMessage(this.Connections[this.ConnectionsCount-1], message, NetDeliveryMethod.ReliableOrdered);
				this.FlushSendQueue();
			}
		}

	}
}
