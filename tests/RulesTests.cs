/*
 * Checks two rules directly: when a skill can be bought, and how the back key answers the menus'
 * dialogs.
 */
using Xunit;

/// <summary>The rules under the menus.</summary>
public class RulesTests
{
	[Fact]
	public void A_skill_can_be_bought_only_below_the_cap_with_the_bananas_or_the_ad_offer()
	{
		Play.Start();
		Skills s = Player.SaveGame.Skills;
		s.Bananas = 99;
		// Below 100 bananas nothing can be bought; at 100 something can.
		Assert.False(Stats_SC.CanIncreaseSkills());
		s.Bananas = 100;
		Assert.True(Stats_SC.CanIncreaseSkills());
		s.MaxSpeed = 0.031f;
		Assert.Equal(200, s.GetSkillCost(s.MaxSpeed));
		s.MaxSpeed = s.Acceleration = s.Stability = s.Grip = 1;
		s.Bananas = 100000;
		Player.SaveGame.Ads_CanAddCoins = true;
		// With every skill at 1 nothing can be bought, even with plenty of bananas and the ad
		// offer.
		Assert.False(Stats_SC.CanIncreaseSkills());
		s.Grip = 0.5f;
		s.Bananas = 0;
		// Once a skill is below 1 again, the ad offer alone makes buying possible even with no
		// bananas.
		Assert.True(Stats_SC.CanIncreaseSkills());
	}

	[Fact]
	public void The_back_key_answers_an_alert_with_its_message_and_a_question_with_NO()
	{
		Play.Start();
		// The first Escape asks to quit and the second answers No, so no quit is requested.
		Play.Do("key Escape", "key Escape");
		Assert.True(Drakkar.D_DrakkarGUI.Table["MenuGUI"].Focus);
		Assert.False(UnityEngine.Application.quitRequested);
		Play.Do("tap Play", "tap Multiplayer", "tap Online");
		// On the sign-in alert Escape closes it, and the menu stays in MULTIPLAYER.
		Play.Do("key Escape");
		Assert.True(Drakkar.D_DrakkarGUI.currentGUI.Focus);
		Assert.Equal("MULTIPLAYER", Play.State("MainMenu"));
	}
}
