// Stand-in for Lidgren.Network: one connection; reliable ordered data by sequence number, ack and resend.
using System.Collections.Generic;
using System.Net;

namespace Lidgren.Network
{
	public class NetConnection
	{
		readonly NetPeer m_peer;
		readonly Dictionary<int, byte[]> m_unacked = new Dictionary<int, byte[]>(); // seq -> payload
		readonly Dictionary<int, byte[]> m_early = new Dictionary<int, byte[]>();   // receive thread only
		int m_nextSend, m_nextRecv;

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
