/*
 * Runs single races on a fresh save from the track load to the results, through the same level
 * load the menus use. Load fixes the camera view, the device tilt and the random seed before the
 * scene loads, so every run starts alike. Me is the local player's car. The tests cover the
 * tutorial and countdown, steering and the HUD, camera views, pause, finishing and pay, the boss
 * unlock, place ordering and respawning.
 */
using System.IO;
using UnityEngine;
using Drakkar;
using Xunit;

/// <summary>The race, from a track chosen in the menus to the results.</summary>
public class RaceTests
{
	/// <summary>The race tutorials, seen.</summary>
	internal const string SEEN = "Tutorial2 = 1\nTutorial3 = 1\nTutorial6 = 1\nTutorial7 = 1\n";

	/// <summary>The race on a track, as the menus start it, on a new save with the given keys.</summary>
	internal static void Load(int track, string save, bool pad = false)
	{
		// pad is passed to Play.Start; WeaponTests uses it for the gamepad test.
		Play.Start(Play.Save(save), pad);
		// Clearing both flags starts every race in FOLLOW_CAR. The camera test relies on this and
		// also shows a retry keeping the last view.
		Camera_SC.FPView = Camera_SC.AdvancedView = false;
		// Gravity along −y alone means no sideways tilt, so tilt steering starts neutral.
		Input.acceleration = new Vector3(0, -1, 0);
		UnityEngine.Random.seed = 1;
		// CurrentLevel is set before the map loads so that the race runs on this track.
		Player.SaveGame.CurrentLevel = track;
		Application.LoadNow(ResourcesList.GetMapNameFromTrack(track));
	}

	/// <summary>
	/// The local car is found by indexing Cars with Player.LocalPlayer, so it is Cars[0] in these
	/// single-player races.
	/// </summary>
	internal static Car_SC Me { get { return Car_SC.Cars[Player.LocalPlayer]; } }

	[Fact]
	public void The_first_race_shows_the_tutorial_then_counts_five_seconds_to_the_go()
	{
		Load(0, "");
		Play.Do("wait 1.5");
		Assert.Equal("GET_READY", Play.State("GameManager"));
		Assert.Contains("TutText \"Touch the left or right of the screen to steer.\"", Play.Screen);
		Assert.DoesNotContain("LoadingGUI", Play.Screen);
		// Every car starts between the path's start and the start line.
		Assert.All(Car_SC.Cars, c => Assert.InRange(c.lengthFromStart, 0, RoadBuilder.instance.StartLine));
		// The tap closes the tutorial. At 4.8 s the car still cannot run, and 0.3 s later the race
		// is in RUN.
		Play.Do("wait 2", "tapat 640 360", "wait 4.8");
		Assert.DoesNotContain("TutText", Play.Screen);
		Assert.False(Me.canRun);
		Play.Do("wait 0.3");
		Assert.Equal("RUN", Play.State("GameManager"));
		Assert.All(Car_SC.Cars, c => Assert.True(c.canRun));
		Play.Do("wait 1");
		Assert.Contains("sound GameManager: race music at 0.80", Play.Screen);

		// The next race counts down with GetReady
		Load(0, "Tutorial2 = 1\n");
		Play.Do("wait 2");
		Assert.Contains("GetReady \"Get ready...\"", Play.Screen);
	}

	[Fact]
	public void The_player_steers_by_touch_and_tilt_within_the_road_and_taunts_while_the_HUD_follows()
	{
		Load(0, SEEN);
		Play.Do("wait 8");
		float side = Me.WheelSet.relativeDistanceFromPath;
		// Holding a touch on the left half of the screen (x 200) for 1.5 s should move the car
		// more than one unit toward the negative side.
		Play.Do("drag 200 420 200 420 1.5");
		Assert.True(Me.WheelSet.relativeDistanceFromPath < side - 1);
		side = Me.WheelSet.relativeDistanceFromPath;
		Player.SaveGame.Options.TiltToSteer = true;
		Play.Do("tilt 0.6 -1", "wait 4");
		// A 0.6 tilt should move the car more than one unit the other way, never past half the
		// road's width.
		Assert.InRange(Me.WheelSet.relativeDistanceFromPath, side + 1, RoadBuilder.instance.Width / 2);
		Play.Do("tilt 0 -1", "tap Taunt");
		// The taunt animation is picked from Car_SC.Taunts by the car's Params.P1.
		Assert.True(Me.MonkeyAnim.IsPlaying(Car_SC.Taunts[Me.Params.P1]));
		Assert.Contains("sound Car1: taunt", Play.Screen);

		string screen = Play.Screen;
		// The HUD speed is the floor of Velocity × 7.15 in km/h; for example, Velocity 20 shows
		// 143 km/h.
		Assert.Contains("Speed \"" + Mathf.FloorToInt(Me.WheelSet.Velocity * 7.15f) + " km/h\"", screen);
		// RacePosition counts from 0 and the HUD shows it plus one.
		Assert.Contains("Position \"" + (Me.RacePosition + 1) + "\"", screen);
		Assert.True(Play.Sprite("MainGUI", "PistaPosition").Area.x > Play.Sprite("MainGUI", "PistaSx").Area.x);
		Assert.NotEqual("00:00:00", Play.Sprite("MainGUI", "Time").Text);
	}

	[Fact]
	public void The_camera_cycles_its_views_and_the_next_race_starts_in_the_last_one()
	{
		Load(0, SEEN);
		Play.Do("wait 14");
		Assert.Equal("FOLLOW_CAR", Play.State("Camera"));
		Assert.True(Camera.main.fieldOfView > 70);
		Play.Do("tap Camera");
		Assert.Equal("FP_VIEW", Play.State("Camera"));
		// The Camera button shows 1 for FOLLOW_CAR, 2 for FP_VIEW and 3 for ADV_VIEW, and wraps
		// from 3 back to 1.
		Assert.Equal("2", Play.Sprite("MainGUI", "Camera").Text);
		Play.Do("tap Camera");
		Assert.Equal("3", Play.Sprite("MainGUI", "Camera").Text);
		Play.Do("tap Pause", "tap Retry", "tap Yes", "wait 0.1");
		Assert.Equal("ADV_VIEW", Play.State("Camera"));
		Play.Do("wait 8", "tap Camera");
		Assert.Equal("FOLLOW_CAR", Play.State("Camera"));
		Assert.Equal("1", Play.Sprite("MainGUI", "Camera").Text);
	}

	[Fact]
	public void Pause_stops_the_race_and_its_sounds_and_asks_before_quitting_or_retrying()
	{
		Load(0, SEEN);
		Play.Do("wait 8", "tap Pause");
		Assert.Equal("PAUSE", Play.State("GameManager"));
		Vector3 at = Me._transform.position;
		float time = GameManager_SC.instance.RaceTime;
		Play.Do("wait 1");
		// While paused, both the car's position and RaceTime stay exactly the same over a full
		// second.
		Assert.Equal(at, Me._transform.position);
		Assert.Equal(time, GameManager_SC.instance.RaceTime);
		Assert.Contains("sound Car1: engine at 0.80 (paused)", Play.Screen);
		Assert.Contains("race music at 0.80 (paused)", Play.Screen);

		Play.Do("tap Options");
		Assert.True(Options_SC.optionsGUI.Focus);
		// Escape leaves Options back to the pause screen, where Achi is then tapped.
		Play.Do("key Escape", "tap Achi");
		Assert.True(D_DrakkarGUI.Table["AchievementsGUI"].Focus);
		Play.Do("tap Back", "tap Quit");
		Assert.Contains("Quit the race?", Play.Screen);
		Play.Do("tap No");
		Assert.True(D_DrakkarGUI.MainGUI.Focus);
		// Escape on the pause screen resumes the race, and the sounds lose their paused mark.
		Play.Do("key Escape", "wait 1");
		Assert.Equal("RUN", Play.State("GameManager"));
		Assert.NotEqual(at, Me._transform.position);
		Assert.DoesNotContain("(paused)", Play.Screen);

		Play.Do("key Escape", "tap Retry", "tap Yes", "wait 0.1");
		Assert.Equal("PRE_LAUNCH", Play.State("GameManager"));
		Play.Do("wait 8", "key Escape", "tap Quit", "tap Yes", "wait 0.1");
		Assert.Equal("MAINMENU", Play.State("MainMenu"));
	}

	static void UntilFinished()
	{
		// Steps 0.04 s at a time until the local car is marked finished.
		do Play.Do("wait 0.04"); while (!Me.finished);
	}

	[Fact]
	public void At_the_finish_the_place_shows_in_slow_motion_then_the_results_pay_and_save_and_go_to_track_select()
	{
		// A saved best time of 999 s is beaten by any normal race, so TimeRecord is shown.
		Load(0, SEEN + "Track0.Time = 999\n");
		UntilFinished();
		int p = Me.RacePosition;
		Assert.Equal("FINISH", Play.State("Camera"));
		// At the finish the game runs at 0.2 speed and the camera hangs from the track's
		// finishCamera.
		Assert.Equal(.2f, Time.timeScale);
		Assert.Equal(RoadBuilder.instance.finishCamera, Camera.main.transform.parent);
		Play.Do("wait 0.1");
		// The suffix is taken by place, e.g. p = 1 gives "2" + "nd".
		Assert.Equal((p + 1) + new[] { "st", "nd", "rd", "th" }[p], Play.Sprite("MainGUI", "Position").Text + Play.Sprite("MainGUI", "th").Text);
		// The car that finished just ahead shows
		Assert.Equal(p == 0 ? "" : "{" + Car_SC.SortedCars[p - 1].Customization.Name + "} " + DrakkarText.Tables["Signal"][p - 1]["<position>"], Play.Sprite("MainGUI", "Signal").Text);
		Assert.False(Play.Sprite("MainGUI", "Pause").Shown);
		Play.Do("wait 5");
		Assert.Contains("screen ResumeGUI (focus)", Play.Screen);
		Assert.True(Play.Sprite("ResumeGUI", "TimeRecord").enable);

		// The whole race's pay: finishing (all of it for a first podium), the place, the speed, the record
		float avg = (RoadBuilder.instance.Path.Length - RoadBuilder.instance.finishChunk.ChunkLength - 200) * 7.15f / GameManager_SC.instance.RaceTime;
		// Worked example: p = 1 with avg at 0.8 of top speed gives 100 + 20 + 30 + floor(0.6 × 50)
		// = 180. From 4th place the base drops to 25 and the place bonus to 0.
		int pay = (p <= 2 ? 100 : 25) + new[] { 50, 20, 10, 0 }[p] + 30 + Mathf.FloorToInt(Mathf.InverseLerp(.5f, 1, avg / (Me.WheelSet.maxVelocity * 7.15f)) * 50);
		Assert.Equal(pay, Player.SaveGame.Skills.Bananas);
		// With the save's base skills, top speed floors to 178 km/h.
		Assert.Equal(178, Mathf.FloorToInt(Me.WheelSet.maxVelocity * 7.15f));
		Play.Do("wait 3");
		Assert.Equal(pay.ToString(), Play.Sprite("ResumeGUI", "Bananas").Text);
		Assert.Equal(p, Player.TrackPosition[0]);
		Assert.Equal(GameManager_SC.instance.RaceTime, Player.TrackTime[0]);

		Play.Do("tap Retry");
		Assert.Contains("Restart the race?", Play.Screen);
		Play.Do("tap No", "tap Quit");
		Assert.Contains("Back to the menu?", Play.Screen);
		Play.Do("tap No", "tap Confirm", "wait 1");
		Assert.Equal("SELECTLEVEL", Play.State("MainMenu"));
		// The next track opens only for a podium place, p ≤ 2.
		Assert.Equal(p > 2, Player.LockedTracks[1]);
	}

	[Fact]
	public void Beating_the_boss_first_shows_the_unlock_and_opens_its_cars()
	{
		// The boss track is opened and the skills maxed at the lowest difficulty, so the player is
		// expected to win first place.
		Load(4, SEEN + "Track4.Locked = 0\nSaveGame.Skills.MaxSpeed = 1\nSaveGame.Skills.Acceleration = 1\nSaveGame.Options.Difficulty = 0\n");
		Assert.True(Player.IsCarLocked(2, 1));
		UntilFinished();
		// The boss is Cars[3] on this track.
		Assert.Equal("King Kong", Car_SC.Cars[3].Customization.Name);
		Play.Do("wait 0.1");
		Assert.Equal("1st", Play.Sprite("MainGUI", "Position").Text + Play.Sprite("MainGUI", "th").Text);
		Assert.True(GameManager_SC.instance.Fireworks1.isPlaying);
		Play.Do("wait 5");
		Assert.Contains("You unlocked the Rocket car!", Play.Screen);
		Assert.False(Player.IsCarLocked(2, 1));
		Assert.True(Achievements.Won[7]);
		// The pay must exceed 300 + 50 + 500 after the first boss win.
		Assert.True(Player.SaveGame.Skills.Bananas > 300 + 50 + 500);
		Play.Do("tap OK");
		Assert.True(Resume_SC.resumeGUI.Focus);
	}

	[Fact]
	public void Places_keep_the_finishers_in_their_order_ahead_of_the_others_by_distance()
	{
		Load(0, SEEN);
		Play.Do("wait 1");
		Car_SC[] c = Car_SC.Cars;
		c[0].lengthFromStart = 50;
		c[1].lengthFromStart = 80;
		// Finished cars are ordered by FinalPosition and the rest by distance: car 3 (final 0) is
		// 1st, car 2 (final 1) 2nd, car 1 at 80 is 3rd and car 0 at 50 is 4th. Car 2's greater
		// distance does not put it ahead of car 3.
		c[2].finished = c[3].finished = true;
		c[2].lengthFromStart = 900;
		c[2].FinalPosition = 1;
		c[3].lengthFromStart = 890;
		c[3].FinalPosition = 0;
		GameManager_SC.instance.SortCars();
		Assert.Equal(new[] { 3, 2, 1, 0 }, System.Array.ConvertAll(c, x => x.RacePosition));
	}

	[Fact]
	public void A_flipped_or_stuck_car_stalls_then_comes_back_beside_the_road_facing_along_it_as_a_ghost()
	{
		Load(0, SEEN);
		Play.Do("wait 10");
		// Turning the car upside down stalls it on the next 0.04 s step.
		Me._transform.rotation = Quaternion.Euler(0, 0, 180);
		Play.Do("wait 0.04");
		Assert.Equal("STALL", Play.State("Car1"));
		while (Play.State("Car1") == "STALL") Play.Do("wait 0.04");
		// Back on the road, the car faces the orientation of the last path node it passed, lies
		// within 2.6 units of the path, is counted in TotalRespawn and ghosts for about 5 s.
		Assert.Equal(RoadBuilder.instance.Path.Nodes[Me.WheelSet.pathPosition.lastNode].Orient, Me._transform.eulerAngles.y, 0);
		Assert.InRange(Mathf.Abs(Me.WheelSet.relativeDistanceFromPath), 0, 2.6f);
		Assert.Equal(1, Player.SaveGame.TotalRespawn);
		Assert.InRange(Me.ghosting, 4.9f, 5);
		Play.Do("wait 5.2");
		Assert.Equal("RUN", Play.State("Car1"));
		Assert.True(Me.ghosting <= 0);

		// A car stopped across the road sticks
		Car_SC.Cars[1]._transform.Rotate(0, 90, 0);
		// The car is turned across the road and stopped dead.
		Car_SC.Cars[1]._rigidbody.velocity = Vector3.zero;
		Play.Do("wait 0.1");
		Assert.Equal("STALL", Play.State("Car2"));
		Assert.Equal(1, Player.SaveGame.TotalRespawn);
	}
}
