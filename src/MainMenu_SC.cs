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

	// The engine's word that the other player is here, or gone.
	void OnPlayerConnected()
	{
		Player.Connected = true;
		SendLook();
	}
	void OnConnectedToServer() { SendLook(); }
	void OnPlayerDisconnected() { Get_Msg("disconnected", this); }
	void OnDisconnectedFromServer() { Get_Msg("disconnected", this); }

	/// <summary>This player's saved look, for its car on the other side.</summary>
	public void SendLook()
	{
		Customization_Set c = Player.SaveGame.Customization;
		GameManager_SC.Send(NView, "RemoteCustomization", (float)c.CarType, (float)c.Model, (float)c.WheelSet, (float)c.Skin,
			(float)c.MonkeyProp, c.Pearl ? 1f : 0f, (float)c.Color1, (float)c.Color2, c.Name);
	}

	/// <summary>The other player's saved look, which its car wears in the race.</summary>
	[RPC]
	void RemoteCustomization(float type, float model, float wheels, float skin, float prop, float pearl, float color1, float color2, string name)
	{
		Customization_Set c = Player.RemoteCustomization;
		c.CarType = (int)type;
		c.Model = (int)model;
		c.WheelSet = (int)wheels;
		c.Skin = (int)skin;
		c.MonkeyProp = (int)prop;
		c.Pearl = pearl != 0;
		c.Color1 = (int)color1;
		c.Color2 = (int)color2;
		c.Name = name;
	}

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

	/// <summary>
	/// Signs in, and hears the plugin's word: this player's room is connected (an invite taken
	/// makes an online game, with this player as the client), then the other player is in it, or gone.
	/// </summary>
	public void GPGAuthenticate()
	{
		PlayGameServices.authenticate();
		PlayGameServices.onRoomConnected = delegate {
			Player.Multiplayer = Player.GCMultiplayer = true;
			Player.isServer = IStartedGCGame;
			Get_Msg("GCconnected", this);
		};
		PlayGameServices.onPeerConnected = delegate {
			Get_Msg("GCmatchOK", this);
			SendLook();
		};
		PlayGameServices.onPeerLeft = OnPlayerDisconnected;
	}

	/// <summary>The other player's calls that the menu answers, by their number in GameManager_SC.RemoteCalls.</summary>
	public void PopulateOpCodes()
	{
		opCodes.Clear();
		foreach (string call in new[] { "RemoteLoadMap", "RemoteCustomization" })
			opCodes[(byte)System.Array.IndexOf(GameManager_SC.RemoteCalls, call)] = call;
	}

	public void ProcessGPGMessages()
	{
		string call;
		foreach (byte[] m in PlayGameServices.receiveMessages())
			if (opCodes.TryGetValue(m[0], out call))
				GameManager_SC.Call(this, call, m);
	}
}
