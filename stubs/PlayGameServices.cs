// Stand-in for the Google Play Games plugin: never signed in, so no match ever starts and no
// message ever comes; a submitted score or a sent message is only recorded.
using System.Collections.Generic;

public static class PlayGameServices
{
	public static readonly List<string> submitted = new List<string>();
	public static readonly List<byte[]> sent = new List<byte[]>();

	public static bool isSignedIn() { return false; }
	public static void authenticate() { }
	public static void startMatch(int opponents) { }
	public static void leaveRoom() { }
	public static void sendMessage(byte[] message) { sent.Add(message); }
	public static byte[][] receiveMessages() { return new byte[0][]; }
	public static void submitScore(string leaderboardId, long score) { submitted.Add(leaderboardId + " " + score); }
}
