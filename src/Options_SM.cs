/*
 * Runs the options screen as a state machine over Options_SC. INIT caches the sprites and audio,
 * then moves straight to SHOW. Entering SHOW pushes the saved music and sfx volumes to the audio
 * system and notifies any game or menu manager. Each SHOW update polls every control. Back moves
 * to HIDE, which has no events, so polling stops. Confirm dialogs reply through the registered
 * messages, which return focus to this GUI.
 */
using UnityEngine;
using Drakkar;

public class Options_SM : StateMachine<Options_SC> {

	//--------------------------------
	//Declaration of all machine states
	//--------------------------------
	public enum STATES {
		/// <summary>
		/// States are cast to byte and NUM_STATES is passed as the state count, so new states
		/// belong before it.
		/// </summary>
		INIT,//= DON'T TOUCH THIS
		SHOW,// = START STATE
		HIDE,
		NUM_STATES	//	= DON'T TOUCH THIS	
	}
	public STATES InitialState;

	//--------------------------------
	//Functions
	//--------------------------------
	void Awake() {
		camera.enabled = true;
		GetComponent<Camera>().depth = 10;
		Init_StateMachine((byte)STATES.NUM_STATES, (byte)InitialState);
	}

	//Setup states states and
	//connect events to functions
	protected override void Setup_States() {

		//-----------------
		//-Message callers-
		//-----------------
		Register_Msg("resetGame", MSG_ResetGame);
		Register_Msg("resetTut", MSG_ResetTutorials);
		// Sent when a confirm dialog is declined; only input focus has to come back.
		Register_Msg("NO",delegate() {Options_SC.optionsGUI.Focus = true;});
		
		//State INIT
		Edit_State((byte)STATES.INIT);
		Set_State_Event(SM_STATE_EVENT.STATE_ENTER, Init_StateEnter);
		
		//State SHOW
		Edit_State((byte)STATES.SHOW);
		Set_State_Event(SM_STATE_EVENT.STATE_ENTER, Show_StateEnter);
		Set_State_Event(SM_STATE_EVENT.STATE_UPDATE, Show_StateUpdate);
	}
	//-----------------------------------------
	//Event functions
	//-----------------------------------------
	void MSG_ResetGame() {
		Options_SC.optionsGUI.Focus = true;
		// All PlayerPrefs are wiped before Player.Reset, and the tutorial reset that follows saves
		// the tutorials again afterwards.
		PlayerPrefs.DeleteAll();
		Player.Reset();
		MSG_ResetTutorials();
	}

	void MSG_ResetTutorials() {
		Options_SC.optionsGUI.Focus = true;
		Player.Tutorials.Reset(false);
		Player.SaveTutorials();
	}

	void Init_StateEnter() {
		//Link the reference to the script
		Options_SC.instance = sc;
		Options_SC.optionsGUI = sc.GetComponent<DrakkarGUI>();
		sc.s_Tilt = Options_SC.optionsGUI.GetSprite("Tilt");
		sc.s_Music = Options_SC.optionsGUI.GetSprite("Music");
		sc.s_Sfx = Options_SC.optionsGUI.GetSprite("Sfx");
		sc.s_ResetGame = Options_SC.optionsGUI.GetSprite("ResetGame");
		sc.s_ResetTutorials = Options_SC.optionsGUI.GetSprite("ResetTut");
		sc.s_Quality = Options_SC.optionsGUI.GetSprite("Quality");
		Change_State ((byte)STATES.SHOW);

		sc.Audio = new AudioManager(sc._gameObject);
	}
	
	void Show_StateEnter() {
		camera.enabled = true;
		
		//Bring the menu to front
		Options_SC.optionsGUI.Focus = true;
		
		// Slider returns the current value here, which is written back and applied so the mixer
		// matches the saved options as soon as the screen opens.
		float vol = DrakkarInput.Slider(sc.s_Music, Player.SaveGame.Options.Music);
		Player.SaveGame.Options.Music = vol;
		AudioManager.SetTypeVolume(SoundFX.TYPE.MUSIC, Player.SaveGame.Options.Music);

		if (GameManager_SC.instance) {
			GameManager_SC.instance.Get_Msg("musicVol", sc);
		}
		if (MainMenu_SC.instance) {
			MainMenu_SC.instance.Get_Msg("musicVol", sc);
		}
	    
		vol = DrakkarInput.Slider(sc.s_Sfx, Player.SaveGame.Options.Sfx);
		Player.SaveGame.Options.Sfx = vol;
		AudioManager.SetTypeVolume(SoundFX.TYPE.SFX, Player.SaveGame.Options.Sfx);

		if (GameManager_SC.instance) {
			GameManager_SC.instance.Get_Msg("sfxVol", sc);
		}
		if (MainMenu_SC.instance) {
			MainMenu_SC.instance.Get_Msg("sfxVol", sc);
		}

		//Reset Game can't be accesed outside the menu
		sc.s_ResetGame.SetEnableButton(GameManager_SC.instance == null);
	}

	void Show_StateUpdate() {
		//We need to "drive" input if we now want to move through the menu with the arrow keys
		DrakkarInput.DriveGUI( Options_SC.optionsGUI );
		
		// Back, the platform back key or the joypad back button all close the screen: focus is
		// dropped, the settings are saved, and the parent set in Show receives optClose.
		if ( DrakkarInput.Button( sc.s_Back, 1, 0 ) || DrakkarInput.GetBack() || DrakkarJoypad.GetBack() ) {
			sc.PlayClick();
			Options_SC.optionsGUI.Focus = false;
			Options_SC.optionsGUI.HideWithAnim();
			Change_State ((byte)STATES.HIDE);

			Player.Save();

			Options_SC.parent.Get_Msg("optClose", sc);
		}
		
		if ( DrakkarInput.Button( sc.s_ResetGame, 1, 0 ) ) {
			sc.PlayClick();
			Options_SC.optionsGUI.Focus = false;
			// Focus is released so the dialog owns input; the message name resetGame is registered
			// above to MSG_ResetGame, which gives focus back.
			Confirm_SC.Show( DrakkarText.Tables["Menu"][0]["<reset?>"], sc, "resetGame");
		}

		if ( DrakkarInput.Button( sc.s_ResetTutorials, 1, 0 ) ) {
			sc.PlayClick();
			Options_SC.optionsGUI.Focus = false;
			Confirm_SC.Show( DrakkarText.Tables["Menu"][0]["<tutorials?>"], sc, "resetTut");
		}

		//Figure out if the Toggle changes to true/false
		bool bb;
		// ToggleButton returns the new state; the click plays and the option is stored only when
		// it differs from the saved value, not on every frame.
		bb = DrakkarInput.ToggleButton(sc.s_Tilt, Player.SaveGame.Options.TiltToSteer);
		if ( bb != Player.SaveGame.Options.TiltToSteer ) {
			sc.PlayClick();
			Player.SaveGame.Options.TiltToSteer = bb;
		}

		bb = DrakkarInput.ToggleButton(sc.s_Quality, Player.SaveGame.Options.HighQuality);
		if ( bb != Player.SaveGame.Options.HighQuality ) {
			sc.PlayClick();
			Player.SaveGame.Options.HighQuality = bb;
			// Quality is re-applied only on an actual change.
			Player.SetQuality();
		}
	    
		float f;
		f = DrakkarInput.Slider(sc.s_Music, Player.SaveGame.Options.Music);
		// Exact float comparison means any slider movement counts as a change, and volume updates
		// and messages go out only then.
		if ( f != Player.SaveGame.Options.Music ) {
			Player.SaveGame.Options.Music = f;
			AudioManager.SetTypeVolume(SoundFX.TYPE.MUSIC, Player.SaveGame.Options.Music);

			if (GameManager_SC.instance) {
				GameManager_SC.instance.Get_Msg("musicVol", sc);
			}
			if (MainMenu_SC.instance) {
				MainMenu_SC.instance.Get_Msg("musicVol", sc);
			}
		}
	    
		f = DrakkarInput.Slider(sc.s_Sfx, Player.SaveGame.Options.Sfx);
		if ( f != Player.SaveGame.Options.Sfx ) {
			Player.SaveGame.Options.Sfx = f;
			AudioManager.SetTypeVolume(SoundFX.TYPE.SFX, Player.SaveGame.Options.Sfx);

			if (GameManager_SC.instance) {
				GameManager_SC.instance.Get_Msg("sfxVol", sc);
			}
			if (MainMenu_SC.instance) {
				MainMenu_SC.instance.Get_Msg("sfxVol", sc);
			}
		}
	}
}
