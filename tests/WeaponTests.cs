/*
 * Covers bonuses on the road, the weapons they give and whether each road chunk's props are shown.
 * Drop adds a bare GameObject named after a bonus kind ahead of a car and registers it in chunk
 * 0's Items, where driving over it is expected to award that kind. Races start through
 * RaceTests.Load, and Me is the same local car.
 */
using UnityEngine;
using Drakkar;
using Xunit;

/// <summary>Bonuses on the road, the weapons they give, and the road's chunks seen and not.</summary>
public class WeaponTests
{
	static Car_SC Me { get { return RaceTests.Me; } }

	// A bonus of the given kind laid on the car's way.
	static GameObject Drop(string kind, Car_SC car, float ahead)
	{
		GameObject item = new GameObject(kind);
		item.transform.position = car._transform.position + car._transform.forward * ahead;
		RoadBuilder.instance.Chunks[0].Items.Add(item);
		return item;
	}

	[Fact]
	public void A_car_driving_over_a_bonus_gets_it_and_the_players_first_shows_the_tutorial()
	{
		// Tutorial3 is left unseen, and the first pickup is expected to show the Bonus tutorial.
		RaceTests.Load(0, "Tutorial2 = 1\nTutorial6 = 1\nTutorial7 = 1\n");
		Play.Do("wait 12");
		GameObject item = Drop("MISSILE", Me, 10);
		Play.Do("wait 0.6");
		Assert.False(item.activeSelf);
		// One missile bonus gives three missiles.
		Assert.Equal(3, Me.currentAmmo);
		Assert.Contains("TutTitle \"Bonus\"", Play.Screen);
		// The tutorial stops game time until it is tapped away after half a second.
		Assert.Equal(0, Time.timeScale);
		Play.Do("wait 0.5", "tapat 640 360");
		Assert.Equal(1, Time.timeScale);
		Assert.Contains("Missile \"Missile\" [button]", Play.Screen);

		Drop("WAVE", Me, 10);
		Drop("SHIELD", Me, 20);
		Play.Do("wait 1");
		Assert.Equal(3, Me.currentWaves);
		// Wave and shield bonuses give 3 waves and 10 s of shield.
		Assert.Equal(10, Me.currentShieldTime);
		Assert.Contains("Shock \"Shock\" [button]", Play.Screen);
		Assert.Contains("Shield \"Shield\" [button]", Play.Screen);

		Drop("SPEED", Me, 10);
		float v = Me.WheelSet.Velocity;
		Play.Do("wait 0.5");
		Assert.Equal(ROAD_BONUS.SPEED, Me.currentBonus);
		// Speed raises the top velocity by the bonus amount and wears off within the next 3 s.
		Assert.Equal(Me.Engine.MaxSpeed + Me.Bonus.SpeedMaxVelocityIncrease, Me.currentMaxVelocity);
		Assert.True(Me.WheelSet.Velocity > v + 4);
		Play.Do("wait 3");
		Assert.NotEqual(ROAD_BONUS.SPEED, Me.currentBonus);
	}

	[Fact]
	public void A_missile_flies_to_the_car_ahead_warns_it_hits_and_stalls_it_two_seconds()
	{
		RaceTests.Load(0, RaceTests.SEEN);
		Play.Do("wait 7");
		// At 7 s the player is not first, so RacePosition − 1 names a real car ahead.
		Car_SC ahead = Car_SC.SortedCars[Me.RacePosition - 1];
		Me.currentAmmo = 1;
		Play.Do("wait 0.1", "tap Missile");
		Missile m = Assert.Single(GameManager_SC.instance.ActiveMissiles);
		Assert.Equal(ahead, m.Target);
		Assert.True(ahead.MissileWarning.activeSelf);
		while (m) Play.Do("wait 0.04");
		Play.Do("wait 0.04");
		Assert.Equal("STALL", Play.State(ahead.name));
		Assert.Equal(1, Me.hitCars);
		// The target is still stalled at about 1.84 s and free by 2.24 s, so the stall lasts about
		// two seconds.
		Play.Do("wait 1.8");
		Assert.Equal("STALL", Play.State(ahead.name));
		Play.Do("wait 0.4");
		Assert.NotEqual("STALL", Play.State(ahead.name));
		Assert.Empty(GameManager_SC.instance.ActiveMissiles);
		Assert.False(ahead.MissileWarning.activeSelf);
		Assert.False(Play.Sprite("MainGUI", "Missile").Shown);
	}

	[Fact]
	public void With_a_pad_the_stick_steers_and_X_fires_the_missile_held()
	{
		// With the pad the stick steers and JoystickButton2 fires; Tutorial5 is marked seen as
		// well.
		RaceTests.Load(0, RaceTests.SEEN + "Tutorial5 = 1\n", true);
		Play.Do("wait 8");
		float side = Me.WheelSet.relativeDistanceFromPath;
		Play.Do("stick -1", "wait 1.5", "stick 0");
		Assert.True(Me.WheelSet.relativeDistanceFromPath < side - 1);
		Me.currentAmmo = 1;
		Play.Do("wait 0.1");
		Assert.True(Play.Sprite("MainGUI", "X").Shown);
		Play.Do("key JoystickButton2");
		Assert.Single(GameManager_SC.instance.ActiveMissiles);
		Assert.Equal(0, Me.currentAmmo);
	}

	[Fact]
	public void A_wave_hits_the_cars_close_behind_and_an_AI_missile_is_stopped_by_the_shield_then_hit_shows_in_first_person()
	{
		// Tutorial6 is left unseen, and the test expects it as the "Missile!" warning shown later.
		RaceTests.Load(0, "Tutorial2 = 1\nTutorial3 = 1\nTutorial7 = 1\n");
		Play.Do("wait 12");
		Assert.Equal(0, Me.RacePosition);
		Car_SC behind = Car_SC.SortedCars[1];
		Me.currentWaves = 1;
		Play.Do("wait 0.1", "tap Shock");
		Assert.True(behind.MonkeyAnim.IsPlaying("Hit"));
		// The wave drops the car behind below velocity 10 and counts as a hit for the player.
		Assert.True(behind.WheelSet.Velocity < 10);
		Assert.True(Me.hitCars > 0);

		// The AI car next behind fires what it holds on its schedule, at the player
		Car_SC ai = Car_SC.SortedCars[1];
		ai.currentAmmo = 1;
		// Shield time alone does nothing until Shield is tapped.
		Me.currentShieldTime = 10;
		Play.Do("wait 0.6");
		Assert.Equal(Me, Assert.Single(GameManager_SC.instance.ActiveMissiles).Target);
		Assert.True(Me.MissileWarning.activeSelf);
		Assert.Contains("TutTitle \"Missile!\"", Play.Screen);
		Play.Do("wait 0.5", "tapat 640 360", "tap Shield");
		Assert.True(Me.currentShieldActive);
		Assert.True(Me.Shield.activeSelf);
		while (GameManager_SC.instance.ActiveMissiles.Count > 0) Play.Do("wait 0.04");
		Assert.Equal("RUN", Play.State("Car1"));
		// The shielded missile ends without stalling the player or counting a hit for the AI.
		Assert.Equal(0, ai.hitCars);

		Me.currentShieldActive = false;
		Me.currentShieldTime = 0;
		ai.currentAmmo = 1;
		// Switching to first person, the next unshielded hit shows the Hit sprite and then stalls
		// the player.
		Play.Do("tap Camera", "wait 0.6");
		while (GameManager_SC.instance.ActiveMissiles.Count > 0) Play.Do("wait 0.04");
		Assert.Equal(1, ai.hitCars);
		Assert.True(Play.Sprite("MainGUI", "Hit").Shown);
		Play.Do("wait 0.1");
		Assert.Equal("STALL", Play.State("Car1"));
	}

	// Whether each chunk's props (and items) are on just while the camera sees the chunk.
	static void AssertSeen(bool items)
	{
		foreach (RoadChunk c in RoadBuilder.instance.Chunks)
		{
			// A chunk counts as seen when its origin is within the camera's far clip distance.
			bool seen = Vector3.Distance(Camera.main.transform.position, c.transform.position) <= Camera.main.farClipPlane;
			Assert.All(c.PropsList, p => Assert.Equal(seen, p.activeSelf));
			if (items) Assert.All(c.Items, i => Assert.Equal(seen, i.activeSelf));
		}
	}

	[Fact]
	public void A_chunks_props_and_bonuses_are_on_while_it_is_seen_and_off_when_not()
	{
		RaceTests.Load(0, RaceTests.SEEN);
		Play.Do("wait 0.1");
		Assert.NotEmpty(RoadBuilder.instance.Chunks[0].PropsList);
		Assert.Contains(RoadBuilder.instance.Chunks, c => c.Items.Count > 0);
		AssertSeen(true);
		// At least one chunk starts out of range with its props off, so the check above covers
		// both cases.
		Assert.Contains(RoadBuilder.instance.Chunks, c => c.PropsList.Count > 0 && !c.PropsList[0].activeSelf);
		Play.Do("wait 30");
		// After 30 s only props are checked, and chunk 0, now left behind, has its props off.
		AssertSeen(false);
		Assert.False(RoadBuilder.instance.Chunks[0].PropsList[0].activeSelf);
	}
}
