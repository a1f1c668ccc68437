// Stand-in for Unity's master server (host registration and host list for the LAN lobby), on 127.0.0.1 over TCP, one
// request a line: "register\ttype\tname\tcomment\tguid\tport" lists the host (at the address it comes from) while its
// connection lasts; "list\ttype" answers the hosts of that game type, "type\tname\tcomment\tguid\tip\tport" a line.
// Every answer ends with an empty line.
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

public class LanMasterServer
{
	readonly Dictionary<TcpClient, string> hosts = new Dictionary<TcpClient, string>(); // registration -> its list line
	TcpListener listener;

	public int Port { get { return ((IPEndPoint)listener.LocalEndpoint).Port; } }

	public void Start(int port)
	{
		listener = new TcpListener(IPAddress.Loopback, port);
		listener.Start();
		new Thread(() =>
		{
			try { for (;;) { TcpClient c = listener.AcceptTcpClient(); new Thread(() => Serve(c)) { IsBackground = true }.Start(); } }
			catch (SocketException) { } // stopped
		}) { IsBackground = true }.Start();
	}

	public void Stop() { listener.Stop(); }

	void Serve(TcpClient c)
	{
		StreamReader r = new StreamReader(c.GetStream());
		StreamWriter w = new StreamWriter(c.GetStream()) { AutoFlush = true };
		try
		{
			for (string line; (line = r.ReadLine()) != null; w.WriteLine())
			{
				string[] f = line.Split('\t');
				lock (hosts)
					if (f[0] == "register") hosts[c] = string.Join("\t", f[1], f[2], f[3], f[4], ((IPEndPoint)c.Client.RemoteEndPoint).Address, f[5]);
					else foreach (string h in hosts.Values) if (h.StartsWith(f[1] + "\t")) w.WriteLine(h);
			}
		}
		catch (IOException) { }
		lock (hosts) hosts.Remove(c);
		c.Close();
	}
}
