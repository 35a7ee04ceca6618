using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Drakkar;

public class GameManager_SC : State_Controller
{
	public static GameManager_SC instance;
	public static int CarsNumber = 4;
	public static string MainMenuLevel = "MainMenu";

	public static System.Action LowEngine;
	public static System.Action PauseSounds;
	public static System.Action ResumeSounds;
	public static System.Action VolumeSounds;

	public SoundFX Click;

	internal AudioManager audioM;
	internal Animation _guiAnimation;
	internal NetworkView NView;
	internal List<Missile> ActiveMissiles;
	internal ParticleSystem Fireworks1;
	internal ParticleSystem Fireworks2;
	internal float RaceTime;
	internal float hitVFXDuration;
	internal float tutorialTime;
	internal float remoteNotificationCounter;
	internal bool showingTutorial;
	internal bool RemotePlayerReady;
	internal bool multiplayerResumeShow;
	internal bool unpause;
	internal bool Iquitted;

	internal DrakkarSprite s_Missile, s_Shock, s_Shield, s_Ammo, s_XButton, s_YButton, s_AButton, s_2P_Arrow, s_Pause;
	internal DrakkarSprite s_PistaSX, s_PistaDX, s_PistaFill, s_PistaPosition, s_Speed, s_Time, s_GetReady, s_Go;
	internal DrakkarSprite s_Position, s_Camera, s_Highlighter, s_Taunt, s_Th, s_TutTitle, s_TutText, s_TutTouch;
	internal DrakkarSprite s_PauseQuit, s_PauseRetry, s_PauseOptions, s_PauseAchievements, s_Signal;

	void Awake()
	{
		instance = this;
		audioM = new AudioManager(_gameObject, 2);
		Car_SC.Cars = new Car_SC[CarsNumber];
		Car_SC.SortedCars = new Car_SC[CarsNumber];
		CleanUp();
		PlayGameServices.onPeerLeft = OnPlayerDisconnected;
	}

	public void PlayClick()
	{
		audioM.PlaySound(Click, 1);
	}

	/// <summary>
	/// Forgets what the race leaves in the statics: the cars' sound handlers (the music's own stay,
	/// since the callers pause the sounds after the clean up) and the shown results.
	/// </summary>
	public void CleanUp()
	{
		LowEngine = null;
		PauseSounds = PauseMusic;
		ResumeSounds = ResumeMusic;
		VolumeSounds = null;
		Resume_SC.visible = false;
	}

	void PauseMusic()
	{
		audioM.channels[(int)AudioManager.Channel.MUSIC].Pause();
	}

	void ResumeMusic()
	{
		audioM.channels[(int)AudioManager.Channel.MUSIC].UnPause();
	}

	public void Disconnect()
	{
		Player.Disconnect();
	}

	// The engine's word, or online the plugin's, that the other player is gone.
	void OnPlayerDisconnected() { Get_Msg("disconnected", this); }
	void OnDisconnectedFromServer() { Get_Msg("disconnected", this); }

	/// <summary>The other player loads the same track.</summary>
	public void MP_LoadMap(int level) { Send("RemoteLoadMap", level); }

	/// <summary>The other player goes back to the menus.</summary>
	public void MP_GoToMenu() { Send("RemoteGoToMenu"); }

	public void MP_ReadyForRace() { Send("RemoteReady"); }
	public void MP_Finished() { Send("RemoteFinished"); }
	public void MP_Pause() { Send("RemotePause"); }
	public void MP_Unpause() { Send("RemoteUnpause"); }

	/// <summary>The local car's taunt plays on the other side too.</summary>
	public void HandleMultiplayerTaunt()
	{
		if (!Player.Multiplayer) return;
		Car_SC me = Car_SC.Cars[Player.LocalPlayer];
		if (me.taunting && !tauntSent) Send("RemoteTaunt", me.Params.P1);
		tauntSent = me.taunting;
	}

	/// <summary>Where the local car is, for the other side, every frame.</summary>
	public void MultiplayerClientUpdate()
	{
		if (!Player.Multiplayer) return;
		Transform me = Car_SC.Cars[Player.LocalPlayer]._transform;
		Send("CarState", me.position.x, me.position.y, me.position.z, me.eulerAngles.y, Car_SC.Cars[Player.LocalPlayer].WheelSet.Velocity);
	}

	/// <summary>
	/// The calls to the other player, in one numbering for the menus and the race: online, a
	/// message's first byte is the call's place here.
	/// </summary>
	internal static readonly string[] RemoteCalls = { "RemoteReady", "RemotePause", "RemoteUnpause", "RemoteTaunt", "RemoteFinished", "RemoteLoadMap", "RemoteGoToMenu", "CarState", "RemoteCustomization" };
	bool tauntSent;

	void Send(string call, params float[] args)
	{
		Send(NView, call, System.Array.ConvertAll(args, a => (object)a));
	}

	/// <summary>
	/// A call to the other player: by the NetworkView over a LAN, or online as a Play Games message
	/// of the call's number and its arguments, numbers of four bytes and a text last.
	/// </summary>
	internal static void Send(NetworkView view, string call, params object[] args)
	{
		if (!Player.GCMultiplayer)
		{
			view.RPC(call, RPCMode.Others, args);
			return;
		}
		List<byte> m = new List<byte> { (byte)System.Array.IndexOf(RemoteCalls, call) };
		foreach (object a in args)
			m.AddRange(a is string ? System.Text.Encoding.UTF8.GetBytes((string)a) : System.BitConverter.GetBytes((float)a));
		PlayGameServices.sendMessage(m.ToArray());
	}

	/// <summary>The other player's message as the target's own call; one that it doesn't answer is dropped.</summary>
	internal static void Call(MonoBehaviour target, string call, byte[] m)
	{
		MethodInfo f = target.GetType().GetMethod(call, BindingFlags.Instance | BindingFlags.NonPublic);
		if (f == null) return;
		ParameterInfo[] p = f.GetParameters();
		object[] args = new object[p.Length];
		for (int i = 0; i < p.Length; i++)
			args[i] = p[i].ParameterType == typeof(string) ? (object)System.Text.Encoding.UTF8.GetString(m, 1 + i * 4, m.Length - 1 - i * 4) : System.BitConverter.ToSingle(m, 1 + i * 4);
		f.Invoke(target, args);
	}

	public void ProcessGPGMessages()
	{
		foreach (byte[] m in PlayGameServices.receiveMessages())
			Call(this, RemoteCalls[m[0]], m);
	}

	[RPC]
	void RemoteReady() { RemotePlayerReady = true; }

	[RPC]
	void RemotePause() { Get_Msg("pause", this); }

	[RPC]
	void RemoteUnpause() { unpause = true; }

	[RPC]
	void RemoteFinished() { Player.OtherCarFinished = true; }

	[RPC]
	void RemoteTaunt(float taunt)
	{
		Car_SC other = Car_SC.Cars[Player.RemotePlayer];
		other.Params.P1 = (int)taunt;
		other.Get_Msg("taunt", this);
	}

	[RPC]
	void RemoteLoadMap(float level)
	{
		DrakkarTime.SetPause(false);
		Player.SaveGame.CurrentLevel = (int)level;
		CleanUp();
		LoadingManager.Show(ResourcesList.GetMapNameFromTrack((int)level));
	}

	[RPC]
	void RemoteGoToMenu()
	{
		DrakkarTime.SetPause(false);
		Player.SendToLevelSelect = true;
		CleanUp();
		LoadingManager.Show(MainMenuLevel);
	}

	[RPC]
	void CarState(float x, float y, float z, float yaw, float velocity)
	{
		Car_SC other = Car_SC.Cars[Player.RemotePlayer];
		other._transform.position = new Vector3(x, y, z);
		other._transform.rotation = Quaternion.Euler(0, yaw, 0);
		other._rigidbody.velocity = other._transform.forward * velocity;
	}

	/// <summary>
	/// Places in order: the cars that finished by the place they finished in, then the others by
	/// how far they are along the road.
	/// </summary>
	public void SortCars()
	{
		Car_SC[] s = Car_SC.SortedCars;
		for (int i = 1; i < s.Length; i++)
			for (int j = i; j > 0 && Ahead(s[j], s[j - 1]); j--)
			{
				Car_SC c = s[j];
				s[j] = s[j - 1];
				s[j - 1] = c;
			}
		for (int i = 0; i < s.Length; i++)
			s[i].RacePosition = i;
	}

	static bool Ahead(Car_SC a, Car_SC b)
	{
		if (a.finished != b.finished) return a.finished;
		return a.finished ? a.FinalPosition < b.FinalPosition : a.lengthFromStart > b.lengthFromStart;
	}

	/// <summary>Lets go of the missiles that are gone.</summary>
	public void SortMissiles()
	{
		ActiveMissiles.RemoveAll(m => !m);
	}

	/// <summary>A touch (or the pad's A) after half a second puts the tutorial away and lets the race go on.</summary>
	public void DismissTutorial()
	{
		tutorialTime += DrakkarTime.GUIdeltaTime;
		if (tutorialTime < .5F || !(DrakkarInput.GetTouchUp() || (DrakkarJoypad.JoyPad && Input.GetKeyDown(KeyCode.JoystickButton0))))
			return;
		showingTutorial = false;
		s_Highlighter.SetEnable(false);
		_guiAnimation["RaceTut"].speed = -1.0F;
		_guiAnimation["RaceTut"].time = _guiAnimation["RaceTut"].length;
		DrakkarTime.SetPause(false);
		ResumeSounds();
	}

	public void HandlePause()
	{
		if (DrakkarInput.Button(s_Pause, 1, 0) || DrakkarInput.GetBack() || DrakkarJoypad.Pause())
		{
			PlayClick();
			Get_Msg("pause", this);
		}
	}

	public void HandleCameraSwitch()
	{
		if (DrakkarInput.Button(s_Camera, 1, 0) || (DrakkarJoypad.JoyPad && Input.GetKeyDown(KeyCode.JoystickButton3)))
		{
			PlayClick();
			Camera_SC.instance.Get_Msg("camSwitch", this);
		}
	}

	/// <summary>
	/// The followed car's speed, place and way along the road, the race time, the weapons held,
	/// and the screens that show while their animation plays.
	/// </summary>
	public void UpdateCarGUI()
	{
		Car_SC c = Car_SC.Cars[Camera_SC.instance.FollowingPlayerNumber];
		s_Speed.SetText(Mathf.FloorToInt(c.WheelSet.Velocity * 7.15F) + " km/h");
		int min = Mathf.FloorToInt(RaceTime / 60), sec = Mathf.FloorToInt(RaceTime) - min * 60;
		s_Time.SetText(string.Format("{0:00}:{1:00}:{2:00}", min, sec, Mathf.FloorToInt(100 * (RaceTime - Mathf.Floor(RaceTime)))));
		if (!c.finished)
		{
			s_Position.SetText((c.RacePosition + 1).ToString());
			s_Th.SetText(c.RacePosition == 0 ? "st" : c.RacePosition == 1 ? "nd" : c.RacePosition == 2 ? "rd" : "th");
		}
		float f = Mathf.Clamp01(c.lengthFromStart / (RoadBuilder.instance.Path.Length - RoadBuilder.instance.finishChunk.ChunkLength));
		s_PistaPosition.SetDrivenOffset(Mathf.Lerp(s_PistaSX.DrivenBy.Offset.x, s_PistaDX.DrivenBy.Offset.x, f), s_PistaPosition.DrivenBy.Offset.y);
		s_PistaFill.SetScale(f, 1);
		s_Ammo.SetEnable(c.currentAmmo > 0 && s_Missile.enable);
		s_Ammo.SetText(c.currentAmmo.ToString());

		s_GetReady.SetEnable(_guiAnimation.IsPlaying("GetReady"));
		s_Go.SetEnable(_guiAnimation.IsPlaying("Go"));
		s_Signal.SetEnable(_guiAnimation.IsPlaying("Signal"));
		s_TutTitle.SetEnable(showingTutorial);
		s_TutText.SetEnable(showingTutorial);
		s_TutTouch.SetEnable(showingTutorial);
		if (hitVFXDuration > 0)
			hitVFXDuration -= Time.deltaTime;
		D_DrakkarGUI.MainGUI.SpriteTable["Hit"].SetEnable(hitVFXDuration > 0);
	}

}
