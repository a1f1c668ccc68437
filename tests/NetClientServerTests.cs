// NetClientServer peers over loopback: the ^FI^ friends list a peer receives makes it connect to the peers it names.
using System;
using System.Collections.Concurrent;
using System.Threading;
using Lidgren.Network;
using Xunit;

public class NetClientServerTests
{
	// The app's loop: runs each posted callback (NetClientServer.GotMessage peeks the head and prechecks it), then reads that message.
	class Loop : SynchronizationContext
	{
		readonly BlockingCollection<Tuple<SendOrPostCallback, object>> m_posted = new BlockingCollection<Tuple<SendOrPostCallback, object>>();
		public override void Post(SendOrPostCallback d, object state) { m_posted.Add(Tuple.Create(d, state)); }

		public bool RunUntil(Func<bool> done)
		{
			var end = DateTime.UtcNow.AddSeconds(5);
			Tuple<SendOrPostCallback, object> p;
			while (!done())
			{
				if (!m_posted.TryTake(out p, (int)Math.Max(0, (end - DateTime.UtcNow).TotalMilliseconds))) return false;
				p.Item1(p.Item2);
				((NetPeer)p.Item2).ReadMessage();
			}
			return true;
		}
	}

	static bool Knows(NetPeer peer, NetPeer other) { return peer.Connections.Exists(c => c.RemoteEndPoint.Port == other.Port); }

	[Fact]
	public void FriendsListMakesPeerConnectToNamedPeer()
	{
		var loop = new Loop();
		var old = SynchronizationContext.Current;
		SynchronizationContext.SetSynchronizationContext(loop);
		var peers = new NetClientServer[3];
		for (int i = 0; i < 3; i++) { peers[i] = new NetClientServer(new NetPeerConfiguration("chat")); peers[i].Start(); }
		SynchronizationContext.SetSynchronizationContext(old);
		NetClientServer a = peers[0], b = peers[1], c = peers[2];
		try
		{
			a.Connect("127.0.0.1", b.Port, a.CreateMessage("This is the hail message"));
			Assert.True(loop.RunUntil(() => Knows(a, b) && Knows(b, a)));
			Assert.False(Knows(c, b));
			// A's Connected with C sends C "^FI^ B C"; C then connects to B.
			a.Connect("127.0.0.1", c.Port, a.CreateMessage("This is the hail message"));
			Assert.True(loop.RunUntil(() => Knows(c, b) && Knows(b, c)));
			Assert.Equal(new[] { 2, 2, 2 }, Array.ConvertAll(peers, p => p.ConnectionsCount));
			// Discovery: B answers with its type, and C learns of B as an initiator.
			b.Type = NetClientServerType.Initiator;
			c.DiscoverKnownPeer("127.0.0.1", b.Port);
			Assert.True(loop.RunUntil(() => c.InitiatorKnown.Exists(e => e.Port == b.Port)));
		}
		finally { foreach (var p in peers) p.Shutdown("bye"); }
	}
}
