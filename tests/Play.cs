using System;
using System.IO;
using UnityEngine;
using Drakkar;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the game as the host does and drives it with the host's own commands.</summary>
static class Play
{
	public static string Prefs;

	/// <summary>The menu level on the given save, or on a new one, as a new session, with or without a pad.</summary>
	public static void Start(string prefs = null, bool pad = false)
	{
		Prefs = PlayerPrefs.FilePath = prefs ?? Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".prefs");
		Player.Reset();
		Player.Multiplayer = Player.GCMultiplayer = Player.WifiMultiplayer = Player.Connected = Player.isServer = false;
		Player.SendToLevelSelect = Application.quitRequested = false;
		Input.SetTouch(Vector2.zero, TouchPhase.Canceled);
		Input.joysticks = pad ? new[] { "pad" } : new string[0];
		Input.axes.Clear();
		Player.LocalPlayer = 0;
		Player.RemotePlayer = 1;
		DrakkarTime.SetPause(false);
		Application.SceneBuilder = Scenes.Build;
		Application.LoadNow(GameManager_SC.MainMenuLevel);
		Frames.Step(1 / 30f);
	}

	/// <summary>A save file that holds the given "key = value" lines.</summary>
	public static string Save(string keys)
	{
		string file = Path.GetTempFileName();
		File.WriteAllText(file, keys.Replace(" = ", "\t"));
		return file;
	}

	public static void Do(params string[] commands)
	{
		foreach (string c in commands) Assert.Null(Program.Run(c));
	}

	public static string Screen { get { return Program.Show(); } }

	public static string State(string obj)
	{
		foreach (GameObject go in Frames.All)
			if (go.name == obj && go.GetComponent<StateMachine>()) return Program.StateName(go.GetComponent<StateMachine>());
		return null;
	}

	public static DrakkarSprite Sprite(string gui, string sprite) { return D_DrakkarGUI.Table[gui].GetSprite(sprite); }
}
