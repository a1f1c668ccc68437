// Stand-in for Lidgren.Network: one connection; reliable ordered data by sequence number, ack and resend; connect
// retries, pings and a timeout with Lidgren's default intervals.
using System;
using System.Collections.Generic;
using System.Net;

namespace Lidgren.Network
{
	public class NetConnection
	{
		readonly NetPeer m_peer;
		readonly Dictionary<int, byte[]> m_unacked = new Dictionary<int, byte[]>(); // seq -> payload
		readonly Dictionary<int, byte[]> m_early = new Dictionary<int, byte[]>();   // receive thread only
		int m_nextSend, m_nextRecv, m_attempts;
		long m_sent, m_heard = Environment.TickCount64; // ms: last connect or ping sent, last packet heard
		const int ResendHandshakeInterval = 3000, MaximumHandshakeAttempts = 5, PingInterval = 4000, ConnectionTimeout = 25000;
		internal byte[] Hail; // the connect packet, while this end connects

		internal NetConnection(NetPeer peer, IPEndPoint remote) { m_peer = peer; RemoteEndPoint = remote; }

		public IPEndPoint RemoteEndPoint { get; private set; }

		public NetSendResult SendMessage(NetOutgoingMessage msg, NetDeliveryMethod method, int sequenceChannel)
		{
			byte[] payload = msg.Data.ToArray();
			int seq;
			lock (m_unacked) { seq = m_nextSend++; m_unacked[seq] = payload; }
			m_peer.SendRaw(RemoteEndPoint, NetPeer.PData, seq, payload);
			return NetSendResult.Sent;
		}

		public void Disconnect(string byeMessage)
		{
			byte[] reason = NetOutgoingMessage.Str(byeMessage);
			m_peer.SendRaw(RemoteEndPoint, NetPeer.PBye, 0, reason);
			m_peer.Drop(this, reason);
		}

		internal void Resend()
		{
			lock (m_unacked)
				foreach (var kv in m_unacked) m_peer.SendRaw(RemoteEndPoint, NetPeer.PData, kv.Key, kv.Value);
		}

		// While connecting: the connect packet now and again every interval; after the last attempt it is given up.
		internal void Handshake()
		{
			if (Environment.TickCount64 - m_sent < ResendHandshakeInterval) return;
			if (m_attempts++ == MaximumHandshakeAttempts)
				m_peer.Drop(this, NetOutgoingMessage.Str("Failed to establish connection - no response from remote host"));
			else Send(NetPeer.PConnect, Hail);
		}

		// Connected: unacked data again, a ping every interval, and the end once the other end has been silent too long.
		internal void Heartbeat()
		{
			Resend();
			if (Environment.TickCount64 - m_heard > ConnectionTimeout) m_peer.Drop(this, NetOutgoingMessage.Str("Connection timed out"));
			else if (Environment.TickCount64 - m_sent >= PingInterval) Send(NetPeer.PPing, new byte[0]);
		}

		void Send(byte kind, byte[] payload) { m_sent = Environment.TickCount64; m_peer.SendRaw(RemoteEndPoint, kind, 0, payload); }

		internal void Heard() { m_heard = Environment.TickCount64; }

		internal void Acked(int seq) { lock (m_unacked) m_unacked.Remove(seq); }

		internal void Received(int seq, byte[] payload)
		{
			m_peer.SendRaw(RemoteEndPoint, NetPeer.PAck, seq, new byte[0]);
			if (seq < m_nextRecv) return;
			m_early[seq] = payload;
			byte[] next;
			while (m_early.Remove(m_nextRecv, out next)) { m_nextRecv++; m_peer.Enqueue(NetIncomingMessageType.Data, next, RemoteEndPoint); }
		}
	}
}
