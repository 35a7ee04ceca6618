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

	public void PlayClick() { }
	public void CleanUp() { }
	public void Disconnect() { }
	public void MP_LoadMap(int level) { }
	public void MP_GoToMenu() { }
	public void SortCars() { }
	public void SortMissiles() { }
	public void DismissTutorial() { }
	public void HandlePause() { }
	public void HandleCameraSwitch() { }
	public void HandleMultiplayerTaunt() { }
	public void UpdateCarGUI() { }
	public void MultiplayerClientUpdate() { }
	public void ProcessGPGMessages() { }
	public void MP_ReadyForRace() { }
	public void MP_Finished() { }
	public void MP_Pause() { }
	public void MP_Unpause() { }
}
