/*
 * Each test starts a new session on the menu level with Play.Start, drives it with host commands
 * or direct Get_Msg calls, then reads the state of the named object's StateMachine through
 * Play.State.
 */
using Drakkar;
using Xunit;

/// <summary>The state machine rules that the menus rest on, seen through the menu's own machines.</summary>
public class StateMachineTests
{
	[Fact]
	public void An_enter_handler_that_changes_state_enters_the_next_state_at_once()
	{
		Play.Start();
		Play.Do("tap Options");
		// Options_SM's INIT enter moves to SHOW, whose enter gives the options the focus.
		Assert.Equal("SHOW", Play.State("OptionsGUI"));
		Assert.True(Options_SC.optionsGUI.Focus);
	}

	[Fact]
	public void State_messages_work_only_in_their_state_and_machine_messages_in_any()
	{
		Play.Start();
		Play.Do("tap Play");
		// "main" is sent while in PLAY and leaves the state unchanged, but the same message from
		// SELECTLEVEL returns to MAINMENU.
		MainMenu_SC.instance.Get_Msg("main");
		Assert.Equal("PLAY", Play.State("MainMenu"));
		MainMenu_SC.instance.Get_Msg("levels");
		Assert.Equal("SELECTLEVEL", Play.State("MainMenu"));
		MainMenu_SC.instance.Get_Msg("main");
		Assert.Equal("MAINMENU", Play.State("MainMenu"));
	}

	[Fact]
	public void A_timer_changes_state_after_its_game_time()
	{
		Play.Start();
		Play.Do("tap Play", "tap SinglePlayer");
		Assert.Equal("PLAY", Play.State("MainMenu"));
		// While paused, a one-second wait leaves the state as it is; after resuming, half a second
		// more reaches SELECTLEVEL.
		DrakkarTime.SetPause(true);
		Play.Do("wait 1");
		Assert.Equal("PLAY", Play.State("MainMenu"));
		DrakkarTime.SetPause(false);
		Play.Do("wait 0.5");
		Assert.Equal("SELECTLEVEL", Play.State("MainMenu"));
	}

	[Fact]
	public void Force_Change_State_enters_the_same_state_again()
	{
		Play.Start();
		// The current GUI's focus is dropped first, so MenuGUI having the focus afterwards shows
		// that MAINMENU was entered again.
		D_DrakkarGUI.currentGUI.Focus = false;
		MainMenu_SC.instance.Get_Msg("menu");
		Assert.True(D_DrakkarGUI.Table["MenuGUI"].Focus);
		Assert.Equal("MAINMENU", Play.State("MainMenu"));
	}
}
