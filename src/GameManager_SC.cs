using System.Collections.Generic;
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
		audioM.channels[0].Pause();
	}

	void ResumeMusic()
	{
		audioM.channels[0].UnPause();
	}

	public void Disconnect() { }
	public void MP_LoadMap(int level) { }
	public void MP_GoToMenu() { }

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

	public void HandleMultiplayerTaunt() { }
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

	public void MultiplayerClientUpdate() { }
	public void ProcessGPGMessages() { }
	public void MP_ReadyForRace() { }
	public void MP_Finished() { }
	public void MP_Pause() { }
	public void MP_Unpause() { }
}
