// Stand-in for the Google Play Games plugin: never signed in, so no match ever starts by itself.
// The plugin's word that this player's room is connected, that the other player has joined it or
// has left it, and the other player's messages, come only from a test's own call; a sent message is only
// recorded and a submitted score goes nowhere.
using System;
using System.Collections.Generic;

public static class PlayGameServices
{
	public static readonly List<byte[]> sent = new List<byte[]>();
	public static readonly List<byte[]> received = new List<byte[]>();
	public static Action onRoomConnected, onPeerConnected, onPeerLeft;

	public static bool isSignedIn() { return false; }
	public static void authenticate() { }
	public static void startMatch(int opponents) { }
	public static void leaveRoom() { }
	public static void sendMessage(byte[] message) { sent.Add(message); }

	public static byte[][] receiveMessages()
	{
		byte[][] m = received.ToArray();
		received.Clear();
		return m;
	}

	public static void submitScore(string leaderboardId, long score) { }
}
