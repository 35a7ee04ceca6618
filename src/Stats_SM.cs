/*
 * Runs the upgrade screen as a three-state machine over Stats_SC. INIT looks up every sprite by
 * name, publishes the controller and GUI through Stats_SC's statics, then moves to SHOW. SHOW
 * redraws the bars every frame and turns button presses into confirmation dialogs. Each dialog is
 * given a message name that matches a handler registered in Setup_States, and those handlers spend
 * bananas, raise a skill or play a rewarded ad. Back saves the game, moves to HIDE and sends the
 * parent "statsClose".
 */
using Drakkar;
using UnityEngine;
using UnityEngine.Advertisements;

public class Stats_SM : StateMachine<Stats_SC>
{
	public enum STATES : int
	{
		INIT = 0,
		SHOW,
		HIDE,
		
		NUM_STATES
	}
	
	public STATES InitialState;
	
#region SETUP
	private void Awake()
	{
		camera.enabled = true;
		// Depth 10 draws this screen over any camera with a lower depth.
		GetComponent<Camera>().depth = 10.0f;
		
		// NUM_STATES serves as the state count, so the states must stay numbered from zero without
		// gaps.
		Init_StateMachine((byte)STATES.NUM_STATES, (byte)InitialState);
	}
	
	protected override void Setup_States ()
	{
		Edit_State((byte)STATES.INIT);
		Set_State_Event(SM_STATE_EVENT.ENTER, Init_StateEnter);
		// "NO" is the message the info alerts are given; it only gives focus back to the screen.
		Register_Msg("NO", delegate { Stats_SC.statsGUI.Focus = true; });
		
		Edit_State((byte)STATES.SHOW);
		Set_State_Event(SM_STATE_EVENT.ENTER, Show_StateEnter);
		Set_State_Event(SM_STATE_EVENT.UPDATE, Show_StateUpdate);
		
		Register_State_Msg("+speed", MSG_AddSpeed);
		Register_State_Msg("+acceleration", MSG_AddAcceleration);
		Register_State_Msg("+stability", MSG_AddStability);
		Register_State_Msg("+grip", MSG_AddGrip);
		Register_State_Msg("+500ads", MSG_AddCoinsByAds);
	}
	
	/// <summary>
	/// The ad plays with pause set. Only a finished view grants 500 bananas, clears Ads_CanAddCoins
	/// so the offer disappears, and saves. Any other result only restores focus.
	/// </summary>
	void MSG_AddCoinsByAds()
	{
		// If no ad is ready nothing is paid and the screen takes input again at once.
		if(Advertisement.isReady())
		{
			ShowOptions options = new ShowOptions();
			options.pause = true;
			options.resultCallback = delegate(ShowResult result) 
			{
				if(result == ShowResult.Finished)
				{
					Player.SaveGame.Skills.Bananas += 500; //+500 bananas
					Player.SaveGame.Ads_CanAddCoins = false;
					Player.Save();
				}

				Stats_SC.statsGUI.Focus = true;
			};
			
			Advertisement.Show(null, options);
		}
		else
		{
			Stats_SC.statsGUI.Focus = true;
		}
	}
	
	/// <summary>
	/// The cost is read at the current skill level before the skill rises by 0.031. Focus comes
	/// back here because it was cleared when the dialog opened. Nothing is saved until the screen
	/// is left.
	/// </summary>
	void MSG_AddSpeed()
	{
		Player.SaveGame.Skills.Bananas -= Player.SaveGame.Skills.GetSkillCost(Player.SaveGame.Skills.MaxSpeed);
		Player.SaveGame.Skills.MaxSpeed += 0.031f;
		
		Stats_SC.statsGUI.Focus = true;
		Achievements.CheckStats();
	}
	
	void MSG_AddAcceleration()
	{
		Player.SaveGame.Skills.Bananas -= Player.SaveGame.Skills.GetSkillCost(Player.SaveGame.Skills.Acceleration);
		Player.SaveGame.Skills.Acceleration += 0.031f;
		
		Stats_SC.statsGUI.Focus = true;
		Achievements.CheckStats();
	}
	
	void MSG_AddStability()
	{
		Player.SaveGame.Skills.Bananas -= Player.SaveGame.Skills.GetSkillCost(Player.SaveGame.Skills.Stability);
		Player.SaveGame.Skills.Stability += 0.031f;
		
		Stats_SC.statsGUI.Focus = true;
		Achievements.CheckStats();
	}
	
	void MSG_AddGrip()
	{
		Player.SaveGame.Skills.Bananas -= Player.SaveGame.Skills.GetSkillCost(Player.SaveGame.Skills.Grip);
		Player.SaveGame.Skills.Grip += 0.031f;
		
		Stats_SC.statsGUI.Focus = true;
		Achievements.CheckStats();
	}
	
	void Init_StateEnter()
	{
		// These names must match the sprites in the GUI. Each skill's Carve1 and Carve3 sprites
		// mark the ends of its bar's travel in UpdateBars.
		Stats_SC.instance = sc;
		Stats_SC.statsGUI = sc.GetComponent<DrakkarGUI>();
		
		sc.s_Bananas = Stats_SC.statsGUI.GetSprite("Bananas");
		sc.s_Back = Stats_SC.statsGUI.GetSprite("Back");
		
		sc.s_SpeedMin = Stats_SC.statsGUI.GetSprite("Speed_Carve1");
		sc.s_SpeedMax = Stats_SC.statsGUI.GetSprite("Speed_Carve3");
		sc.s_Speed = Stats_SC.statsGUI.GetSprite("Speed_Bar3");
		sc.s_SpeedCost = Stats_SC.statsGUI.GetSprite("Speed_Cost");
		sc.s_SpeedAdd = Stats_SC.statsGUI.GetSprite("Speed_Add");
		
		sc.s_AccelerationMin = Stats_SC.statsGUI.GetSprite("Acceleration_Carve1");
		sc.s_AccelerationMax = Stats_SC.statsGUI.GetSprite("Acceleration_Carve3");
		sc.s_Acceleration = Stats_SC.statsGUI.GetSprite("Acceleration_Bar3");
		sc.s_AccelerationCost = Stats_SC.statsGUI.GetSprite("Acceleration_Cost");
		sc.s_AccelerationAdd = Stats_SC.statsGUI.GetSprite("Acceleration_Add");
		
		sc.s_StabilityMin = Stats_SC.statsGUI.GetSprite("Stability_Carve1");
		sc.s_StabilityMax = Stats_SC.statsGUI.GetSprite("Stability_Carve3");
		sc.s_Stability = Stats_SC.statsGUI.GetSprite("Stability_Bar3");
		sc.s_StabilityCost = Stats_SC.statsGUI.GetSprite("Stability_Cost");
		sc.s_StabilityAdd = Stats_SC.statsGUI.GetSprite("Stability_Add");
		
		sc.s_GripMin = Stats_SC.statsGUI.GetSprite("Grip_Carve1");
		sc.s_GripMax = Stats_SC.statsGUI.GetSprite("Grip_Carve3");
		sc.s_Grip = Stats_SC.statsGUI.GetSprite("Grip_Bar3");
		sc.s_GripCost = Stats_SC.statsGUI.GetSprite("Grip_Cost");
		sc.s_GripAdd = Stats_SC.statsGUI.GetSprite("Grip_Add");
		
		sc.s_speedInfo = Stats_SC.statsGUI.GetSprite("speedInfo");
		sc.s_accInfo = Stats_SC.statsGUI.GetSprite("accInfo");
		sc.s_stabilityInfo = Stats_SC.statsGUI.GetSprite("stabilityInfo");
		sc.s_gripInfo = Stats_SC.statsGUI.GetSprite("gripInfo");

		sc.s_AddBananas = Stats_SC.statsGUI.GetSprite("+500");
		sc.s_AddBananaButton = Stats_SC.statsGUI.GetSprite("tasto+500");
		sc.s_BananasHighlighter = Stats_SC.statsGUI.GetSprite("flashing500");

		Change_State((byte)STATES.SHOW);
		
		sc.Audio = new AudioManager(sc._gameObject, 1);//INGAME="1"
	}
	
	void Show_StateEnter()
	{
		camera.enabled = true;
		
		sc.UpdateBars();
		
		Stats_SC.statsGUI.Focus = true;
		
		// Set to 2 while the screen is open and reset to 0 when back is pressed.
		DrakkarInput.MaxGUIDriveSkip = 2;
		
		Achievements.CheckStats();

		// The ad offer sprites stay enabled only while the reward is unclaimed.
		sc.s_BananasHighlighter.SetEnable(Player.SaveGame.Ads_CanAddCoins);
		sc.s_AddBananas.SetEnableButton(Player.SaveGame.Ads_CanAddCoins);
		sc.s_AddBananaButton.SetEnable(Player.SaveGame.Ads_CanAddCoins);
	}
	
	void Show_StateUpdate()
	{
		sc.UpdateBars();
		DrakkarInput.DriveGUI(Stats_SC.statsGUI);
		
		// On back, focus is cleared and the hide animation starts before the state changes. The
		// save happens before the parent is told the screen is closed.
		if(DrakkarInput.Button(sc.s_Back) || DrakkarInput.GetBack())
		{
			sc.PlayClick();
			
			Stats_SC.statsGUI.Focus = false;
			Stats_SC.statsGUI.HideWithAnim();
			Change_State((byte)STATES.HIDE);
			Player.Save();
			Stats_SC.parent.Get_Msg("statsClose", sc);
			
			DrakkarInput.MaxGUIDriveSkip = 0;
		}

		sc.s_BananasHighlighter.SetEnable(Player.SaveGame.Ads_CanAddCoins);
		sc.s_AddBananas.SetEnableButton(Player.SaveGame.Ads_CanAddCoins);
		sc.s_AddBananaButton.SetEnable(Player.SaveGame.Ads_CanAddCoins);

		if(Player.SaveGame.Ads_CanAddCoins)
		{
			// The alpha swings between 0.25 and 1.25. It uses realtimeSinceStartup so the flashing
			// does not depend on the game's time scale.
			sc.s_BananasHighlighter.SetAlpha(0.5f * (Mathf.Sin(Time.realtimeSinceStartup * 30.0f) + 1.5f));

			if(DrakkarInput.Button(sc.s_AddBananas))
			{
				sc.PlayClick();
				Stats_SC.statsGUI.Focus = false;
				// Focus is cleared so this screen takes no presses while the dialog is open;
				// "+500ads" matches the handler registered for the SHOW state.
				Confirm_SC.Show(DrakkarText.Tables["Menu"][0]["<video_coins>"], sc, "+500ads");
			}
		}

		if(DrakkarInput.Button(sc.s_SpeedAdd))
		{
			sc.PlayClick();
			Stats_SC.statsGUI.Focus = false;
			Confirm_SC.Show(DrakkarText.Tables["Menu"][0]["<add_speed>"], sc, "+speed");
		}
		
		if(DrakkarInput.Button(sc.s_AccelerationAdd))
		{
			sc.PlayClick();
			Stats_SC.statsGUI.Focus = false;
			Confirm_SC.Show(DrakkarText.Tables["Menu"][0]["<add_acceleration>"], sc, "+acceleration");
		}
		
		if(DrakkarInput.Button(sc.s_StabilityAdd))
		{
			sc.PlayClick();
			Stats_SC.statsGUI.Focus = false;
			Confirm_SC.Show(DrakkarText.Tables["Menu"][0]["<add_stability>"], sc, "+stability");
		}
		
		if(DrakkarInput.Button(sc.s_GripAdd))
		{
			sc.PlayClick();
			Stats_SC.statsGUI.Focus = false;
			Confirm_SC.Show(DrakkarText.Tables["Menu"][0]["<add_grip>"], sc, "+grip");
		}
		
		if(DrakkarInput.Button(sc.s_speedInfo))
		{
			sc.PlayClick();
			Stats_SC.statsGUI.Focus = false;
			Confirm_SC.ShowAlert(DrakkarText.Tables["Menu"][0]["<speed_desc>"], sc, "NO");
		}	
		
		if(DrakkarInput.Button(sc.s_accInfo))
		{
			sc.PlayClick();
			Stats_SC.statsGUI.Focus = false;
			Confirm_SC.ShowAlert(DrakkarText.Tables["Menu"][0]["<acc_desc>"], sc, "NO");
		}	
		
		if(DrakkarInput.Button(sc.s_stabilityInfo))
		{
			sc.PlayClick();
			Stats_SC.statsGUI.Focus = false;
			Confirm_SC.ShowAlert(DrakkarText.Tables["Menu"][0]["<stability_desc>"], sc, "NO");
		}	
		
		if(DrakkarInput.Button(sc.s_gripInfo))
		{
			sc.PlayClick();
			Stats_SC.statsGUI.Focus = false;
			Confirm_SC.ShowAlert(DrakkarText.Tables["Menu"][0]["<grip_desc>"], sc, "NO");
		}
		
		// Debug builds only: the Menu key or keypad plus adds 500 bananas and redraws the bars,
		// without saving.
		if(Debug.isDebugBuild)
		{
			if(Input.GetKeyDown(KeyCode.Menu) || Input.GetKeyDown(KeyCode.KeypadPlus))
			{
				Player.SaveGame.Skills.Bananas += 500;
				sc.UpdateBars();
			}
		}
	}
#endregion
}
