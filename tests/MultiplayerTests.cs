/*
 * Covers two-player play: LAN games found over UDP and run on the engine's networking, online
 * rooms driven through PlayGameServices callbacks, and the two-player race's RPCs. The tests play
 * the other side's part by calling callbacks, SendMessage or RPCs directly. For online play they
 * capture the bytes one session sent (PlayGameServices.sent) and append them to a later session's
 * PlayGameServices.received. Network.sent and PlayGameServices.sent are cleared before the step
 * whose messages are inspected, so earlier traffic cannot satisfy a Contains.
 */
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using UnityEngine;
using Xunit;

public class MultiplayerTests
{
	/// <summary>
	/// Points UDP discovery at loopback on a fixed port before Play.Start, then walks the menus to
	/// the Wifi multiplayer screen.
	/// </summary>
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
		// The UDP server is created only after Join, so the client is already in
		// WAITING_FOR_PLAYER when the announcement arrives.
		UDPServer.Create();
		// Each pass sleeps 20 ms of real time for the socket and advances 0.04 s of game time.
		// After at most 100 passes (about 2 s of real sleep) the CUSTOMIZE assertion decides the
		// result.
		for (int i = 0; i < 100 && Play.State("MainMenu") != "CUSTOMIZE"; i++)
		{
			Thread.Sleep(20);
			Play.Do("wait 0.04");
		}
		UDPServer.Quit();
		Assert.Equal("CUSTOMIZE", Play.State("MainMenu"));
		// The joiner connects on port 25500, not on the discovery port 25621.
		Assert.Equal("127.0.0.1:25500", Network.connectedTo);
		Assert.Equal(1, Player.LocalPlayer);
		Assert.Null(UDPClient.Servers);
		// As in TrackSelectTests, a tap at 640 300 after half a second clears the customisation
		// tutorial before Confirm.
		Play.Do("wait 0.5", "tapat 640 300", "tap Confirm");
		Assert.Equal("WAITING_FOR_SERVER", Play.State("MainMenu"));
		Play.Do("tap Back");
		Assert.Equal("MAINMENU", Play.State("MainMenu"));
		Assert.False(Player.Connected);
		// Back from waiting clears every connection flag and the engine's connectedTo.
		Assert.False(Player.Multiplayer);
		Assert.Null(Network.connectedTo);
	}

	[Fact]
	public void Create_announces_the_game_goes_to_track_select_as_the_server_and_leaving_ends_the_connection()
	{
		ToWifi();
		// Binding the broadcast port on loopback catches the creator's announcement. The 3 s
		// timeout makes a missing announcement throw instead of hanging.
		using (UdpClient other = new UdpClient(new IPEndPoint(IPAddress.Loopback, UDPServer.Port)))
		{
			other.Client.ReceiveTimeout = 3000;
			Play.Do("tap Create", "wait 0.6");
			IPEndPoint from = null;
			Assert.Equal("RACE", Encoding.ASCII.GetString(other.Receive(ref from)));
		}
		Assert.Equal("SELECTLEVEL", Play.State("MainMenu"));
		Assert.True(Player.isServer && Network.isServer);
		// The creator is the server and takes local slot 0; the joiner above takes slot 1.
		Assert.Equal(0, Player.LocalPlayer);

		// The engine's word that the joiner is here; this player's look goes to it
		Network.sent.Clear();
		MainMenu_SC.instance.gameObject.SendMessage("OnPlayerConnected");
		Assert.True(Player.Connected);
		Assert.Contains("RemoteCustomization", Network.sent);
		// The extra 1.1 s lets the return to the main menu finish before the state is read.
		Play.Do("tap Back", "wait 1.1");
		Assert.Equal("MAINMENU", Play.State("MainMenu"));
		Assert.False(Player.Connected || Network.isServer);
	}

	[Fact]
	public void Online_an_invite_joins_both_menus_which_trade_their_looks_and_the_track_into_the_race()
	{
		// Both sessions of the invited player start from this same save, so the look sent in the
		// first session matches the second.
		const string INVITED = "SaveGame.Customization.Color1 = 5\nSaveGame.Customization.Name = Bo\nTutorial0 = 1\n";
		// The invited player: the room connects, the other player comes in; Confirm waits for the track
		Play.Start(Play.Save(INVITED));
		Play.Do("tap Play", "tap Multiplayer", "tap Online");
		Assert.Contains("Sign in to Google Play Games", Play.Screen);
		Play.Do("tap OK");
		Assert.True(Drakkar.D_DrakkarGUI.Table["MultiplayerGUI"].Focus);
		// Cleared before the room callbacks, so fromInvited holds only what the invited side sent
		// from connection onward.
		PlayGameServices.sent.Clear();
		PlayGameServices.onRoomConnected();
		PlayGameServices.onPeerConnected();
		Assert.Equal("CUSTOMIZE", Play.State("MainMenu"));
		Assert.Equal(1, Player.LocalPlayer);
		Play.Do("tap Confirm");
		Assert.Equal("WAITING_FOR_SERVER", Play.State("MainMenu"));
		// Captured before the next Play.Start begins the inviting player's session.
		byte[][] fromInvited = PlayGameServices.sent.ToArray();

		// The inviting player (the sign-in's alert answers "gotoGC") picks the track and races the other's look
		Play.Start(Play.Save("SaveGame.Customization.Color1 = 3\nTutorial0 = 1\n"));
		MainMenu_SC.instance.Get_Msg("gotoGC");
		PlayGameServices.sent.Clear();
		PlayGameServices.onRoomConnected();
		PlayGameServices.onPeerConnected();
		// Appending the invited side's messages is how the inviting side learns Color1 5 and the
		// name Bo.
		PlayGameServices.received.AddRange(fromInvited);
		Play.Do("wait 1", "tap C11", "wait 1.1", "tap Confirm", "wait 1.5");
		Assert.Equal("Country", Application.loadedLevelName);
		// On the server side, Cars[1] is the remote player's car.
		Assert.Equal(5, Car_SC.Cars[1].Customization.Color1);
		Assert.Equal("Bo", Play.Sprite("MainGUI", "2P arrow").Text);

		// The invited player, still customising, reads the track (and not the race's calls) and races the other's look
		byte[][] fromInviting = PlayGameServices.sent.ToArray();
		Play.Start(Play.Save(INVITED));
		PlayGameServices.onRoomConnected();
		PlayGameServices.onPeerConnected();
		// This replays everything the inviting side sent, including its race calls. The invited
		// side is expected to act only on the track, reaching PRE_LAUNCH rather than going
		// further.
		PlayGameServices.received.AddRange(fromInviting);
		Play.Do("wait 0.1");
		Assert.Equal("Country", Application.loadedLevelName);
		// On the invited side, Cars[0] is the inviting player's car, which races with Color1 3.
		Assert.Equal(3, Car_SC.Cars[0].Customization.Color1);
		Assert.Equal("PRE_LAUNCH", Play.State("GameManager"));
	}

	[Fact]
	public void Online_the_other_player_leaving_the_race_shows_the_lost_connection_and_leaves_the_room()
	{
		Play.Start(Play.Save("Tutorial0 = 1\n"));
		MainMenu_SC.instance.Get_Msg("gotoGC");
		PlayGameServices.onRoomConnected();
		PlayGameServices.onPeerConnected();
		Play.Do("wait 1", "tap C11", "wait 1.1", "tap Confirm", "wait 1.5");
		Assert.Equal("PRE_LAUNCH", Play.State("GameManager"));
		// The peer leaves during PRE_LAUNCH. OK and 1.5 s later the menu is back with both
		// Connected and GCMultiplayer cleared.
		PlayGameServices.onPeerLeft();
		Assert.Contains("Connection lost.", Play.Screen);
		Play.Do("tap OK", "wait 1.5");
		Assert.Equal("MAINMENU", Play.State("MainMenu"));
		Assert.False(Player.Connected || Player.GCMultiplayer);
	}
}

/// <summary>
/// Runs the race with the multiplayer flags set by hand as the Wifi server, answering for the other
/// player through gm.NView.RPC.
/// </summary>
public class TwoPlayerRaceTests
{
	[Fact]
	public void The_two_player_race_trades_ready_pause_taunt_and_finish_with_the_other_player()
	{
		Play.Start();
		Player.Multiplayer = Player.WifiMultiplayer = Player.Connected = Player.isServer = true;
		Player.Tutorials.Reset(true);
		Network.sent.Clear();
		Application.LoadNow(ResourcesList.GetMapNameFromTrack(0));
		Play.Do("wait 3");
		GameManager_SC gm = GameManager_SC.instance;
		Assert.Equal("PRE_LAUNCH", Play.State("GameManager"));
		// With the flags set, the second car is the remote player and not an AI.
		Assert.Equal(2, Car_SC.Cars.Length);
		Assert.False(Car_SC.Cars[1].AI);
		Assert.Contains("RemoteReady", Network.sent);
		// Once the remote side reports ready, the race reaches RUN within 6.5 s.
		gm.NView.RPC("RemoteReady", RPCMode.All);
		Play.Do("wait 6.5");
		Assert.Equal("RUN", Play.State("GameManager"));

		gm.NView.RPC("RemotePause", RPCMode.All);
		Assert.Equal("PAUSE", Play.State("GameManager"));
		// Pause takes effect at once; unpause returns to RUN after the 0.7 s wait, and this side
		// does not send RemoteUnpause back.
		gm.NView.RPC("RemoteUnpause", RPCMode.All);
		Play.Do("wait 0.7");
		Assert.Equal("RUN", Play.State("GameManager"));
		Assert.DoesNotContain("RemoteUnpause", Network.sent);

		gm.NView.RPC("RemoteTaunt", RPCMode.All, 2f);
		Assert.True(Car_SC.Cars[1].taunting);
		// The arguments are expected to put the remote car at z 1200, checked to whole units. This
		// side also sends its own CarState.
		gm.NView.RPC("CarState", RPCMode.All, 3f, 0f, 1200f, 90f, 0f);
		Assert.Equal(1200, Car_SC.Cars[1]._transform.position.z, 0);
		Assert.Contains("CarState", Network.sent);

		// After 60 s the local car has finished and announced it; the remote finish arrives
		// afterwards, so the local player wins and one multiplayer victory is saved.
		Play.Do("wait 60");
		Assert.Equal("FINISH", Play.State("GameManager"));
		Assert.Contains("RemoteFinished", Network.sent);
		gm.NView.RPC("RemoteFinished", RPCMode.All);
		Play.Do("wait 0.1");
		Assert.Equal("You win!", Play.Sprite("ResumeGUI", "Title").Text);
		Assert.Equal(1, Player.SaveGame.MultiplayerVictories);

		gm.gameObject.SendMessage("OnPlayerDisconnected");
		Assert.Contains("Connection lost.", Play.Screen);
	}
}
