/*
 * Covers the track select and customisation screens. Open goes from the main menu to track select,
 * and Icon picks one track icon's line from the screen text. The tests check the icon text built
 * from the save's results, the difficulty button, paging, the lock rules, customising the car and
 * the boss preview.
 */
using System.IO;
using UnityEngine;
using Drakkar;
using Xunit;

public class TrackSelectTests
{
	static void Open(string save)
	{
		Play.Start(Play.Save(save));
		Play.Do("tap Play", "tap SinglePlayer", "wait 0.6");
	}

	static string Icon(int track)
	{
		// The prefix includes the colon, so asking for Track1 never matches a Track10 line; null
		// means no icon for that track is shown.
		foreach (string line in Play.Screen.Split('\n'))
			if (line.StartsWith("icon Track" + track + ":")) return line;
		return null;
	}

	[Fact]
	public void Track_select_shows_the_results_turns_pages_and_picks_free_tracks()
	{
		Open("Track0.Position = 1\nTrack0.Time = 75.5\nTrack1.Position = 3\nTutorial0 = 1\n");
		// Icons count from 1 and save keys from 0, so Track0's results (place index 1, 75.5 s)
		// show on icon 1 as Place=2, a Cup and 01:15:50.
		Assert.Equal("icon Track1: Number=1 Length=990 mt Time=01:15:50 Cups= Cup Place=2 COUNTRY_CLEAR", Icon(1));
		// Place index 3 earns a Flag and no cup, and with no saved time the time reads --:--:--.
		Assert.Equal("icon Track2: Number=2 Length=1100 mt Time=--:--:-- Cups= Flag Place=4 COUNTRY_SUNSET", Icon(2));
		// Track 3 is locked because the track before it won no cup.
		Assert.Contains("Lock", Icon(3));
		Assert.Equal("icon Track6: Number=6 Cups=1/5 Lock MOON", Icon(6));

		Play.Do("tap Difficulty");
		Assert.Equal(DIFFICULTY.Hard, Player.SaveGame.Options.Difficulty);
		// Two taps of Next still show page 2 of 2.
		Play.Do("tap Next", "tap Next");
		Assert.Equal("2/2", Play.Sprite("SelectLevelGUI", "Page").Text);
		Assert.NotNull(Icon(8));
		Play.Do("tap Prev", "tap C13");
		// Tapping a locked icon explains why instead of opening it.
		Assert.Contains("Win a cup on the previous track", Play.Screen);
		Play.Do("tap OK", "tap C12", "wait 1.1");
		Assert.Equal("CUSTOMIZE", Play.State("MainMenu"));
		// C12 picks CurrentLevel 1.
		Assert.Equal(1, Player.SaveGame.CurrentLevel);
		Play.Do("tap Back", "tap Back", "wait 1.1");
		Assert.Equal("MAINMENU", Play.State("MainMenu"));
	}

	[Fact]
	public void The_arrow_keys_and_Return_go_from_the_main_menu_through_an_icon_to_the_race()
	{
		Play.Start(Play.Save("Track0.Position = 0\nTutorial0 = 1\n"));
		// These keys go from the main menu into track select and on to the second page; the next
		// line's keys must leave the state in SELECTLEVEL.
		Play.Do("key DownArrow", "key Return", "key DownArrow", "key Return", "wait 0.6", "key PageDown", "wait 0.5");
		Play.Do("key DownArrow", "key RightArrow", "key RightArrow", "key Return", "wait 1.1");
		Assert.Equal("SELECTLEVEL", Play.State("MainMenu"));
		Play.Do("key PageUp", "wait 0.5", "key LeftArrow");
		// PageUp and one LeftArrow move the Selector onto icon 2, and Return then picks
		// CurrentLevel 1.
		Assert.Contains("Selector", Icon(2));
		Play.Do("key Return", "wait 1.1");
		Assert.Equal(1, Player.SaveGame.CurrentLevel);
		Assert.Equal("CUSTOMIZE", Play.State("MainMenu"));
		// Seven downs and a right reach the button whose Return starts the race.
		for (int i = 0; i < 7; i++) Play.Do("key DownArrow");
		Play.Do("key RightArrow", "key Return", "wait 0.1");
		Assert.Equal("Country", Application.loadedLevelName);
	}

	[Fact]
	public void A_track_opens_after_a_cup_on_the_one_before_and_a_boss_track_needs_the_win()
	{
		Open("Track0.Position = 2\nTrack1.Position = 3\nTrack3.Position = 0\nTrack4.Position = 1\n");
		bool[] locked = new bool[Player.LockedTracks.Lenght];
		for (int i = 0; i < locked.Length; i++) locked[i] = Player.LockedTracks[i];
		// Index 5 is locked although its previous track has a place-1 cup, because that boss track
		// needs a win. Index 4 opens from Track3's win, and indexes 2 and 3 stay shut after a
		// non-cup place and no result.
		Assert.Equal(new[] { false, false, true, true, false, true, true, true }, locked);
	}

	[Fact]
	public void Customisation_shows_the_tutorial_changes_the_look_and_keeps_it_on_Confirm()
	{
		Open("Track0.Position = 0\nSaveGame.Customization.Color1 = 2\nSaveGame.Skills.Bananas = 100\n");
		Play.Do("tap C11", "wait 1.1");
		// The colour index shows plus one, so saved Color1 2 reads "Colour 1 3".
		Assert.Equal("Colour 1 3", Play.Sprite("CustomizeGUI", "Color1").Text);
		Assert.Equal("Your car", Play.Sprite("CustomizeGUI", "Tut1_Title").Text);
		Play.Do("wait 0.5", "tapat 640 300", "tap Type");
		Assert.False(Play.Sprite("CustomizeGUI", "Tut1_Title").Shown);
		Assert.Equal("Truck", Play.Sprite("CustomizeGUI", "Name").Text);
		Play.Do("tap Type");
		// The second type is locked, which hides Confirm; a third Type tap in the next step moves
		// off it.
		Assert.True(Play.Sprite("CustomizeGUI", "Locked").Shown);
		Assert.False(Play.Sprite("CustomizeGUI", "Confirm").Shown);
		Play.Do("tap Type", "tap Wheels", "tap Back", "tap C11", "wait 1.1");
		// Coming back shows the next tutorial, "Skills".
		Assert.Equal("Skills", Play.Sprite("CustomizeGUI", "Tut1_Title").Text);
		Play.Do("wait 0.5", "tapat 640 300", "tap Wheels", "tap Confirm");
		Assert.Equal(1, Player.SaveGame.Customization.WheelSet);
		// Confirm stores the chosen wheel set in the save and in the prefs file before the race
		// loads.
		Assert.Contains("SaveGame.Customization.WheelSet\t1", File.ReadAllText(Play.Prefs));
		Play.Do("wait 0.1");
		Assert.Equal("Country", Application.loadedLevelName);
	}

	[Fact]
	public void The_boss_preview_shows_and_spins_the_boss_car_and_races_it()
	{
		Open("Track0.Position = 0\nTrack1.Position = 0\nTrack2.Position = 0\nTrack3.Position = 0\nTutorial0 = 1\n");
		// Wins on tracks 0–3 open C22, and its Confirm shows the boss preview instead of starting
		// the race.
		Play.Do("tap C22", "wait 1.1", "tap Confirm");
		Assert.Equal("SHOW_BOSS", Play.State("MainMenu"));
		Assert.Equal("King Kong", Play.Sprite("BossGUI", "Title").Text);
		ShowBoss boss = D_DrakkarGUI.Table["BossGUI"].GetComponent<ShowBoss>();
		Assert.Equal("King Kong", boss.Car.Customization.Name);
		Assert.Equal("King Kong", boss.Car.Targa.Text);

		float turned = boss.CarExpo.localRotation.eulerAngles.y;
		Play.Do("drag 640 360 760 360 0.1");
		// A drag turns the car at once, and after 4.5 s it keeps turning without input; both are
		// checked to one degree.
		Assert.NotEqual(turned, boss.CarExpo.localRotation.eulerAngles.y, 1);
		Play.Do("wait 4.5");
		turned = boss.CarExpo.localRotation.eulerAngles.y;
		Play.Do("wait 1");
		Assert.NotEqual(turned, boss.CarExpo.localRotation.eulerAngles.y, 1);

		Play.Do("tap Back");
		// Back clears the shown car's name.
		Assert.Equal("", boss.Car.Customization.Name);
		Play.Do("wait 1.1");
		Assert.Equal("SELECTLEVEL", Play.State("MainMenu"));
		// From the preview, a second Confirm starts the boss race on Desert.
		Play.Do("tap C22", "wait 1.1", "tap Confirm", "tap Confirm", "wait 0.1");
		Assert.Equal("Desert", Application.loadedLevelName);
	}
}
