/*
 * Create replaces any earlier listener with a fresh socket on UDPServer.Port and a background
 * thread. That thread collects the address of each host that sends the announce text. Quit closes
 * the socket, which ends the thread.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

/// <summary>
/// Listens on the LAN port for the games that UDPServer announces; Servers lists who was heard.
/// </summary>
public static class UDPClient
{
	public static LANServer[] Servers;

	static UdpClient socket;

	public static void Create()
	{
		Quit();
		Servers = new LANServer[0];
		socket = new UdpClient();
		// ReuseAddress lets this socket bind a port that another socket on the machine already
		// holds.
		socket.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
		socket.Client.Bind(new IPEndPoint(IPAddress.Any, UDPServer.Port));
		UdpClient s = socket;
		Thread listen = new Thread(delegate() { Listen(s); });
		listen.IsBackground = true;
		listen.Start();
	}

	static void Listen(UdpClient s)
	{
		List<LANServer> heard = new List<LANServer>();
		try
		{
			while (true)
			{
				IPEndPoint from = new IPEndPoint(IPAddress.Any, 0);
				byte[] data = s.Receive(ref from);
				string ip = from.Address.ToString();
				if (Encoding.ASCII.GetString(data) != UDPServer.ANNOUNCE || heard.Exists(h => h.ip == ip)) continue;
				heard.Add(new LANServer { ip = ip });
				// Only the current socket's thread publishes, each time as a new array, so a
				// thread left over from an earlier Create cannot overwrite the list.
				if (s == socket) Servers = heard.ToArray();
			}
		}
		catch (Exception)
		{
		}
	}

	public static void Quit()
	{
		if (socket != null) socket.Close();
		socket = null;
		Servers = null;
	}
}
