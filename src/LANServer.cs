/// <summary>
/// A LAN game heard by UDPClient.
/// </summary>
public class LANServer
{
	public string ip;
}
