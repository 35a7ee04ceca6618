using UnityEngine;

/// <summary>
/// What the player can win, each named by its key in the Menu text table; won from the save's
/// totals and skills, and kept by Player.SaveAchievements.
/// </summary>
public static class Achievements
{
	public static readonly string[] Keys = { "<achi_respawn>", "<achi_win>", "<achi_record>", "<achi_perfect>", "<achi_races>", "<achi_stats>", "<achi_mp>", "<achi_boss>" };
	public static readonly bool[] Won = new bool[Keys.Length];

	const int BOSS = 7;

	public static void CheckRespawn()
	{
		Win(0, Player.SaveGame.TotalRespawn >= 10);
	}

	public static void CheckWinsAndRecords()
	{
		Win(1, System.Array.IndexOf(Player.TrackPosition, 0) >= 0);
		Win(2, Player.SaveGame.TotalTimeRecords >= 1);
		Win(3, Player.SaveGame.TotalPerfect >= 1);
		Win(4, Player.SaveGame.TotalRaces >= 10);
	}

	/// <summary>Each boss has its own achievement, after the others.</summary>
	public static void CheckBoss(int boss)
	{
		Win(BOSS + boss, true);
	}

	public static void CheckStats()
	{
		Skills s = Player.SaveGame.Skills;
		Win(5, Mathf.Min(Mathf.Min(s.MaxSpeed, s.Acceleration), Mathf.Min(s.Stability, s.Grip)) >= 0.99999f);
	}

	public static void CheckMultiplayerWin()
	{
		Win(6, Player.SaveGame.MultiplayerVictories >= 1);
	}

	static void Win(int i, bool done)
	{
		if (!done || Won[i]) return;
		Won[i] = true;
		Player.SaveAchievements();
	}
}
