/*
 * Init must run before anything else here. It loads ResourcesList for the track count, fills
 * SaveGame from PlayerPrefs by reflection, and sizes and reads the per-track arrays and the
 * tutorial and achievement flags. The rest of the game changes these statics in memory; nothing
 * reaches PlayerPrefs until Save, SaveTutorials, SaveAchievements or UnlockCar runs. The session
 * flags below are not written by any of these methods.
 */
using System.Reflection;
using UnityEngine;

/// <summary>
/// The player's save and the session's flags. The save goes to PlayerPrefs: every field of
/// SaveGame under its own key, the tracks' results, tutorials, unlocked cars and achievements.
/// </summary>
public static class Player
{
	public static SaveGame SaveGame;
	public static BoolList Tutorials;
	public static BoolList LockedTracks;
	public static bool[] HardTracks;
	public static int[] TrackPosition;
	public static float[] TrackTime;
	public static BossInfo[] BossList;

	public static int LocalPlayer;
	public static int RemotePlayer = 1;
	public static bool SendToLevelSelect;
	public static bool LoadLevelFromPlayer;
	public static bool Multiplayer;
	public static bool GCMultiplayer;
	public static bool WifiMultiplayer;
	public static bool Connected;
	public static bool ClientReady;
	public static bool isServer;
	public static bool OtherCarFinished;
	public static string LeaderboardID = "bananas";
	public static Customization_Set RemoteCustomization = new Customization_Set();

	/// <summary>Loads the save once; later calls keep what is in memory.</summary>
	public static void Init()
	{
		if (SaveGame != null) return;
		ResourcesList.Load();
		int tracks = ResourcesList.instance.Tracks.Length;

		SaveGame = new SaveGame();
		Read("SaveGame", SaveGame);
		Tutorials = new BoolList(8);
		LockedTracks = new BoolList(tracks);
		HardTracks = new bool[tracks];
		TrackPosition = new int[tracks];
		TrackTime = new float[tracks];
		BossList = new BossInfo[tracks];
		for (int i = 0; i < tracks; i++)
		{
			// With no saved key, track 0 is open and every other track is locked; position
			// defaults to 10 and time to 1000000.
			LockedTracks[i] = PlayerPrefs.GetInt("Track" + i + ".Locked", i == 0 ? 0 : 1) == 1;
			HardTracks[i] = PlayerPrefs.GetInt("Track" + i + ".Hard") == 1;
			TrackPosition[i] = PlayerPrefs.GetInt("Track" + i + ".Position", 10);
			TrackTime[i] = PlayerPrefs.GetFloat("Track" + i + ".Time", 1000000);
			int boss = ResourcesList.instance.Tracks[i].Boss;
			// A negative Boss means no boss, and BossNumber is then clamped to 0 so it is never
			// negative.
			BossList[i] = new BossInfo { BossPresent = boss >= 0, BossNumber = Mathf.Max(boss, 0) };
		}
		// Tutorials holds 8 flags, saved as Tutorial0 to Tutorial7.
		for (int i = 0; i < Tutorials.Lenght; i++)
			Tutorials[i] = PlayerPrefs.GetInt("Tutorial" + i) == 1;
		for (int i = 0; i < Achievements.Won.Length; i++)
			Achievements.Won[i] = PlayerPrefs.GetInt("Achievement" + i) == 1;
		SetQuality();
	}

	/// <summary>Forgets the save in memory and loads it again from what PlayerPrefs holds now.</summary>
	public static void Reset()
	{
		SaveGame = null;
		Init();
	}

	public static void Save()
	{
		Write("SaveGame", SaveGame);
		// The loop length comes from TrackPosition, so every per-track array must keep the length
		// Init gave it.
		for (int i = 0; i < TrackPosition.Length; i++)
		{
			PlayerPrefs.SetInt("Track" + i + ".Locked", LockedTracks[i] ? 1 : 0);
			PlayerPrefs.SetInt("Track" + i + ".Hard", HardTracks[i] ? 1 : 0);
			PlayerPrefs.SetInt("Track" + i + ".Position", TrackPosition[i]);
			PlayerPrefs.SetFloat("Track" + i + ".Time", TrackTime[i]);
		}
		PlayerPrefs.Save();
	}

	public static void SaveTutorials()
	{
		for (int i = 0; i < Tutorials.Lenght; i++)
			PlayerPrefs.SetInt("Tutorial" + i, Tutorials[i] ? 1 : 0);
		PlayerPrefs.Save();
	}

	public static void SaveAchievements()
	{
		for (int i = 0; i < Achievements.Won.Length; i++)
			PlayerPrefs.SetInt("Achievement" + i, Achievements.Won[i] ? 1 : 0);
		// SaveTutorials writes the tutorial flags and calls PlayerPrefs.Save, which flushes the
		// achievements as well.
		SaveTutorials();
	}

	public static void SetQuality()
	{
		QualitySettings.SetQualityLevel(SaveGame.Options.HighQuality ? 2 : 0);
	}

	public static int LevelBananas(int level)
	{
		return ResourcesList.instance.Tracks[level].Bananas;
	}

	/// <summary>Ends the two-player session's connection.</summary>
	public static void Disconnect()
	{
		if (GCMultiplayer)
			PlayGameServices.leaveRoom();
		Network.Disconnect();
		Connected = false;
	}

	/// <summary>Models of a type that starts locked stay so until a boss unlocks them.</summary>
	public static bool IsCarLocked(int type, int model)
	{
		// Types not marked locked are never locked. For a locked type, each model reads its own
		// key, such as Car2.1, which stays 0 until UnlockCar sets it.
		return ResourcesList.instance.CarTypes[type].Locked && PlayerPrefs.GetInt("Car" + type + "." + model) == 0;
	}

	public static void UnlockCar(int type, int model)
	{
		PlayerPrefs.SetInt("Car" + type + "." + model, 1);
		PlayerPrefs.Save();
	}

	// Every field of the object, nested ones under their own prefix.
	static void Write(string prefix, object o)
	{
		foreach (FieldInfo f in o.GetType().GetFields())
		{
			// Keys nest by field name, such as SaveGame.Options.HighQuality, so renaming a field
			// orphans its stored value.
			string key = prefix + "." + f.Name;
			object v = f.GetValue(o);
			// Booleans and enums are stored as ints. Any other type is treated as an object whose
			// public fields are written under this key.
			if (v is float) PlayerPrefs.SetFloat(key, (float)v);
			else if (v is int || v is bool || v is System.Enum) PlayerPrefs.SetInt(key, System.Convert.ToInt32(v));
			else if (v is string) PlayerPrefs.SetString(key, (string)v);
			else Write(key, v);
		}
	}

	static void Read(string prefix, object o)
	{
		foreach (FieldInfo f in o.GetType().GetFields())
		{
			string key = prefix + "." + f.Name;
			object v = f.GetValue(o);
			// Objects recurse before the HasKey test because they have no key of their own. They
			// are filled in place, so the instance must already exist.
			if (!(v is float || v is int || v is bool || v is System.Enum || v is string)) Read(key, v);
			else if (!PlayerPrefs.HasKey(key)) continue;
			else if (v is float) f.SetValue(o, PlayerPrefs.GetFloat(key));
			else if (v is int) f.SetValue(o, PlayerPrefs.GetInt(key));
			else if (v is bool) f.SetValue(o, PlayerPrefs.GetInt(key) == 1);
			else if (v is string) f.SetValue(o, PlayerPrefs.GetString(key));
			else f.SetValue(o, System.Enum.ToObject(f.FieldType, PlayerPrefs.GetInt(key)));
		}
	}
}
