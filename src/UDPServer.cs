/// <summary>
/// Announces a LAN game.
/// </summary>
public static class UDPServer
{
	public static void Quit()
	{
	}
}
