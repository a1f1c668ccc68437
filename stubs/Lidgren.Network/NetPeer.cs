// Stand-in for Lidgren.Network: a peer on one UDP socket bound to 127.0.0.1, with a receive thread,
// a thread-safe incoming queue and a 100 ms timer that resends connects and data, pings, and gives up on
// connects and connections as Lidgren's defaults do. Packet: [kind byte][int32 seq][payload].
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace Lidgren.Network
{
	public class NetPeer
	{
		internal const byte PConnect = 1, PAccept = 2, PData = 3, PAck = 4, PBye = 5, PDiscoveryResponse = 6, PDiscoveryRequest = 7, PPing = 8;

		readonly NetPeerConfiguration m_config;
		readonly ConcurrentQueue<NetIncomingMessage> m_incoming = new ConcurrentQueue<NetIncomingMessage>();
		List<NetConnection> m_connections = new List<NetConnection>(); // replaced, never changed in place
		protected Dictionary<IPEndPoint, NetConnection> m_handshakes = new Dictionary<IPEndPoint, NetConnection>();
		SendOrPostCallback m_callback;
		SynchronizationContext m_context;
		Socket m_socket;
		Timer m_timer;
		volatile bool m_closed;

		public NetPeer(NetPeerConfiguration config) { m_config = config; }

		public int Port { get; private set; }
		public List<NetConnection> Connections { get { return m_connections; } }
		public int ConnectionsCount { get { return m_connections.Count; } }

		public void Start()
		{
			m_socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
			m_socket.Bind(new IPEndPoint(IPAddress.Loopback, m_config.Port));
			Port = ((IPEndPoint)m_socket.LocalEndPoint).Port;
			new Thread(ReceiveLoop) { IsBackground = true }.Start();
			m_timer = new Timer(_ =>
			{
				lock (m_handshakes) foreach (var h in new List<NetConnection>(m_handshakes.Values)) h.Handshake();
				foreach (var c in m_connections) c.Heartbeat();
			}, null, 100, 100);
		}

		// Not used by the game (its client never stops); closes the socket and stops the threads.
		public void Shutdown(string bye)
		{
			foreach (var c in m_connections) c.Disconnect(bye);
			m_closed = true;
			m_timer.Dispose();
			m_socket.Close();
		}

		public NetIncomingMessage ReadMessage() { NetIncomingMessage m; return m_incoming.TryDequeue(out m) ? m : null; }
		public NetIncomingMessage PeekMessage() { NetIncomingMessage m; return m_incoming.TryPeek(out m) ? m : null; }
		/// <summary>
		/// Does nothing, because messages are not pooled here; Lidgren returns the message to its
		/// pool for reuse.
		/// </summary>
		public void Recycle(NetIncomingMessage msg) { }

		public NetOutgoingMessage CreateMessage(string content) { var m = new NetOutgoingMessage(); m.Write(content); return m; }
		/// <summary>
		/// The capacity is ignored, and the stream grows as it is written.
		/// </summary>
		public NetOutgoingMessage CreateMessage(int initialCapacity) { return new NetOutgoingMessage(); }

		public void RegisterReceivedCallback(SendOrPostCallback callback)
		{
			m_context = SynchronizationContext.Current ?? new SynchronizationContext();
			m_callback = callback;
		}

		public NetConnection Connect(string host, int port, NetOutgoingMessage hailMessage)
		{
			// Only "localhost" or an IP literal works here, whereas Lidgren resolves other host
			// names too.
			return Connect(new IPEndPoint(host == "localhost" ? IPAddress.Loopback : IPAddress.Parse(host), port), hailMessage);
		}

		public virtual NetConnection Connect(IPEndPoint remoteEndPoint, NetOutgoingMessage hailMessage)
		{
			var p = new NetOutgoingMessage();
			p.Write(m_config.AppIdentifier);
			p.Write(hailMessage.Data.ToArray());
			NetConnection c;
			lock (m_handshakes) // one connection per endpoint: hand back the one there is
			{
				if ((c = Find(remoteEndPoint)) != null || m_handshakes.TryGetValue(remoteEndPoint, out c)) return c;
				m_handshakes[remoteEndPoint] = c = new NetConnection(this, remoteEndPoint) { Hail = p.Data.ToArray() };
				c.Handshake();
			}
			return c;
		}

		/// <summary>
		/// Does nothing, because every send goes out at once; in Lidgren it pushes out queued
		/// messages when AutoFlushSendQueue is off.
		/// </summary>
		public void FlushSendQueue() { }

		public void SendMessage(NetOutgoingMessage msg, IList<NetConnection> recipients, NetDeliveryMethod method, int sequenceChannel)
		{
			foreach (var c in recipients) c.SendMessage(msg, method, sequenceChannel);
		}

		// Asks the peer at host:port who it is; it gets a DiscoveryRequest message.
		public bool DiscoverKnownPeer(string host, int serverPort)
		{
			// Unlike Lidgren, the host must be an IP literal (Parse throws otherwise), and the
			// result is always true.
			SendRaw(new IPEndPoint(IPAddress.Parse(host), serverPort), PDiscoveryRequest, 0, new byte[0]);
			return true;
		}

		public void SendDiscoveryResponse(NetOutgoingMessage msg, IPEndPoint recipient)
		{
			SendRaw(recipient, PDiscoveryResponse, 0, msg.Data.ToArray());
		}

		protected void LogWarning(string message)
		{
			Enqueue(NetIncomingMessageType.WarningMessage, NetOutgoingMessage.Str(message), null);
		}

		internal void SendRaw(IPEndPoint to, byte kind, int seq, byte[] payload)
		{
			var packet = new byte[5 + payload.Length];
			packet[0] = kind;
			BitConverter.GetBytes(seq).CopyTo(packet, 1);
			payload.CopyTo(packet, 5);
			try { m_socket.SendTo(packet, to); }
			catch (SocketException) { }
			catch (ObjectDisposedException) { }
		}

		internal void Enqueue(NetIncomingMessageType type, byte[] body, IPEndPoint sender)
		{
			m_incoming.Enqueue(new NetIncomingMessage(type, body, sender));
			if (m_callback != null) m_context.Post(m_callback, this);
		}

		void Status(NetConnection c, NetConnectionStatus status, byte[] reason)
		{
			var body = new byte[1 + reason.Length];
			body[0] = (byte)status;
			reason.CopyTo(body, 1);
			Enqueue(NetIncomingMessageType.StatusChanged, body, c.RemoteEndPoint);
		}

		void Add(NetConnection c)
		{
			lock (m_handshakes)
			{
				if (!m_handshakes.Remove(c.RemoteEndPoint) && Find(c.RemoteEndPoint) != null) return;
				m_connections = new List<NetConnection>(m_connections) { c };
			}
			c.Heard();
			Status(c, NetConnectionStatus.Connected, NetOutgoingMessage.Str("Connected"));
		}

		internal void Drop(NetConnection c, byte[] reason)
		{
			bool had;
			lock (m_handshakes)
			{
				var list = new List<NetConnection>(m_connections);
				had = list.Remove(c) | m_handshakes.Remove(c.RemoteEndPoint);
				m_connections = list;
			}
			if (had) Status(c, NetConnectionStatus.Disconnected, reason);
		}

		NetConnection Find(IPEndPoint ep)
		{
			foreach (var c in m_connections) if (c.RemoteEndPoint.Equals(ep)) return c;
			return null;
		}

		void ReceiveLoop()
		{
			var buf = new byte[65536];
			while (true)
			{
				EndPoint from = new IPEndPoint(IPAddress.Any, 0);
				int n;
				try { n = m_socket.ReceiveFrom(buf, ref from); }
				catch (SocketException) when (!m_closed) { continue; }
				catch { return; }
				if (n < 5) continue;
				var ep = (IPEndPoint)from;
				int seq = BitConverter.ToInt32(buf, 1);
				var payload = new byte[n - 5];
				Array.Copy(buf, 5, payload, 0, payload.Length);
				NetConnection c = Find(ep);
				if (c != null) c.Heard(); // any packet (a ping is nothing more)
				switch (buf[0])
				{
					case PConnect:
						if (c == null && (!m_config.AcceptIncomingConnections
							|| new NetIncomingMessage(0, payload, ep).ReadString() != m_config.AppIdentifier)) break;
						if (c == null) Add(new NetConnection(this, ep));
						SendRaw(ep, PAccept, 0, new byte[0]);
						break;
					case PAccept:
						NetConnection h;
						lock (m_handshakes) m_handshakes.TryGetValue(ep, out h);
						if (h != null) Add(h);
						break;
					case PData: if (c != null) c.Received(seq, payload); break;
					case PAck: if (c != null) c.Acked(seq); break;
					case PBye: if (c != null) Drop(c, payload); break;
					// Discovery messages reach the queue whether or not they were enabled, unlike
					// Lidgren, which delivers them only after EnableMessageType on the
					// configuration.
					case PDiscoveryRequest: Enqueue(NetIncomingMessageType.DiscoveryRequest, payload, ep); break;
					case PDiscoveryResponse: Enqueue(NetIncomingMessageType.DiscoveryResponse, payload, ep); break;
				}
			}
		}
	}
}
