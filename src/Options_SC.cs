/*
 * Holds the options screen's sprites and the static references used to open it. Show records the
 * caller, marks the screen visible and shows the GUI with focus. OnEnable caches the GUI and the
 * Back sprite, while the state machine fills in the other sprites.
 */
using UnityEngine;
using Drakkar;

public class Options_SC : State_Controller {

	//-----------------
	//- Declarations -
	//-----------------
	public SoundFX Button;

	//GUI Sprites
	 internal DrakkarSprite s_Back;
	 internal DrakkarSprite s_Tilt;
	 internal DrakkarSprite s_Music;
	 internal DrakkarSprite s_Sfx;
	 internal DrakkarSprite s_ResetGame;
	 internal DrakkarSprite s_ResetTutorials;
	 internal DrakkarSprite s_Quality;

	 internal static State_Controller parent;
	 internal static Options_SC instance;
	 internal static bool visible;

	 internal AudioManager Audio;

	 /* Singleton for SM control external */ 
	 internal static DrakkarGUI optionsGUI = null;

	//------------
	//- Functions -
	//------------

	//-----------------------
	//Public functions that can be called from othe objects
	public static void Show(State_Controller owner) {
		parent = owner;
		visible = true;
		// optionsGUI stays null until OnEnable or Init_StateEnter runs, so Show needs this
		// component enabled first.
		optionsGUI.Show();
		optionsGUI.Focus = true;
	}

	void OnEnable() {		
		optionsGUI = GetComponent<DrakkarGUI>();
		s_Back = optionsGUI.GetSprite("Back");
		Reset();
	}

	//-----------------------
	//Manage the sound
	public void PlayClick() {
		if (MainMenu_SC.instance) {
			MainMenu_SC.instance.PlayClick();
		}
		if (GameManager_SC.instance) {
			GameManager_SC.instance.PlayClick();
		}
	}
}
