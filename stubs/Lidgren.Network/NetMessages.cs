// Stand-in for Lidgren.Network: outgoing and incoming messages (strings are length-prefixed UTF8).
using System;
using System.IO;
using System.Net;
using System.Text;

namespace Lidgren.Network
{
	public class NetOutgoingMessage
	{
		internal readonly MemoryStream Data = new MemoryStream();

		public void Write(byte[] source) { Data.Write(source, 0, source.Length); }

		internal void Write(string s) { using (var w = new BinaryWriter(Data, Encoding.UTF8, true)) w.Write(s); }

		internal static byte[] Str(string s) { var m = new NetOutgoingMessage(); m.Write(s); return m.Data.ToArray(); }
	}

	public class NetIncomingMessage
	{
		readonly byte[] m_data;
		int m_pos;

		internal NetIncomingMessage(NetIncomingMessageType type, byte[] data, IPEndPoint sender)
		{
			MessageType = type; m_data = data; SenderEndPoint = sender;
		}

		public NetIncomingMessageType MessageType { get; private set; }
		public IPEndPoint SenderEndPoint { get; private set; }
		public int LengthBytes { get { return m_data.Length; } }

		public byte PeekByte() { return m_data[m_pos]; }
		public byte ReadByte() { return m_data[m_pos++]; }

		public byte[] ReadBytes(int count)
		{
			var r = new byte[count];
			Array.Copy(m_data, m_pos, r, 0, count);
			m_pos += count;
			return r;
		}

		public string ReadString()
		{
			var ms = new MemoryStream(m_data, m_pos, m_data.Length - m_pos);
			string s = new BinaryReader(ms, Encoding.UTF8).ReadString();
			m_pos += (int)ms.Position;
			return s;
		}

		public string PeekString() { int p = m_pos; string s = ReadString(); m_pos = p; return s; }
	}
}
