/*
 * Drives the main menu and its Options, Stats and Achievements screens through the Play harness.
 * Each test starts the game, sometimes from a save built by Play.Save, and feeds it taps, keys and
 * waits with Play.Do. It then checks the screen text, sprite state, menu state names,
 * Player.SaveGame and the prefs file at Play.Prefs. The last test starts a second time from
 * Play.Prefs itself, so anything that only reaches memory and never the prefs file fails there.
 */
using System.IO;
using UnityEngine;
using Drakkar;
using Xunit;

public class MenuTests
{
	[Fact]
	public void Start_plays_the_music_and_pulses_HiStat_while_a_skill_can_be_bought()
	{
		// With no save there are no bananas, which is below the 100 that RulesTests shows a skill
		// needs, so HiStat stays disabled.
		Play.Start();
		Assert.Contains("sound MainMenu: menu music at 0.80", Play.Screen);
		Assert.False(Play.Sprite("MenuGUI", "HiStat").enable);

		// 100 bananas is exactly the lowest amount at which Stats_SC.CanIncreaseSkills is true.
		Play.Start(Play.Save("SaveGame.Skills.Bananas = 100\n"));
		Play.Do("wait 0.1");
		// The alpha is read twice, 0.1 s apart, to show that the sprite keeps animating rather
		// than sitting at one value.
		float alpha = Play.Sprite("MenuGUI", "HiStat").alpha;
		Play.Do("wait 0.1");
		Assert.True(Play.Sprite("MenuGUI", "HiStat").enable);
		Assert.NotEqual(alpha, Play.Sprite("MenuGUI", "HiStat").alpha);
	}

	[Fact]
	public void Main_menu_opens_play_and_credits_and_asks_before_quitting()
	{
		Play.Start();
		Play.Do("tap Play");
		Assert.Equal("PLAY", Play.State("MainMenu"));
		Play.Do("tap Back", "tap Credits");
		Assert.Equal("CREDITS", Play.State("MainMenu"));
		Play.Do("tap Back", "key Escape");
		Assert.Contains("Quit the game?", Play.Screen);
		Play.Do("tap No");
		Assert.True(D_DrakkarGUI.Table["MenuGUI"].Focus);
		Play.Do("key Escape", "tap Yes");
		Assert.True(Application.quitRequested);
	}

	[Fact]
	public void Options_change_the_volumes_and_toggles_by_touch_or_keys_and_are_saved_on_Back()
	{
		Play.Start();
		// The two fixed-point taps and the key moves are expected to end at music 0.35, click
		// 0.25, tilt on and quality level 0. Moving a tap point or changing the key count changes
		// which control each step reaches.
		Play.Do("tap Options", "tapat 540 150", "key DownArrow", "key RightArrow", "key DownArrow", "key DownArrow", "key Return", "tapat 540 230", "tap Quality");
		Assert.Contains("sound MainMenu: menu music at 0.35", Play.Screen);
		Assert.Contains("sound MainMenu: click at 0.25", Play.Screen);
		Assert.True(Player.SaveGame.Options.TiltToSteer);
		Assert.Equal(0, QualitySettings.level);
		Play.Do("tap Back");
		Assert.True(D_DrakkarGUI.Table["MenuGUI"].Focus);
		// The prefs file holds one key, a tab and the value per entry, and it is written when Back
		// is tapped.
		Assert.Contains("SaveGame.Options.Music\t0.35", File.ReadAllText(Play.Prefs));

		// Tilt was left on above, so one tap turns it off, which shows the button toggles rather
		// than sets.
		Play.Do("tap Options", "tap Tilt", "tap Back");
		Assert.False(Player.SaveGame.Options.TiltToSteer);
		Assert.False(D_DrakkarGUI.Table["OptionsGUI"].Visible);
	}

	[Fact]
	public void Options_reset_the_tutorials_and_the_game_after_asking()
	{
		// Tutorial0 = 1 in the save makes Player.Tutorials[0] start true.
		Play.Start(Play.Save("SaveGame.Skills.Bananas = 300\nTutorial0 = 1\n"));
		Play.Do("tap Options", "tap ResetTut");
		// The first tap only asks; nothing is reset until Yes.
		Assert.True(Player.Tutorials[0]);
		Play.Do("tap Yes");
		Assert.False(Player.Tutorials[0]);
		Play.Do("tap ResetGame", "tap No");
		Assert.Equal(300, Player.SaveGame.Skills.Bananas);
		Play.Do("tap ResetGame", "tap Yes");
		Assert.Equal(0, Player.SaveGame.Skills.Bananas);
		// After the game reset, focus goes back to the Options screen, not the main menu.
		Assert.True(D_DrakkarGUI.Table["OptionsGUI"].Focus);
	}

	[Fact]
	public void Stats_spend_bananas_on_a_confirmed_skill_and_show_the_info()
	{
		Play.Start(Play.Save("SaveGame.Skills.Bananas = 250\n"));
		Play.Do("tap Stats");
		// Without Ads_CanAddCoins in the save, the +500 offer is not shown.
		Assert.False(Play.Sprite("StatsGUI", "+500").Shown);
		// Grip is declined and Speed is confirmed, so 250 − 100 = 150 bananas remain, MaxSpeed
		// moves to 0.031 and its next step costs 200.
		Play.Do("tap Grip_Add", "tap No", "tap Speed_Add", "tap Yes");
		Assert.Equal(150, Player.SaveGame.Skills.Bananas);
		Assert.Equal(0.031f, Player.SaveGame.Skills.MaxSpeed);
		Assert.Equal(0, Player.SaveGame.Skills.Grip);
		Assert.Equal("200", Play.Sprite("StatsGUI", "Speed_Cost").Text);
		// 150 is below the new cost of 200, so the Speed add button hides.
		Assert.False(Play.Sprite("StatsGUI", "Speed_Add").Shown);
		Play.Do("tap gripInfo");
		Assert.Contains("Grip: how well", Play.Screen);
		Play.Do("tap OK", "tap Back");
		Assert.True(D_DrakkarGUI.Table["MenuGUI"].Focus);
		Assert.Contains("SaveGame.Skills.Bananas\t150", File.ReadAllText(Play.Prefs));
	}

	[Fact]
	public void The_500_banana_offer_pays_nothing_while_no_ad_is_ready_and_the_screen_goes_on()
	{
		Play.Start(Play.Save("SaveGame.Ads_CanAddCoins = 1\n"));
		Play.Do("tap Stats", "tap +500", "tap Yes");
		Assert.Equal(0, Player.SaveGame.Skills.Bananas);
		// The ad flag stays set, so the offer can be made again once an ad is ready.
		Assert.True(Player.SaveGame.Ads_CanAddCoins);
		Play.Do("tap Back");
		Assert.True(D_DrakkarGUI.Table["MenuGUI"].Focus);
	}

	[Fact]
	public void Achievements_list_what_is_won_and_return_to_the_menu()
	{
		Play.Start(Play.Save("SaveGame.TotalRespawn = 10\n"));
		// Both checks read the save; with ten respawns recorded, only Achi0 is expected to be won.
		Achievements.CheckRespawn();
		Achievements.CheckMultiplayerWin();
		Play.Do("tap Achi");
		Assert.Equal(1, Play.Sprite("AchievementsGUI", "Achi0").State);
		Assert.Equal(0, Play.Sprite("AchievementsGUI", "Achi6").State);
		Play.Do("tap Back");
		Assert.Equal("MAINMENU", Play.State("MainMenu"));
		Assert.True(D_DrakkarGUI.Table["MenuGUI"].Visible);
	}

	[Fact]
	public void What_Options_and_Stats_changed_is_there_after_a_restart()
	{
		Play.Start(Play.Save("SaveGame.Skills.Bananas = 100\n"));
		// One Stability purchase costs the whole 100 bananas and raises Stability to 0.031. Both
		// screens are left with Back, which writes the prefs.
		Play.Do("tap Options", "tap Tilt", "tap Back", "tap Stats", "tap Stability_Add", "tap Yes", "tap Back");
		Play.Start(Play.Prefs);
		Assert.True(Player.SaveGame.Options.TiltToSteer);
		Assert.Equal(0.031f, Player.SaveGame.Skills.Stability);
		Assert.Equal(0, Player.SaveGame.Skills.Bananas);
	}
}
