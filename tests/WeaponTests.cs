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
		RaceTests.Load(0, "Tutorial2 = 1\nTutorial6 = 1\nTutorial7 = 1\n");
		Play.Do("wait 12");
		GameObject item = Drop("MISSILE", Me, 10);
		Play.Do("wait 0.6");
		Assert.False(item.activeSelf);
		Assert.Equal(3, Me.currentAmmo);
		Assert.Contains("TutTitle \"Bonus\"", Play.Screen);
		Assert.Equal(0, Time.timeScale);
		Play.Do("wait 0.5", "tapat 640 360");
		Assert.Equal(1, Time.timeScale);
		Assert.Contains("Missile \"Missile\" [button]", Play.Screen);

		Drop("WAVE", Me, 10);
		Drop("SHIELD", Me, 20);
		Play.Do("wait 1");
		Assert.Equal(3, Me.currentWaves);
		Assert.Equal(10, Me.currentShieldTime);
		Assert.Contains("Shock \"Shock\" [button]", Play.Screen);
		Assert.Contains("Shield \"Shield\" [button]", Play.Screen);

		Drop("SPEED", Me, 10);
		float v = Me.WheelSet.Velocity;
		Play.Do("wait 0.5");
		Assert.Equal(ROAD_BONUS.SPEED, Me.currentBonus);
		Assert.Equal(Me.Engine.MaxSpeed + Me.Bonus.SpeedMaxVelocityIncrease, Me.currentMaxVelocity);
		Assert.True(Me.WheelSet.Velocity > v + 4);
		Play.Do("wait 3");
		Assert.NotEqual(ROAD_BONUS.SPEED, Me.currentBonus);
	}

	// Whether each chunk's props (and items) are on just while the camera sees the chunk.
	static void AssertSeen(bool items)
	{
		foreach (RoadChunk c in RoadBuilder.instance.Chunks)
		{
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
		Assert.Contains(RoadBuilder.instance.Chunks, c => c.PropsList.Count > 0 && !c.PropsList[0].activeSelf);
		Play.Do("wait 30");
		AssertSeen(false);
		Assert.False(RoadBuilder.instance.Chunks[0].PropsList[0].activeSelf);
	}
}
