/// <summary>
/// Listens for LAN games.
/// </summary>
public static class UDPClient
{
	public static LANServer[] Servers;

	public static void Create()
	{
	}

	public static void Quit()
	{
	}
}
