using UnityEngine;

/// <summary>
/// What the player can win, each named by its key in the Menu text table; won from the save's
/// totals and skills. Each check ends by keeping them (with the tutorials seen) in the save.
/// </summary>
public static class Achievements
{
	public static readonly string[] Keys = { "<achi_respawn>", "<achi_win>", "<achi_record>", "<achi_perfect>", "<achi_races>", "<achi_stats>", "<achi_mp>", "<achi_boss>" };
	public static readonly bool[] Won = new bool[Keys.Length];

	const int BOSS = 7;

	public static void CheckRespawn()
	{
		Won[0] |= Player.SaveGame.TotalRespawn >= 10;
		Player.SaveAchievements();
	}

	public static void CheckWinsAndRecords()
	{
		Won[1] |= System.Array.IndexOf(Player.TrackPosition, 0) >= 0;
		Won[2] |= Player.SaveGame.TotalTimeRecords >= 1;
		Won[3] |= Player.SaveGame.TotalPerfect >= 1;
		Won[4] |= Player.SaveGame.TotalRaces >= 10;
		Player.SaveAchievements();
	}

	/// <summary>Each boss has its own achievement, after the others.</summary>
	public static void CheckBoss(int boss)
	{
		Won[BOSS + boss] = true;
		Player.SaveAchievements();
	}

	public static void CheckStats()
	{
		Skills s = Player.SaveGame.Skills;
		Won[5] |= Mathf.Min(Mathf.Min(s.MaxSpeed, s.Acceleration), Mathf.Min(s.Stability, s.Grip)) >= 0.99999f;
		Player.SaveAchievements();
	}

	public static void CheckMultiplayerWin()
	{
		Won[6] |= Player.SaveGame.MultiplayerVictories >= 1;
		Player.SaveAchievements();
	}
}
