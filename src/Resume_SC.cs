using UnityEngine;
using Drakkar;

#if UNITY_ADS && (UNITY_ANDROID || UNITY_IPHONE)
using UnityEngine.Advertisements;
#endif

public class Resume_SC : State_Controller {

	//-----------------
	//- Declarations -
	//-----------------
	public SoundFX Button;
	public SoundFX BananaCount;

	//GUI Sprites
	 internal DrakkarSprite s_Quit;
	 internal DrakkarSprite s_Retry;
	 internal DrakkarSprite s_Achievements;
	 internal DrakkarSprite s_Confirm;
	 internal DrakkarSprite s_Title;
	 internal DrakkarSprite s_Position;
	 internal DrakkarSprite s_MaxSpeed;
	 internal DrakkarSprite s_AverageSpeed;
	 internal DrakkarSprite s_Combat;
	 internal DrakkarSprite s_Time;
	 internal DrakkarSprite s_TimeRecord;
	 internal DrakkarSprite s_Bananas;

	 internal static State_Controller parent;
	 internal static Resume_SC instance;
	 internal static bool visible;

	 internal AudioManager Audio;

	 internal int bananaTarget;
	 internal int currentBanana;
	 internal int lastBanana;

	 internal float bananaCounterTime;

	 internal float avgSpeed;

	 /* Singleton for SM control external */ 
	 internal static DrakkarGUI resumeGUI = null;

	//------------
	//- Functions -
	//------------

	//-----------------------
	//Public functions that can be called from othe objects
	public static void Show(State_Controller owner) {
		if (visible) {
			return;
		}

		parent = owner;
		visible = true;

		Player.Save();

		resumeGUI.Show();

		if (GameManager_SC.LowEngine != null) {
			GameManager_SC.LowEngine();
		}
	}

	void OnEnable() {		
		resumeGUI = GetComponent<DrakkarGUI>();
		s_Quit = resumeGUI.GetSprite("Quit");
		s_Retry = resumeGUI.GetSprite("Retry");
		s_Achievements = resumeGUI.GetSprite("Achi");
		s_Confirm = resumeGUI.GetSprite("Confirm");
		Reset();
	}

	//-----------------------
	//Manage the sound
	public void PlayClick() {
		Audio.PlaySound(Button);
		Audio.SetVolume(0,Button.Volume * Player.SaveGame.Options.Sfx);
	}

	public void PlayBananaCount() {
		Audio.PlaySound(BananaCount);
		Audio.SetVolume(0, BananaCount.Volume * Player.SaveGame.Options.Sfx);
	}

	public void CalculateBananas(bool timeRecord) {
		currentBanana = 0;
		lastBanana = -1;

		int availableBananas = Player.LevelBananas(Player.SaveGame.CurrentLevel);

		// 1/4 of bananas for completing the race
		int finishedBananas = availableBananas / 4;
		int bossBananas = 0;

		// full bananas for new position
		int maxposition = 2;
		if (Player.BossList[Player.SaveGame.CurrentLevel].BossPresent) {
			maxposition = 0;
		}
		if (Car_SC.Cars[Camera_SC.instance.FollowingPlayerNumber].RacePosition <= maxposition && Player.TrackPosition[Player.SaveGame.CurrentLevel] > maxposition) {
			finishedBananas = availableBananas;
			if (Player.BossList[Player.SaveGame.CurrentLevel].BossPresent) {
				bossBananas = ResourcesList.instance.Bosses[Player.BossList[Player.SaveGame.CurrentLevel].BossNumber].Reward.Bananas;
			}
		}

		//position bananas
		int positionBananas;
		switch(Car_SC.Cars[Camera_SC.instance.FollowingPlayerNumber].RacePosition) {
		case 0:
			positionBananas = availableBananas/2 + bossBananas;
			break;
		case 1:
			positionBananas = availableBananas/5;
			break;
		case 2:
			positionBananas = availableBananas/10;
			break;
		default:
			positionBananas = 0;
			break;
		}

		//hit cars bananas
		int hitBananas = Mathf.FloorToInt(availableBananas * 0.05f * Car_SC.Cars[Camera_SC.instance.FollowingPlayerNumber].hitCars);

		// speed bananas
		int speedBananas = Mathf.FloorToInt(
			Mathf.InverseLerp(.5f, 1f, avgSpeed / (Car_SC.Cars[Camera_SC.instance.FollowingPlayerNumber].WheelSet.maxVelocity * 7.15f))
			* availableBananas * .5f);

		// sum things
		bananaTarget =
			finishedBananas + positionBananas + hitBananas +
				speedBananas +
				(timeRecord?Mathf.FloorToInt(Player.LevelBananas(Player.SaveGame.CurrentLevel) * 0.3f):0);
	}
	
	public void CalculateBananasMultiplayer(bool timeRecord, bool win) {
		currentBanana = 0;
		lastBanana = -1;
		
		int availableBananas = Player.LevelBananas(Player.SaveGame.CurrentLevel);
		
		// 1/4 of bananas for completing the race
		int finishedBananas = availableBananas / 4;
		if (win) {
			finishedBananas = availableBananas;
		}
		
		//position bananas
		int positionBananas;
		switch(Car_SC.Cars[Camera_SC.instance.FollowingPlayerNumber].RacePosition) {
		case 0:
			positionBananas = availableBananas;
			break;
		case 1:
			positionBananas = availableBananas/5;
			break;
		case 2:
			positionBananas = availableBananas/10;
			break;
		default:
			positionBananas = 0;
			break;
		}
		
		//hit cars bananas
		int hitBananas = Mathf.FloorToInt(availableBananas * 0.05f * Car_SC.Cars[Camera_SC.instance.FollowingPlayerNumber].hitCars);
		
		// speed bananas
		int speedBananas = Mathf.FloorToInt(
			Mathf.InverseLerp(.5f, 1f, avgSpeed / (Car_SC.Cars[Camera_SC.instance.FollowingPlayerNumber].WheelSet.maxVelocity * 7.15f))
			* availableBananas * .5f);
		
		// sum things
		bananaTarget =
			availableBananas + finishedBananas + positionBananas + hitBananas +
				speedBananas +
				(timeRecord?Mathf.FloorToInt(Player.LevelBananas(Player.SaveGame.CurrentLevel) * 0.3f):0);
	}

	public void CountBananas() {
		if (currentBanana != lastBanana) {
			lastBanana = currentBanana;
			s_Bananas.SetText(currentBanana.ToString());
			PlayBananaCount();
		}
		if (currentBanana < bananaTarget) {
			if (bananaCounterTime > .03f) {
				currentBanana += Mathf.Max(Mathf.FloorToInt(bananaTarget * DrakkarTime.GUIdeltaTime), 1);
				bananaCounterTime = 0f;
			}
			
			currentBanana = Mathf.Clamp(currentBanana, 0, bananaTarget);
			
			bananaCounterTime += DrakkarTime.GUIdeltaTime;
		}
	}

	public void WriteTrackDatas() {
		Player.SaveGame.Skills.Bananas += bananaTarget;
		if (!Player.LockedTracks[Player.SaveGame.CurrentLevel]) {
			Player.TrackPosition[Player.SaveGame.CurrentLevel] = Mathf.Min(Player.TrackPosition[Player.SaveGame.CurrentLevel], Car_SC.Cars[Camera_SC.instance.FollowingPlayerNumber].RacePosition);
			Player.TrackTime[Player.SaveGame.CurrentLevel] = Mathf.Min(GameManager_SC.instance.RaceTime, Player.TrackTime[Player.SaveGame.CurrentLevel]);
			if (Car_SC.Winner == Car_SC.Cars[Camera_SC.instance.FollowingPlayerNumber].PlayerNumber && !Player.HardTracks[Player.SaveGame.CurrentLevel] && Player.SaveGame.Options.Difficulty == DIFFICULTY.Hard && !Player.Multiplayer) {
				Player.HardTracks[Player.SaveGame.CurrentLevel] = true;
			}
		}
		Achievements.CheckWinsAndRecords();
	}

	public void CheckBossUnlock() {
		if (!Player.LockedTracks[Player.SaveGame.CurrentLevel] && Player.BossList[Player.SaveGame.CurrentLevel].BossPresent && Car_SC.Cars[Camera_SC.instance.FollowingPlayerNumber].RacePosition == 0) {
			Achievements.CheckBoss(Player.BossList[Player.SaveGame.CurrentLevel].BossNumber);
			Reward_Def rew = ResourcesList.instance.Bosses[Player.BossList[Player.SaveGame.CurrentLevel].BossNumber].Reward;
			resumeGUI.Focus = false;
			Confirm_SC.ShowAlert( DrakkarText.Tables["Menu"][0]["<unlock_car1>"]  + ResourcesList.instance.CarTypes[rew.UnlockType].Name + DrakkarText.Tables["Menu"][0]["<unlock_car2>"], this, "NO");
		    
			if (rew.Models.Length > 0 && Player.IsCarLocked(rew.UnlockType, rew.Models[0])) {
				foreach (int model in rew.Models) {
					Player.UnlockCar(rew.UnlockType, model);
				}
			}
		}
	}
}
