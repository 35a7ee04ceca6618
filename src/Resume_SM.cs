using UnityEngine;
using Drakkar;

#if UNITY_ADS
using UnityEngine.Advertisements;
#endif
public class Resume_SM : StateMachine<Resume_SC> {

	//--------------------------------
	//Declaration of all machine states
	//--------------------------------
	public enum STATES {
		INIT,//= DON'T TOUCH THIS
		SHOW,// = START STATE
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
		Register_Msg("NO",delegate() {Resume_SC.resumeGUI.Focus = true;});
		Register_Msg("CloseAchievements",delegate() {Resume_SC.resumeGUI.Focus = true;});
		Register_Msg("quit", MSG_Quit);
		Register_Msg("retry", MSG_Retry);
		Register_Msg("confirm", MSG_Confirm);
		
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
	void MSG_Quit() {
		DrakkarTime.SetPause(false);
		Player.LoadLevelFromPlayer = false;

		GameManager_SC.instance.Iquitted = true;
		if (Player.Multiplayer) {
			GameManager_SC.instance.Disconnect();
		}
		GameManager_SC.instance.CleanUp();
		LoadingManager.Show(GameManager_SC.MainMenuLevel);
	}
	
	void MSG_Retry() {
		// Restore time
		DrakkarTime.SetPause(false);
		Player.LoadLevelFromPlayer = true;
		
		Debug.Log(Player.SaveGame.Ads_ShowAdsRace_Counter);
		
		// Show ads
		#if UNITY_ADS && (UNITY_ANDROID || UNITY_IPHONE)
		if( Player.SaveGame.Ads_ShowAdsRace_Counter >= 2 && Advertisement.isReady() ){
			ShowOptions options = new ShowOptions();
			options.pause = true;
			options.resultCallback = delegate(ShowResult result) {
				if (result == ShowResult.Finished) {
					Player.SaveGame.Ads_ShowAdsRace_Counter = 0;
					Player.Save();
				}
			};
			Advertisement.Show(null, options);
		}
		#endif
		
		if (Player.Multiplayer) {
			GameManager_SC.instance.MP_LoadMap(Player.SaveGame.CurrentLevel);
		}
		GameManager_SC.instance.CleanUp();
		LoadingManager.Show(ResourcesList.GetMapNameFromTrack(Player.SaveGame.CurrentLevel));
	}
	
	void MSG_Confirm() {
		DrakkarTime.SetPause(false);
		if (Player.Multiplayer && Player.Connected && Player.isServer) {
			Player.ClientReady = false;
		}

		Player.SendToLevelSelect = true;

		if (Player.Multiplayer) {
			GameManager_SC.instance.MP_GoToMenu();
		}

		GameManager_SC.instance.CleanUp();

		GameManager_SC.PauseSounds();
		LoadingManager.Show(GameManager_SC.MainMenuLevel);
	}

	void Init_StateEnter() {
		//Link the reference to the script
		Resume_SC.instance = sc;
		Resume_SC.resumeGUI = sc.GetComponent<DrakkarGUI>();
		sc.s_Quit = Resume_SC.resumeGUI.GetSprite("Quit");
		sc.s_Retry = Resume_SC.resumeGUI.GetSprite("Retry");
		sc.s_Confirm = Resume_SC.resumeGUI.GetSprite("Confirm");
		sc.s_Position = Resume_SC.resumeGUI.GetSprite("Position");
		sc.s_MaxSpeed = Resume_SC.resumeGUI.GetSprite("MaxSpeed");
		sc.s_AverageSpeed = Resume_SC.resumeGUI.GetSprite("AvgSpeed");
		sc.s_Combat = Resume_SC.resumeGUI.GetSprite("Combat");
		sc.s_Time = Resume_SC.resumeGUI.GetSprite("Time");
		sc.s_TimeRecord = Resume_SC.resumeGUI.GetSprite("TimeRecord");
		sc.s_Bananas=Resume_SC.resumeGUI.GetSprite("Bananas");
		sc.s_Title = Resume_SC.resumeGUI.GetSprite("Title");
		
		Change_State ((byte)STATES.SHOW);

		sc.Audio = new AudioManager(sc._gameObject);
	}
	
	void Show_StateEnter() {
		bool MP_Ganhou = false;
		camera.enabled = true;
		
		//Bring the menu to front
		Resume_SC.resumeGUI.Focus = true;
		
		//Freeze time for pause
		DrakkarTime.SetPause(true);
		Time.timeScale = 1;
		
		sc.s_Position.SetText( (Car_SC.Cars[Camera_SC.instance.FollowingPlayerNumber].RacePosition + 1).ToString() ); //correção para 1-4
		sc.s_MaxSpeed.SetText( Mathf.FloorToInt((Car_SC.Cars[Camera_SC.instance.FollowingPlayerNumber].WheelSet.maxVelocity) * 7.15f).ToString() );

		float dist = RoadBuilder.instance.Path.Length - RoadBuilder.instance.finishChunk.ChunkLength - 200;
		sc.avgSpeed = dist * 7.15f / GameManager_SC.instance.RaceTime;
		sc.s_AverageSpeed.SetText( Mathf.FloorToInt(sc.avgSpeed).ToString() );

		sc.s_Combat.SetText(Car_SC.Cars[Camera_SC.instance.FollowingPlayerNumber].hitCars.ToString());

		if (!Player.Multiplayer) {
			sc.s_Title.SetText( DrakkarText.Tables["Menu"][0]["<*resume>"] );
			Player.SaveGame.TotalRaces++;
		} else {
			
			if (!Car_SC.Cars[Player.RemotePlayer].finished || Car_SC.Cars[Player.LocalPlayer].FinalPosition < Car_SC.Cars[Player.RemotePlayer].FinalPosition) {
				sc.s_Title.SetText( DrakkarText.Tables["Menu"][0]["<*you_win>"] );
				MP_Ganhou = true;
				Player.SaveGame.MultiplayerVictories++;
				Achievements.CheckMultiplayerWin();
			} else {
				sc.s_Title.SetText( DrakkarText.Tables["Menu"][0]["<*you_lose>"] );
			}
			Player.SaveGame.MultiplayerRaces++;
		}

		Player.SaveGame.Ads_AddCoin_Counter++;
		if (Player.SaveGame.Ads_AddCoin_Counter >= 3) {
			Player.SaveGame.Ads_AddCoin_Counter = 0;
			Player.SaveGame.Ads_CanAddCoins = true;
		}
		
		float gTime = GameManager_SC.instance.RaceTime;
		int min = Mathf.FloorToInt(gTime / 60);
		int sec = Mathf.FloorToInt(gTime) - min * 60;
		int mil = Mathf.FloorToInt (100 * (gTime - min - sec));
		sc.s_Time.SetText( string.Format("{0:00}:{1:00}:{2:00}", min, sec, ((mil)%100)));
		if (Player.TrackTime[Player.SaveGame.CurrentLevel] < 1000000 && Player.TrackTime[Player.SaveGame.CurrentLevel] > gTime) {
			sc.s_TimeRecord.SetEnable(true);
			Player.SaveGame.TotalTimeRecords++;
		}
		
		if (Car_SC.Cars[Camera_SC.instance.FollowingPlayerNumber].stalls == 0 && Car_SC.Cars[Camera_SC.instance.FollowingPlayerNumber].obstaclesHit == 0) {
			Player.SaveGame.TotalPerfect++;
		}
		
		if (!Player.Multiplayer) {
			
			//Get total number of bananas for this race
			sc.CalculateBananas(sc.s_TimeRecord.enable);

			if (Player.TrackPosition[Player.SaveGame.CurrentLevel] > 0)
			{
				sc.CheckBossUnlock();
			}
		}else {
			sc.CalculateBananasMultiplayer(sc.s_TimeRecord.enable, MP_Ganhou);
			Player.SaveGame.Skills.TotalBananas += sc.bananaTarget;
			PlayGameServices.submitScore(Player.LeaderboardID, Player.SaveGame.Skills.TotalBananas);
		}
		
		sc.WriteTrackDatas();
		
		// Save
		Player.Save();
	}
	
	void Show_StateUpdate() {
		//We need to "drive" input if we now want to move through the menu with the arrow keys
		DrakkarInput.DriveGUI(Resume_SC.resumeGUI);
		
		if ( DrakkarInput.Button( sc.s_Quit, 1, 0 ) ) {
			sc.PlayClick();
			Time.timeScale = 1;
			Resume_SC.resumeGUI.Focus = false;
			Confirm_SC.Show( DrakkarText.Tables["Menu"][0]["<back_to_menu>"], sc, "quit");
		}
		if ( DrakkarInput.Button( sc.s_Retry, 1, 0 ) ) {
			sc.PlayClick();
			Time.timeScale = 1;
			Resume_SC.resumeGUI.Focus = false;
			Confirm_SC.Show( DrakkarText.Tables["Menu"][0]["<restart_race>"], sc, "retry");
		}
		if ( DrakkarInput.Button(sc.s_Achievements, 1, 0) ) {
			sc.PlayClick();
			Time.timeScale = 1;
			Resume_SC.resumeGUI.Focus = false;
			AchieView.Show(sc);
		}
		
		
		if (Player.Multiplayer && Player.Connected && !Player.OtherCarFinished) {
			sc.s_Confirm.SetState(2);
		} else {
			sc.s_Confirm.SetState(0);
		}
	    
		if ( DrakkarInput.Button( sc.s_Confirm, 1, 0 ) ) {
			GameManager_SC.PauseSounds();
			sc.PlayClick();
			Time.timeScale = 1;
			Resume_SC.resumeGUI.Focus = false;
			MSG_Confirm();
		}
	    
		sc.CountBananas();
	    	    
	    if (sc.s_TimeRecord.enable) {
			float feedbackScale = 1 + (Mathf.Sin(Time.realtimeSinceStartup * 10) * 0.2f);
			sc.s_TimeRecord.SetScale(feedbackScale, feedbackScale);
		}
	}
}
