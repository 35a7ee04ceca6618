using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

/// <summary>
/// Announces a LAN game: every second a datagram to the broadcast address on the LAN port.
/// The address and port are settings, taken from LAN_BROADCAST and LAN_PORT where those are set.
/// </summary>
public static class UDPServer
{
	public static string BroadcastAddress = Environment.GetEnvironmentVariable("LAN_BROADCAST") ?? "255.255.255.255";
	public static int Port = int.Parse(Environment.GetEnvironmentVariable("LAN_PORT") ?? "25501");
	internal const string ANNOUNCE = "RACE";

	static UdpClient socket;
	static Timer timer;

	public static void Create()
	{
		Quit();
		socket = new UdpClient();
		socket.EnableBroadcast = true;
		IPEndPoint to = new IPEndPoint(IPAddress.Parse(BroadcastAddress), Port);
		byte[] data = Encoding.ASCII.GetBytes(ANNOUNCE);
		UdpClient s = socket;
		timer = new Timer(delegate { try { s.Send(data, data.Length, to); } catch (Exception) { } }, null, 0, 1000);
	}

	public static void Quit()
	{
		if (timer != null) timer.Dispose();
		if (socket != null) socket.Close();
		timer = null;
		socket = null;
	}
}
