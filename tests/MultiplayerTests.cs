using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using UnityEngine;
using Xunit;

public class MultiplayerTests
{
	static void ToWifi()
	{
		UDPServer.BroadcastAddress = "127.0.0.1";
		UDPServer.Port = 25621;
		Play.Start();
		Play.Do("tap Play", "tap Multiplayer", "tap Wifi", "tap OK");
	}

	[Fact]
	public void Join_finds_a_LAN_game_by_UDP_connects_and_waits_for_the_server_after_customising()
	{
		ToWifi();
		Play.Do("tap Join");
		Assert.Equal("WAITING_FOR_PLAYER", Play.State("MainMenu"));
		UDPServer.Create();
		for (int i = 0; i < 100 && Play.State("MainMenu") != "CUSTOMIZE"; i++)
		{
			Thread.Sleep(20);
			Play.Do("wait 0.04");
		}
		UDPServer.Quit();
		Assert.Equal("CUSTOMIZE", Play.State("MainMenu"));
		Assert.Equal("127.0.0.1:25500", Network.connectedTo);
		Assert.Equal(1, Player.LocalPlayer);
		Assert.Null(UDPClient.Servers);
		Play.Do("wait 0.5", "tapat 640 300", "tap Confirm");
		Assert.Equal("WAITING_FOR_SERVER", Play.State("MainMenu"));
		Play.Do("tap Back");
		Assert.Equal("MAINMENU", Play.State("MainMenu"));
		Assert.False(Player.Connected);
		Assert.False(Player.Multiplayer);
		Assert.Null(Network.connectedTo);
	}

	[Fact]
	public void Create_announces_the_game_and_goes_to_track_select_as_the_server()
	{
		ToWifi();
		using (UdpClient other = new UdpClient(new IPEndPoint(IPAddress.Loopback, UDPServer.Port)))
		{
			other.Client.ReceiveTimeout = 3000;
			Play.Do("tap Create", "wait 0.6");
			IPEndPoint from = null;
			Assert.Equal("RACE", Encoding.ASCII.GetString(other.Receive(ref from)));
		}
		Assert.Equal("SELECTLEVEL", Play.State("MainMenu"));
		Assert.True(Player.isServer && Network.isServer);
		Assert.Equal(0, Player.LocalPlayer);
		Play.Do("tap Back", "wait 1.1");
		Assert.Equal("MAINMENU", Play.State("MainMenu"));
	}

	[Fact]
	public void Online_asks_to_sign_in_and_an_invite_sends_the_invited_player_to_customise()
	{
		Play.Start();
		Play.Do("tap Play", "tap Multiplayer", "tap Online");
		Assert.Contains("Sign in to Google Play Games", Play.Screen);
		Play.Do("tap OK");
		Assert.True(Drakkar.D_DrakkarGUI.Table["MultiplayerGUI"].Focus);
		MainMenu_SC.instance.Get_Msg("GCconnected");
		Assert.Equal("CUSTOMIZE", Play.State("MainMenu"));
		Assert.Equal(1, Player.LocalPlayer);
	}
}
