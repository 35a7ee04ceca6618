// Stand-in for the Google Play Games plugin: never signed in; a submitted score is only recorded.
using System.Collections.Generic;

public static class PlayGameServices
{
	public static readonly List<string> submitted = new List<string>();
	public static bool isSignedIn() { return false; }
	public static void submitScore(string leaderboardId, long score) { submitted.Add(leaderboardId + " " + score); }
}
