/*
 * Runs one race session as a state machine. FirstBoot caches GUI sprites and sets volumes, then
 * control moves PRE_LAUNCH → GET_READY → RUN → FINISH, with PAUSE entered through the "pause"
 * message and left by sliding the pause panel back down. Messages registered with Register_Msg
 * (tutorial popups, volume changes, signals, disconnect, return to menu) are not bound to one
 * state, while "NO", "Quit" and "Retry" are registered under PAUSE. Handlers share state through
 * fields on sc, static Player flags and the main GUI's Focus, which they switch off when another
 * overlay opens and back on when it closes. Tutorials pause game time and sounds and set
 * showingTutorial, which the GET_READY and RUN updates check to call DismissTutorial.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameManager_SM : Drakkar.StateMachine<GameManager_SC> {
	public enum STATES {
		INIT, PRE_LAUNCH, GET_READY, RUN, PAUSE,
		OPTIONS, ACHIEVEMENTS,
		FINISH, NUM_STATES
	};
	/// <summary>
	/// Start state passed to Init_StateMachine in Awake; FirstBoot switches to PRE_LAUNCH itself.
	/// </summary>
	public STATES InitialState;
	
	void Awake() {
		// NUM_STATES is the last enum member, so its value (8) is the number of real states.
		Init_StateMachine((int)STATES.NUM_STATES, (int)InitialState);
	}

	/// <summary>
	/// The handlers listed after each Edit_State call are grouped under that state. INIT and
	/// ACHIEVEMENTS get no state events here, and OPTIONS gets only ENTER.
	/// </summary>
	protected override void Setup_States() {
		Set_Event(SM_MACHINE_EVENT.BOOT, FirstBoot);
		Set_Event(SM_MACHINE_EVENT.EXTERNAL_UPDATE, ExternalUpdate);
		
		// "finish" and "pause" change state directly, without checking which state is current.
		Register_Msg("finish", delegate() {
			Change_State((int)STATES.FINISH);
		}	);
		
		Register_Msg("pause", delegate() {
			Change_State((int)STATES.PAUSE);
		}	);
		
		Register_Msg("tutBonus", MSG_TutBonus);
		Register_Msg("tutWarning", MSG_TutWarning);
		
		Register_Msg("musicVol", MSG_MusicVolume);
		Register_Msg("sfxVol", MSG_SfxVolume);
		
		Register_Msg("signal", MSG_Signal);
		
		Register_Msg("disconnected", MSG_Disconnected);
		
		Register_Msg("menu", MSG_Back_To_Menu);
		
		Register_Msg("hit", MSG_HitVFX);
		
		// PRE_LAUNCH
		Edit_State((int)STATES.PRE_LAUNCH);
		Set_State_Event(SM_STATE_EVENT.ENTER, PreLaunch_StateEnter);
		Set_State_Event(SM_STATE_EVENT.UPDATE, PreLaunch_StateUpdate);
		// GET_READY
		Edit_State((int)STATES.GET_READY);
		Set_State_Event(SM_STATE_EVENT.ENTER, GetReady_StateEnter);
		Set_State_Event(SM_STATE_EVENT.UPDATE, GetReady_StateUpdate);
		Set_State_Event(SM_STATE_EVENT.EXIT, GetReady_StateExit);
		// RUN
		Edit_State((int)STATES.RUN);
		Set_State_Event(SM_STATE_EVENT.ENTER, Run_StateEnter);
		Set_State_Event(SM_STATE_EVENT.UPDATE, Run_StateUpdate);
		// PAUSE
		Edit_State((int)STATES.PAUSE);
		Set_State_Event(SM_STATE_EVENT.ENTER, Pause_StateEnter);
		Set_State_Event(SM_STATE_EVENT.UPDATE, Pause_StateUpdate);
		// These names match the messages passed to Confirm_SC.Show in Pause_StateUpdate. "NO" only
		// restores focus after a declined confirm.
		Register_State_Msg("NO", Pause_No);
		Register_State_Msg("Quit", Pause_Quit);
		Register_State_Msg("Retry", Pause_Retry);
		
		// OPTIONS
		Register_Msg("optClose", MSG_OptionsClose);
		// "optClose" is registered just above. It returns focus after the options panel that this
		// ENTER opens is closed.
		Edit_State((int)STATES.OPTIONS);
		Set_State_Event(SM_STATE_EVENT.ENTER, Options_StateEnter);
		
		// ACHIEVEMENTS
		Register_Msg("CloseAchievements", MSG_AchiClose);
		
		// FINISH
		Edit_State((int)STATES.FINISH);
		// TIMER fires from the Set_Timer call made in Finish_StateEnter. UPDATE can cut that wait
		// short in multiplayer.
		Set_State_Event(SM_STATE_EVENT.ENTER, Finish_StateEnter);
		Set_State_Event(SM_STATE_EVENT.TIMER, Finish_StateTimer);
		Set_State_Event(SM_STATE_EVENT.UPDATE, Finish_StateUpdate);
	}
	
	/// <summary>
	/// Hit feedback applies only in the first-person camera view, where it sets a one-second
	/// duration. Other views ignore the message.
	/// </summary>
	void MSG_HitVFX() {
		if(Camera_SC.FPView)
			sc.hitVFXDuration = 1.0F;
	}
	
	/// <summary>
	/// Target of the "menu" message sent by the disconnect alert. MSG_Disconnected paused time and
	/// set SendToLevelSelect, and this handler clears both before cleanup and loading the main menu
	/// level.
	/// </summary>
	void MSG_Back_To_Menu() {
		Drakkar.DrakkarTime.SetPause(false);
		Player.SendToLevelSelect = false;
		GameManager_SC.instance.CleanUp();
		
		GameManager_SC.PauseSounds();
		
		LoadingManager.Show(GameManager_SC.MainMenuLevel);
	}
	
	/// <summary>
	/// Iquitted suppresses the alert once. It is cleared on every call, so only the disconnect that
	/// follows setting it is ignored.
	/// </summary>
	void MSG_Disconnected() {
		if(!sc.Iquitted) {
			Drakkar.DrakkarTime.SetPause(true);
			Player.SendToLevelSelect = true;
			
			Confirm_SC.ShowAlert(Drakkar.DrakkarText.Tables["Menu"][0]["<connection_lost>"], sc, "menu");
		}
		sc.Iquitted = false;
	}
	
	/// <summary>
	/// The sender is cast to Car_SC. Its FinalPosition picks the row of the "Signal" table: f = 2
	/// reads row 2's "&lt;position&gt;" text after the car's name in braces. The time is reset to 0
	/// after Play so a repeated signal restarts the animation.
	/// </summary>
	void MSG_Signal() {
		int f = (sc.sender as Car_SC).FinalPosition;
		sc.s_Signal.SetText("{" + (sc.sender as Car_SC).Customization.Name + "} " + Drakkar.DrakkarText.Tables["Signal"][f]["<position>"]);
		sc._guiAnimation.Play("Signal");
		sc._guiAnimation["Signal"].time = 0.0F;
	}
	
	/// <summary>
	/// Sets the MUSIC channel on sc.audioM, separate from the type-wide MUSIC volume FirstBoot
	/// sets.
	/// </summary>
	void MSG_MusicVolume() {
		sc.audioM.SetVolume((byte)Drakkar.AudioManager.Channel.MUSIC, Player.SaveGame.Options.Music);
	}

	/// <summary>
	/// Applies the saved SFX level in three places: the UI sound type, any subscribers to
	/// VolumeSounds (skipped when null), and both crowd audio sources on RoadBuilder.
	/// </summary>
	void MSG_SfxVolume() {
		Drakkar.AudioManager.SetTypeVolume(Drakkar.SoundFX.TYPE.UI, Player.SaveGame.Options.Sfx);
		
		if (GameManager_SC.VolumeSounds != null)
			GameManager_SC.VolumeSounds();
		
		RoadBuilder.instance.startCrowd.volume = Player.SaveGame.Options.Sfx;
		RoadBuilder.instance.endCrowd.volume = Player.SaveGame.Options.Sfx;
	}
	
	/// <summary>
	/// Each tutorial popup follows the same pattern. It pauses time and sounds, marks the tutorial
	/// as seen so it does not reappear, rewinds "RaceTut" to 0 at speed 1, and resets tutorialTime
	/// and showingTutorial. The joypad check picks both the body text and the continue prompt.
	/// </summary>
	void MSG_TutBonus() {
		Drakkar.DrakkarTime.SetPause(true);
		GameManager_SC.PauseSounds();
		
		Player.Tutorials[(int)TUTORIALS.BONUSES] = true;
		
		// Tutorial bonus
		sc._guiAnimation["RaceTut"].speed = 1.0F;
		sc._guiAnimation["RaceTut"].time = 0.0F;
		sc._guiAnimation.Play("RaceTut");
		sc.tutorialTime = 0.0F;
		sc.showingTutorial = true;
		sc.s_TutTitle.SetText(Drakkar.DrakkarText.Tables["Tutorials"][0]["<bonus_title>"]);
		if(DrakkarJoypad.JoyPad) {
			sc.s_TutText.SetText(Drakkar.DrakkarText.Tables["Tutorials"][0]["<bonus_joy_text>"]);
			sc.s_TutTouch.SetText(Drakkar.DrakkarText.Tables["Menu"][0]["<joy_continue>"]);
		}
		else {
			sc.s_TutText.SetText(Drakkar.DrakkarText.Tables["Tutorials"][0]["<bonus_text>"]);
			sc.s_TutTouch.SetText(Drakkar.DrakkarText.Tables["Menu"][0]["<touch_continue>"]);
		}
	}
	
	/// <summary>
	/// Same sequence as the bonus tutorial, but the body text is the same for both input modes;
	/// only the continue prompt depends on the joypad.
	/// </summary>
	void MSG_TutWarning() {
		Drakkar.DrakkarTime.SetPause(true);
		GameManager_SC.PauseSounds();
		
		Player.Tutorials[(int)TUTORIALS.WARNING] = true;
		
		// Tutorial warning
		sc._guiAnimation["RaceTut"].speed = 1.0F;
		sc._guiAnimation["RaceTut"].time = 0.0F;
		sc._guiAnimation.Play("RaceTut");
		sc.tutorialTime = 0.0F;
		sc.showingTutorial = true;
		sc.s_TutTitle.SetText(Drakkar.DrakkarText.Tables["Tutorials"][0]["<warning_title>"]);
		sc.s_TutText.SetText(Drakkar.DrakkarText.Tables["Tutorials"][0]["<warning_text>"]);
		if(DrakkarJoypad.JoyPad) {
			sc.s_TutTouch.SetText(Drakkar.DrakkarText.Tables["Menu"][0]["<joy_continue>"]);
		}
		else {
			sc.s_TutTouch.SetText(Drakkar.DrakkarText.Tables["Menu"][0]["<touch_continue>"]);
		}
	}
	
	/// <summary>
	/// The pause menu turns Focus off when it opens options; this hands it back.
	/// </summary>
	void MSG_OptionsClose() {
		Drakkar.D_DrakkarGUI.MainGUI.Focus = true;
	}
	
	void MSG_AchiClose() {
		Drakkar.D_DrakkarGUI.MainGUI.Focus = true;
	}
	
	/// <summary>
	/// The LerpCall feeds its parameter into AudioListener.volume over 1 second. The sprites are
	/// looked up by name before Change_State, because PreLaunch_StateEnter already writes to
	/// s_2P_Arrow. Volumes are applied again at the end, after the state change.
	/// </summary>
	void FirstBoot() {
		sc.RaceTime = 0;
		
		Drakkar.Tweener.LerpCall(sc, delegate(float t) {
			AudioListener.volume = t;
		}, null, 1.0F);
		
		sc.s_Missile = Drakkar.D_DrakkarGUI.MainGUI.GetSprite("Missile");
		sc.s_Shock = Drakkar.D_DrakkarGUI.MainGUI.GetSprite("Shock");
		sc.s_Shield = Drakkar.D_DrakkarGUI.MainGUI.GetSprite("Shield");
		sc.s_Ammo = Drakkar.D_DrakkarGUI.MainGUI.GetSprite("Ammo");
		sc.s_XButton = Drakkar.D_DrakkarGUI.MainGUI.GetSprite("X");
		sc.s_YButton = Drakkar.D_DrakkarGUI.MainGUI.GetSprite("Y");
		sc.s_AButton = Drakkar.D_DrakkarGUI.MainGUI.GetSprite("A");
		sc.s_2P_Arrow = Drakkar.D_DrakkarGUI.MainGUI.GetSprite("2P arrow");
		sc.s_Pause = Drakkar.D_DrakkarGUI.MainGUI.GetSprite("Pause");
		
		sc.s_PistaSX = Drakkar.D_DrakkarGUI.MainGUI.GetSprite("PistaSx");
		sc.s_PistaDX = Drakkar.D_DrakkarGUI.MainGUI.GetSprite("PistaDx");
		sc.s_PistaFill = Drakkar.D_DrakkarGUI.MainGUI.GetSprite("PistaFill");
		sc.s_PistaPosition = Drakkar.D_DrakkarGUI.MainGUI.GetSprite("PistaPosition");
		
		sc.s_Speed = Drakkar.D_DrakkarGUI.MainGUI.GetSprite("Speed");
		sc.s_Time = Drakkar.D_DrakkarGUI.MainGUI.GetSprite("Time");
		
		sc.s_GetReady = Drakkar.D_DrakkarGUI.MainGUI.GetSprite("GetReady");
		sc.s_Go = Drakkar.D_DrakkarGUI.MainGUI.GetSprite("Go!");
		
		sc.s_Position = Drakkar.D_DrakkarGUI.MainGUI.GetSprite("Position");
		// Position, tutorial and signal sprites start with their trackers disabled.
		// Finish_StateEnter enables the position tracker when the race ends.
		sc.s_Position.DrivenBy.Tracker.Enable = false;
		
		sc.s_Camera = Drakkar.D_DrakkarGUI.MainGUI.GetSprite("Camera");
		sc.s_Highlighter = Drakkar.D_DrakkarGUI.MainGUI.GetSprite("Highlighter");
		sc.s_Taunt = Drakkar.D_DrakkarGUI.MainGUI.GetSprite("Taunt");
			
		sc.s_Th = Drakkar.D_DrakkarGUI.MainGUI.GetSprite("th");
		
		sc._guiAnimation = Drakkar.D_DrakkarGUI.MainGUI.animation;
		
		sc.s_TutTitle = Drakkar.D_DrakkarGUI.MainGUI.GetSprite("TutTitle");
		sc.s_TutText = Drakkar.D_DrakkarGUI.MainGUI.GetSprite("TutText");
		sc.s_TutTitle.DrivenBy.Tracker.Enable = false;
		sc.s_TutText.DrivenBy.Tracker.Enable = false;
		sc.s_TutTouch = Drakkar.D_DrakkarGUI.MainGUI.GetSprite("TutTouchToContinue");
		
		sc.s_Camera.SetEnableButton(false);
		sc.s_Taunt.SetEnableButton(false);
		
		sc.s_PauseQuit = Drakkar.D_DrakkarGUI.MainGUI.GetSprite("Quit");
		sc.s_PauseRetry = Drakkar.D_DrakkarGUI.MainGUI.GetSprite("Retry");
		sc.s_PauseOptions = Drakkar.D_DrakkarGUI.MainGUI.GetSprite("Options");
		sc.s_PauseAchievements = Drakkar.D_DrakkarGUI.MainGUI.GetSprite("Achi");
		
		sc.s_Signal = Drakkar.D_DrakkarGUI.MainGUI.GetSprite("Signal");
		sc.s_Signal.DrivenBy.Tracker.Enable = false;
		
		// MISSILI
		sc.ActiveMissiles = new List<Missile>();
		Drakkar.D_DrakkarGUI.MainGUI.Focus = true;
		
		// FIREWORKS
		sc.Fireworks1 = Drakkar.D_DrakkarGUI.MainGUI.CustomTransforms[2].particleSystem;
		sc.Fireworks2 = Drakkar.D_DrakkarGUI.MainGUI.CustomTransforms[3].particleSystem;
		
		Drakkar.AudioManager.SetTypeVolume(Drakkar.SoundFX.TYPE.MUSIC, Player.SaveGame.Options.Music);
		Drakkar.AudioManager.SetTypeVolume(Drakkar.SoundFX.TYPE.UI, Player.SaveGame.Options.Sfx);
		
		// MULTIPLAYER - VS
		if(Player.Multiplayer) {
			// In multiplayer a NetworkView is added at runtime with nothing observed and
			// synchronization off, so it streams no state by itself. OtherCarFinished is reset so
			// a stale value cannot end the finish wait early.
			sc._gameObject.AddComponent(typeof(NetworkView));
			sc.NView = sc.networkView;
			sc.NView.observed = null;
			sc.NView.stateSynchronization = NetworkStateSynchronization.Off;
			
			Player.OtherCarFinished = false;
		}
		// The opponent arrow is tracked only in multiplayer.
		sc.s_2P_Arrow.DrivenBy.Tracker.Enable = Player.Multiplayer;
		
		Change_State((int)STATES.PRE_LAUNCH);
		
		MSG_MusicVolume();
		MSG_SfxVolume();
	}
	
	/// <summary>
	/// Single player moves to GET_READY on a 1 second timer. In multiplayer the arrow is labelled
	/// with the opponent's name (car 1 on the server, car 0 on a client), and PreLaunch_StateUpdate
	/// does the transition.
	/// </summary>
	void PreLaunch_StateEnter() {
		LoadingManager.instance.animation.Stop();
		
		// SINGLE PLAYER
		if (!Player.Multiplayer) {
			Set_Timer_ChangeState(1.0F, (int)STATES.GET_READY);
		}
		// MULTIPLAYER 1v1
		else {
			sc.s_2P_Arrow.SetText(Car_SC.Cars[(Player.isServer) ? 1 : 0].Customization.Name);
		}
	}
	
	/// <summary>
	/// Ready handshake: until RemotePlayerReady is set, MP_ReadyForRace is resent about once a
	/// second, because the counter adds deltaTime and resets after passing 1.0. Once the remote
	/// side is ready, one more notice is sent before GET_READY.
	/// </summary>
	void PreLaunch_StateUpdate() {
		if(sc.RemotePlayerReady) {
			sc.MP_ReadyForRace();
			Change_State((int)STATES.GET_READY);
		}
		else if(sc.remoteNotificationCounter > 1.0F) {
			sc.remoteNotificationCounter = 0;
			sc.MP_ReadyForRace();
		}
		else
			sc.remoteNotificationCounter += Time.deltaTime;
	}
	
	/// <summary>
	/// Each countdown adds one to the counter that Pause_Retry compares with 2 before showing an
	/// ad. The 5 second timer leads to RUN, and the pause button and Focus stay off during the
	/// countdown. In single player, the first unseen tutorial for the current input (tilt, then
	/// joypad, then touch) pauses time instead of starting "GetReady".
	/// </summary>
	void GetReady_StateEnter() {
		LoadingManager.Hide();
		
		Player.SaveGame.Ads_ShowAdsRace_Counter++;
		
		// Begin Timer
		if(RoadBuilder.instance.Partenza) {
			RoadBuilder.instance.Partenza.Init();
			RoadBuilder.instance.Partenza.Play();
			Drakkar.AudioManager.SetTypeVolume(Drakkar.SoundFX.TYPE.UI, Player.SaveGame.Options.Sfx);
		}
		Set_Timer_ChangeState(5.0F, (int)STATES.RUN);
		sc.s_Pause.SetEnableButton(false);
		
		Drakkar.D_DrakkarGUI.MainGUI.Focus = false;
		
		if (!Player.Multiplayer && Player.Tutorials != null) {
			// TILT
			if (Player.SaveGame.Options.TiltToSteer) {
				if (!Player.Tutorials[(int)TUTORIALS.TILTING]) {
					Drakkar.DrakkarTime.SetPause(true);
					GameManager_SC.PauseSounds();
					
					Player.Tutorials[(int)TUTORIALS.TILTING] = true;
					
					// Tutorial racing
					sc._guiAnimation["RaceTut"].speed = 1.0F;
					sc._guiAnimation["RaceTut"].time = 0.0F;
					sc._guiAnimation.Play("RaceTut");
					sc.tutorialTime = 0.0F;
					sc.showingTutorial = true;
					sc.s_TutTitle.SetText(Drakkar.DrakkarText.Tables["Tutorials"][0]["<racing_title>"]);
					sc.s_TutText.SetText(Drakkar.DrakkarText.Tables["Tutorials"][0]["<tilt_text>"]);
					sc.s_TutTouch.SetText(Drakkar.DrakkarText.Tables["Menu"][0]["<touch_continue>"]);
				}
				else {
					// Start animation
					Drakkar.D_DrakkarGUI.MainGUI.animation.Play("GetReady");
					Drakkar.D_DrakkarGUI.MainGUI.animation["GetReady"].time = 0.0F;
				}
			}
			// JOYPAD
			else if(DrakkarJoypad.JoyPad) {
				if (!Player.Tutorials[(int)TUTORIALS.RACE_JOYPAD]) {
					Drakkar.DrakkarTime.SetPause(true);
					GameManager_SC.PauseSounds();
					
					Player.Tutorials[(int)TUTORIALS.RACE_JOYPAD] = true;
					
					// Tutorial racing
					sc._guiAnimation["RaceTut"].speed = 1.0F;
					sc._guiAnimation["RaceTut"].time = 0.0F;
					sc._guiAnimation.Play("RaceTut");
					sc.tutorialTime = 0.0F;
					sc.showingTutorial = true;
					sc.s_TutTitle.SetText(Drakkar.DrakkarText.Tables["Tutorials"][0]["<racing_title>"]);
					sc.s_TutText.SetText(Drakkar.DrakkarText.Tables["Tutorials"][0]["<joy_text>"]);
					sc.s_TutTouch.SetText(Drakkar.DrakkarText.Tables["Menu"][0]["<joy_continue>"]);
				}
				else {
					// Start animation
					Drakkar.D_DrakkarGUI.MainGUI.animation.Play("GetReady");
					Drakkar.D_DrakkarGUI.MainGUI.animation["GetReady"].time = 0.0F;
				}
			}
			// TOUCH
			else {
				if (!Player.Tutorials[(int)TUTORIALS.RACING]) {
					Drakkar.DrakkarTime.SetPause(true);
					GameManager_SC.PauseSounds();
					
					Player.Tutorials[(int)TUTORIALS.RACING] = true;
					
					// Tutorial racing
					sc._guiAnimation["RaceTut"].speed = 1.0F;
					sc._guiAnimation["RaceTut"].time = 0.0F;
					sc._guiAnimation.Play("RaceTut");
					sc.showingTutorial = true;
					sc.s_TutTitle.SetText(Drakkar.DrakkarText.Tables["Tutorials"][0]["<racing_title>"]);
					sc.s_TutText.SetText(Drakkar.DrakkarText.Tables["Tutorials"][0]["<racing_text>"]);
					sc.s_TutTouch.SetText(Drakkar.DrakkarText.Tables["Menu"][0]["<touch_continue>"]);
				}
				else {
					// Start animation
					Drakkar.D_DrakkarGUI.MainGUI.animation.Play("GetReady");
					Drakkar.D_DrakkarGUI.MainGUI.animation["GetReady"].time = 0.0F;
				}
			}
		}
		else {
			// Start animation
			Drakkar.D_DrakkarGUI.MainGUI.animation.Play("GetReady");
			Drakkar.D_DrakkarGUI.MainGUI.animation["GetReady"].time = 0.0F;
		}
	}
	
	/// <summary>
	/// Car sorting is skipped while a tutorial is on screen.
	/// </summary>
	void GetReady_StateUpdate() {
		if(!sc.showingTutorial)
			sc.SortCars();
		else {
			sc.DismissTutorial();
		}
	}
	
	/// <summary>
	/// RaceTime is zeroed here so the countdown does not count toward it. Music starts 0.8 seconds
	/// after "Go".
	/// </summary>
	void GetReady_StateExit() {
		sc.RaceTime = 0.0F;
		
		// Start animation
		Drakkar.D_DrakkarGUI.MainGUI.animation.Play("Go");
		Drakkar.D_DrakkarGUI.MainGUI.animation["Go"].time = 0.0F;
		Drakkar.Tweener.DelayCall(sc, StartMusic, 0.8F);
	}
	
	/// <summary>
	/// The tween parameter is unused. The music volume is applied again once the track is playing.
	/// </summary>
	void StartMusic(float t) {
		sc.audioM.PlaySound(Camera_SC.instance.Music, (byte)Drakkar.AudioManager.Channel.MUSIC);
		MSG_MusicVolume();
	}
	
	/// <summary>
	/// Also entered when resuming from pause. The canRun check sends "run" only to cars that are
	/// not running yet, and the truth test on c skips null or destroyed cars. This re-enables the
	/// pause and camera buttons that the countdown disabled.
	/// </summary>
	void Run_StateEnter() {
		MSG_MusicVolume();
		MSG_SfxVolume();
		
		foreach(Car_SC c in Car_SC.Cars) {
			if(c && !c.canRun)
				c.Get_Msg("run", sc);
		}
		
		Drakkar.D_DrakkarGUI.MainGUI.Focus = true;
		sc.s_Pause.SetEnableButton(true);
		sc.s_Camera.SetEnableButton(true);
	}
	
	/// <summary>
	/// Order per frame: tutorial dismissal, sorting, race time, then pause, camera and taunt input.
	/// The camera tutorial fires once, after the followed car passes 200 units from the start, and
	/// it also shows the highlighter.
	/// </summary>
	void Run_StateUpdate() {
		if(sc.showingTutorial)
			sc.DismissTutorial();
		
		// Order cars by their position
		sc.SortCars();
		sc.SortMissiles();
		
		sc.RaceTime += Time.deltaTime;
		
		sc.HandlePause();
		sc.HandleCameraSwitch();
		sc.HandleMultiplayerTaunt();
		
		if(!Player.Multiplayer && Player.Tutorials != null) {
			if(!Player.Tutorials[(int)TUTORIALS.CAMERA_CHANGE] && Car_SC.Cars[Camera_SC.instance.FollowingPlayerNumber].lengthFromStart > 200.0F) {
				Drakkar.DrakkarTime.SetPause(true);
				GameManager_SC.PauseSounds();
				
				Player.Tutorials[(int)TUTORIALS.CAMERA_CHANGE] = true;
				
				// Tutorial camera
				sc._guiAnimation["RaceTut"].speed = 1.0F;
				sc._guiAnimation["RaceTut"].time = 0.0F;
				sc._guiAnimation.Play("RaceTut");
				sc.tutorialTime = 0.0F;
				sc.showingTutorial = true;
				sc.s_Highlighter.SetEnable(true);
				sc.s_TutTitle.SetText(Drakkar.DrakkarText.Tables["Tutorials"][0]["<camera_title>"]);
				if(DrakkarJoypad.JoyPad) {
					sc.s_TutText.SetText(Drakkar.DrakkarText.Tables["Tutorials"][0]["<cameraJoy_text>"]);
					sc.s_TutTouch.SetText(Drakkar.DrakkarText.Tables["Menu"][0]["<joy_continue>"]);
				}
				else {
					sc.s_TutText.SetText(Drakkar.DrakkarText.Tables["Tutorials"][0]["<camera_text>"]);
					sc.s_TutTouch.SetText(Drakkar.DrakkarText.Tables["Menu"][0]["<touch_continue>"]);
				}
			}
		}
		
		// The S key opens the same Resume_SC screen that Finish_StateTimer shows.
		if(Input.GetKeyDown(KeyCode.S)) {
			Resume_SC.Show(sc);
		}
	}
	
	/// <summary>
	/// RacePosition is zero-based, so the text shows p+1 with a suffix: p = 0 gives "1" + "st" plus
	/// fireworks, and p = 3 gives "4" + "th".
	/// </summary>
	void Finish_StateEnter() {
		// Stampa posizione a fine gara
		int p = Car_SC.Cars[Camera_SC.instance.FollowingPlayerNumber].RacePosition;
		sc.s_Position.DrivenBy.Tracker.Enable = true;
		
		sc._guiAnimation.Stop("Signal");
		sc.s_Signal.DrivenBy.Tracker.Enable = false;
		
		sc.s_Position.SetText((p+1).ToString());
		switch(p) {
		case 0:
			// Fuochi d'artificio per il primo posto
			sc.Fireworks1.gameObject.SetActive(true);
			sc.Fireworks2.gameObject.SetActive(true);
			sc.Fireworks1.Play();
			sc.Fireworks2.Play();
			
			sc.s_Th.SetText("st");
			break;
		case 1:
			sc.s_Th.SetText("nd");
			break;
		case 2:
			sc.s_Th.SetText("rd");
			break;
		default:
			sc.s_Th.SetText("th");
			break;
		}
		
		// Scales the position sprite over 3 seconds, then hides it. Single player waits 3 seconds;
		// multiplayer reports the finish and waits up to 5 seconds.
		Drakkar.Tweener.LerpTransformCallGUI(sc, ScaleFinalPosition, HideFinalPosition, 3.0F, null , sc.s_Position.DrivenBy.Driver);
		
		// Vai alla schermata di fine
		if(!Player.Multiplayer)
			Set_Timer(3.0F); //! DEVE ESSERE MINORE O UGUALE A QUELLO DELLA TWEEN
		else {
			sc.MP_Finished();
			Set_Timer(5.0F);
		}
	}
	
	/// <summary>
	/// multiplayerResumeShow stops Finish_StateUpdate from showing the screen a second time.
	/// </summary>
	void Finish_StateTimer() {
		Resume_SC.Show(sc);
		sc.multiplayerResumeShow = true;
	}
	
	/// <summary>
	/// If the other car finishes before the 5 second timer ends, the timer is stopped and the
	/// results are shown at once.
	/// </summary>
	void Finish_StateUpdate() {
		if(Player.Multiplayer && !sc.multiplayerResumeShow && Player.OtherCarFinished) {
			Stop_Timer();
			Finish_StateTimer();
		}
	}
	
	/// <summary>
	/// Scale grows from 0.7 at t = 0 to 2.0 at t = 1; at t = 0.5 it is 0.7 + 0.65 = 1.35.
	/// </summary>
	void ScaleFinalPosition(float t, Transform tr) {
		tr.localScale = Vector3.one * (0.7F + t * 1.3F);
	}
	
	/// <summary>
	/// Completion callback; the arguments are unused.
	/// </summary>
	void HideFinalPosition(float t, Transform tr) {
		sc.s_Position.DrivenBy.Tracker.Enable = false;
	}
	
	/// <summary>
	/// The panel slides up over 0.5 seconds from CustomTransforms[0] to [1] while time and sounds
	/// are paused.
	/// </summary>
	void Pause_StateEnter() {
		// Multiplayer: stop di pausa e invia messaggio all'altro
		if(Player.Multiplayer)
			sc.MP_Pause();
		
		// Ferma i suoni
		GameManager_SC.PauseSounds();
		
		Drakkar.DrakkarTime.SetPause(true);
		sc.s_Pause.DrivenBy.Tracker.Enable = true;
		Drakkar.D_DrakkarGUI.MainGUI.Focus = true;
		Drakkar.Tweener.LerpTransformCallGUI(this, SlideUpPausePanel, null, 0.5F, Camera_SC.instance.SmoothGUI, sc.s_Pause.DrivenBy.Driver);
	}
	
	/// <summary>
	/// DriveGUI runs first so the button checks see this frame's input. When the resume is
	/// triggered by the unpause flag, MP_Unpause is not sent. The early return skips the other
	/// buttons, and RUN is entered only when the slide-down tween completes in ResumeFromPause.
	/// </summary>
	void Pause_StateUpdate() {
		DrakkarInput.DriveGUI(Drakkar.D_DrakkarGUI.MainGUI);
		
		if(DrakkarInput.Button(sc.s_Pause, 1, 0) || DrakkarJoypad.Pause() || DrakkarInput.GetBack() || sc.unpause) {
			// Multiplayer: tolgo me dalla pausa e invia messaggio all'altro
			if(Player.Multiplayer && !sc.unpause)
				sc.MP_Unpause();
			sc.unpause = false;
			
			sc.PlayClick();
			
			Drakkar.Tweener.LerpTransformCallGUI(this, SlideDownPausePanel, ResumeFromPause, 0.5F, Camera_SC.instance.SmoothGUI, sc.s_Pause.DrivenBy.Driver);
			
			GameManager_SC.ResumeSounds();
			return;
		}
		// Quit and Retry open a confirm dialog whose answer comes back as the matching state
		// message. Focus stays off until "NO" or a load.
		if(DrakkarInput.Button(sc.s_PauseQuit, 1, 0)) {
			sc.PlayClick();
			Drakkar.D_DrakkarGUI.MainGUI.Focus = false;
			
			Confirm_SC.Show(Drakkar.DrakkarText.Tables["Menu"][0]["<quit_race>"], sc, "Quit");
		}
		if(DrakkarInput.Button(sc.s_PauseRetry, 1, 0)) {
			sc.PlayClick();
			Drakkar.D_DrakkarGUI.MainGUI.Focus = false;
			
			Confirm_SC.Show(Drakkar.DrakkarText.Tables["Menu"][0]["<restart_race>"], sc, "Retry");
		}
		if(DrakkarInput.Button(sc.s_PauseOptions, 1, 0)) {
			sc.PlayClick();
			Drakkar.D_DrakkarGUI.MainGUI.Focus = false;
			
			Options_SC.Show(sc);
		}
		if(DrakkarInput.Button(sc.s_PauseAchievements, 1, 0)) {
			sc.PlayClick();
			Drakkar.D_DrakkarGUI.MainGUI.Focus = false;
			
			AchieView.Show(sc);
		}
	}
	
	void Pause_No() {
		Drakkar.D_DrakkarGUI.MainGUI.Focus = true;
	}
	
	/// <summary>
	/// An ad is shown only when the counter is at least 2 and an ad is ready. The counter is reset
	/// and saved only when the ad finishes, so a skipped ad leaves it unchanged. In multiplayer the
	/// other side is told to load the same map before cleanup.
	/// </summary>
	void Pause_Retry() {
		Drakkar.DrakkarTime.SetPause(false);
		Player.LoadLevelFromPlayer = true;
		
		// Lancia ads
		Debug.Log(Player.SaveGame.Ads_ShowAdsRace_Counter);
		if(Player.SaveGame.Ads_ShowAdsRace_Counter >= 2 && UnityEngine.Advertisements.Advertisement.isReady(null)) {
			UnityEngine.Advertisements.ShowOptions vid = new UnityEngine.Advertisements.ShowOptions();
			vid.pause = true;
			vid.resultCallback = delegate(UnityEngine.Advertisements.ShowResult result) {
				if(result == UnityEngine.Advertisements.ShowResult.Finished) {
					Player.SaveGame.Ads_ShowAdsRace_Counter = 0;
					Player.Save();
				}
			};
			
			UnityEngine.Advertisements.Advertisement.Show(null, vid);
		}
		
		// Multiplayer comunica carica
		if(Player.Multiplayer)
			GameManager_SC.instance.MP_LoadMap(Player.SaveGame.CurrentLevel);
		
		sc.CleanUp();
		Player.SaveAchievements();
		LoadingManager.Show(ResourcesList.GetMapNameFromTrack(Player.SaveGame.CurrentLevel));
	}
	
	/// <summary>
	/// Time is unpaused before cleanup and loading; multiplayer also disconnects.
	/// </summary>
	void Pause_Quit() {
		Drakkar.DrakkarTime.SetPause(false);
		sc.CleanUp();
		Player.SaveAchievements();
		
		if(Player.Multiplayer)
			sc.Disconnect();
		
		LoadingManager.Show(GameManager_SC.MainMenuLevel);
	}
	
	/// <summary>
	/// Moves the panel from CustomTransforms[0] to [1] as t goes from 0 to 1; SlideDownPausePanel
	/// runs the same path in reverse.
	/// </summary>
	void SlideUpPausePanel(float t, Transform tr) {
		tr.localPosition = Vector3.Lerp(Drakkar.D_DrakkarGUI.MainGUI.CustomTransforms[0].localPosition, Drakkar.D_DrakkarGUI.MainGUI.CustomTransforms[1].localPosition, t);
	}
	
	void SlideDownPausePanel(float t, Transform tr) {
		tr.localPosition = Vector3.Lerp(Drakkar.D_DrakkarGUI.MainGUI.CustomTransforms[1].localPosition, Drakkar.D_DrakkarGUI.MainGUI.CustomTransforms[0].localPosition, t);
	}
	
	/// <summary>
	/// Runs when the slide-down finishes. It unpauses time, saves achievements and hides the panel
	/// before returning to RUN, so Run_StateEnter runs again.
	/// </summary>
	void ResumeFromPause(float t, Transform tr) {
		Drakkar.DrakkarTime.SetPause(false);
		Player.SaveAchievements();
		
		sc.s_Pause.DrivenBy.Tracker.Enable = false;
		Change_State((int)STATES.RUN);
	}
	
	void Options_StateEnter() {
		Options_SC.Show(sc);
	}
	
	/// <summary>
	/// Runs on the machine's external update event, whatever the current state. Game-center
	/// messages are processed only when GCMultiplayer is set.
	/// </summary>
	void ExternalUpdate() {
		sc.UpdateCarGUI();
		sc.MultiplayerClientUpdate();
		if(Player.GCMultiplayer)
			sc.ProcessGPGMessages();
	}
}
