using UnityEngine;
using Drakkar;

public class MainMenu_SC : State_Controller
{
	public static MainMenu_SC instance;

	public SoundFX Music;
	public SoundFX Click;
	public GameObject MainMenuGroup;
	public GameObject CustomizationGroup;
	public GameObject LevelGroup;
	public LayerMask GUIMask;
	public WeatherManager fogManager;
	/// <summary>The track icons, one a track in order, six to a page.</summary>
	public TrackIconGenerator[] iconList;

	internal AudioManager audioM;
	internal NetworkView NView;
	internal Scroll2DViewport levelScroller;
	internal Vector2 oldTouch;
	internal float tutorialTime;
	internal bool IStartedGCGame;
	internal System.Action deselectTrack;

	bool panelReady;
	readonly System.Collections.Generic.Dictionary<byte, string> opCodes = new System.Collections.Generic.Dictionary<byte, string>();

	public void PlayClick()
	{
		audioM.PlaySound(Click, 1);
	}

	/// <summary>Builds every icon the first time, then only refreshes them.</summary>
	public void SetupLevelPanel()
	{
		for (int i = 0; i < iconList.Length; i++)
			iconList[i].Setup(i, panelReady);
		panelReady = true;
	}

	/// <summary>
	/// The first track is always open; each other one opens once the track before it has a cup:
	/// a podium place, or the win where a boss races.
	/// </summary>
	public void CheckUnlockedLevels()
	{
		for (int i = 1; i < Player.LockedTracks.Lenght; i++)
		{
			int best = Player.BossList[i - 1].BossPresent ? 0 : 2;
			Player.LockedTracks[i] = Player.TrackPosition[i - 1] > best;
		}
	}

	public void SelectLevelPage(int page)
	{
		int pages = Mathf.CeilToInt(iconList.Length / 6.0f);
		D_DrakkarGUI.Table["SelectLevelGUI"].GetSprite("Page").SetText((page + 1) + "/" + pages);
	}

	/// <summary>This player is the server: it takes the connection and announces the game.</summary>
	public void StartLANServer()
	{
		Player.isServer = true;
		Network.InitializeServer(1, 25500, false);
		UDPServer.Create();
	}

	public void Disconnect()
	{
		Player.Disconnect();
	}

	// The engine's word that the other player is gone.
	void OnPlayerDisconnected() { Get_Msg("disconnected", this); }
	void OnDisconnectedFromServer() { Get_Msg("disconnected", this); }

	/// <summary>The server's word to a waiting client: race on this track.</summary>
	[RPC]
	void RemoteLoadMap(float level)
	{
		Player.SaveGame.CurrentLevel = (int)level;
		Player.LoadLevelFromPlayer = false;
		LoadingManager.Show(ResourcesList.GetMapNameFromTrack((int)level));
	}

	public void StartGCGame()
	{
		Player.GCMultiplayer = true;
		PlayGameServices.startMatch(1);
	}

	public void GPGAuthenticaticate()
	{
		PlayGameServices.authenticate();
	}

	/// <summary>The online messages' first byte names the message this machine gets.</summary>
	public void PopulateOpCodes()
	{
		string[] msgs = { "GCconnected", "GCmatchOK", "disconnected", "forceCustom" };
		opCodes.Clear();
		for (int i = 0; i < msgs.Length; i++)
			opCodes[(byte)i] = msgs[i];
	}

	public void ProcessGPGMessages()
	{
		string msg;
		foreach (byte[] m in PlayGameServices.receiveMessages())
			if (m.Length > 0 && opCodes.TryGetValue(m[0], out msg))
				Get_Msg(msg, this);
	}
}
