/*
 * Runs the main menu as a state machine over STATES. Awake sizes the machine, and Setup_States
 * binds handlers for each state and for named messages that dialogs and other scripts send back.
 * FirstBoot runs once to set up audio, player data, ads, sign-in and joypad polling, then picks
 * the first screen. Enter handlers swap D_DrakkarGUI.currentGUI and toggle the scene groups on sc,
 * and update handlers poll buttons and back keys to move between states. The static Player flags
 * (Multiplayer, Connected, isServer, LocalPlayer and others) carry the chosen mode through the
 * flow from MAINMENU to PLAY, SELECTLEVEL and CUSTOMIZE, or through MULTIPLAYER, WIFI and
 * WAITING_FOR_PLAYER, and MAINMENU's enter handler resets them.
 */
using UnityEngine;
using Drakkar;
using UnityEngine.Advertisements;


/// <summary>
/// The machine is typed on MainMenu_SC, reached through sc, which holds the scene groups, audio
/// manager, level scroller and network helpers that every handler here uses.
/// </summary>
public class MainMenu_SM : StateMachine<MainMenu_SC>
{
    
    /// <summary>
    /// The numeric values double as state ids: each is cast to byte before it reaches the base
    /// class, so the order of entries matters.
    /// </summary>
    public enum STATES : int
    {
        INIT,
        MAINMENU,
        SELECTLEVEL,
        CUSTOMIZE,
        SHOW_BOSS,
        PLAY,
        MULTIPLAYER,
        WIFI,
        WAITING_FOR_PLAYER,
        WAITING_FOR_SERVER,
        ACHIEVEMENTS,
        CREDITS,
        
        /// <summary>
        /// NUM_STATES is not a real screen. It counts the entries above it (twelve) and sizes the
        /// machine in Awake, so new states must go before it.
        /// </summary>
        NUM_STATES
    };
    /// <summary>
    /// This is set in the inspector and passed as the starting state. FirstBoot then moves the
    /// machine to MAINMENU or SELECTLEVEL.
    /// </summary>
    public STATES InitialState;
    
    //BUILDER
    // Use this for initialization
    void Awake()
    {
        // This runs in Awake so the machine is sized and has its starting state before any state
        // event can fire.
        Init_StateMachine ((byte)STATES.NUM_STATES, (byte)InitialState);
    }

    /// <summary>
    /// Edit_State selects a state, and each Set_State_Event and Register_State_Msg after it binds
    /// to that state until the next Edit_State. Register_Msg calls made before the first Edit_State
    /// are not tied to a state.
    /// </summary>
    protected override void Setup_States ()
    {
        // FirstBoot is bound to the boot event and ExternalUpdate to the update that runs whatever
        // the current state is.
        Set_Event (SM_MACHINE_EVENT.BOOT_EVENT, FirstBoot);
        Set_Event (SM_MACHINE_EVENT.ALWAYS_UPDATE, ExternalUpdate);
        Register_Msg ("levels", MSG_Levels);
        // The "stats" message opens the stats panel without changing state.
        Register_Msg ("stats", delegate {
            Stats_SC.Show(sc);
        });
        Register_Msg ("statsClose", MSG_StatsClose);
        Register_Msg ("optClose", MSG_OptionsClose);
        // "closeNewTracks" shares the options-close handler, so it only gives focus back to the
        // current GUI.
        Register_Msg ("closeNewTracks", MSG_OptionsClose);
        Register_Msg ("musicVol", MSG_MusicVolume);
        Register_Msg ("sfxVol", MSG_SfxVolume);
        Register_Msg ("showBoss", delegate {
            Force_Change_State((byte)STATES.SHOW_BOSS);
        });
        Register_Msg ("CloseAchievements", delegate {
            Force_Change_State((byte)STATES.MAINMENU);
        });
        // "disconnected" pauses time and shows an alert. Dismissing the alert sends "menu" back to
        // this machine.
        Register_Msg ("disconnected", MSG_Disconnected);
        Register_Msg ("menu", delegate {
            Force_Change_State((byte)STATES.MAINMENU);
        });
        Register_Msg ("gotoGC", MSG_GoToGC);
        Register_Msg ("GCconnected", MSG_GC_Connected);
        Register_Msg ("GCmatchOK", MSG_GC_Match_OK);
        Register_Msg ("getFocus", MSG_GetFocus);

        // "forceCustom" jumps into customization from outside the normal menu flow. See
        // MSG_ForceToCustomize.
        Register_Msg ("forceCustom", MSG_ForceToCustomize);

        Edit_State ((byte)STATES.MAINMENU);

        Set_State_Event (SM_STATE_EVENT.ON_ENTER, MainMenu_StateEnter);
        Set_State_Event (SM_STATE_EVENT.UPDATE, MainMenu_StateUpdate);

        // "NO" is sent back by the quit confirmation when the player declines, and it re-focuses
        // the menu. "CloseApp" is only handled while in MAINMENU.
        Register_State_Msg ("NO", MSG_GetFocus);
        Register_State_Msg ("CloseApp", delegate {
            Application.Quit ();
        });

        Edit_State ((byte)STATES.PLAY);
        
        Set_State_Event (SM_STATE_EVENT.ON_ENTER, Play_StateEnter);
        Set_State_Event (SM_STATE_EVENT.TIMER, Play_StateTimer);
        Set_State_Event (SM_STATE_EVENT.UPDATE, Play_StateUpdate);

        Edit_State ((byte)STATES.MULTIPLAYER);
        
        Set_State_Event (SM_STATE_EVENT.ON_ENTER, Multiplayer_StateEnter);
        Set_State_Event (SM_STATE_EVENT.UPDATE, Multiplayer_StateUpdate);

        // "gotoWifi" comes from the Wi-Fi warning alert shown in Multiplayer_StateUpdate. Only the
        // MULTIPLAYER state reacts to it.
        Register_State_Msg ("gotoWifi", delegate {
            Change_State((byte)STATES.WIFI);
        });

        Edit_State ((byte)STATES.WIFI);
        
        Set_State_Event (SM_STATE_EVENT.ON_ENTER, Wifi_StateEnter);
        Set_State_Event (SM_STATE_EVENT.UPDATE, Wifi_StateUpdate);
        // The Wi-Fi timer is armed by the Create button and moves the host on to level selection
        // after the delay.
        Set_State_Event (SM_STATE_EVENT.TIMER, Wifi_StateTimer);

        Edit_State ((byte)STATES.WAITING_FOR_PLAYER);
        
        Set_State_Event (SM_STATE_EVENT.ON_ENTER, WaitForPlayer_StateEnter);
        Set_State_Event (SM_STATE_EVENT.UPDATE, WaitForPlayer_StateUpdate);

        Edit_State ((byte)STATES.WAITING_FOR_SERVER);
        
        Set_State_Event (SM_STATE_EVENT.ON_ENTER, WaitForServer_StateEnter);
        Set_State_Event (SM_STATE_EVENT.UPDATE, WaitForServer_StateUpdate);
        // The exit handler hides the waiting GUI whichever way the state is left.
        Set_State_Event (SM_STATE_EVENT.ON_EXIT, WaitForServer_StateExit);

        Edit_State ((byte)STATES.CUSTOMIZE);
        
        Set_State_Event (SM_STATE_EVENT.ON_ENTER, Customize_StateEnter);

        // "waitForServer" is only accepted during CUSTOMIZE and moves the player to the waiting
        // screen.
        Register_State_Msg ("waitForServer", delegate {
            Force_Change_State((byte)STATES.WAITING_FOR_SERVER);
        });

        Edit_State ((byte)STATES.SHOW_BOSS);
        
        Set_State_Event (SM_STATE_EVENT.ON_ENTER, ShowBoss_StateEnter);

        Edit_State ((byte)STATES.SELECTLEVEL);
        
        Set_State_Event (SM_STATE_EVENT.ON_ENTER, SelectLevel_StateEnter);
        Set_State_Event (SM_STATE_EVENT.UPDATE, SelectLevel_StateUpdate);
        
        // "main" returns to MAINMENU, but only while level selection is active.
        Register_State_Msg ("main", MSG_Main);

        Edit_State ((byte)STATES.CREDITS);
        
        Set_State_Event (SM_STATE_EVENT.ON_ENTER, Credits_StateEnter);
        Set_State_Event (SM_STATE_EVENT.UPDATE, Credits_StateUpdate);
    }

    /// <summary>
    /// This handles entry from outside the menu flow. It hides every menu GUI by name, marks this
    /// side as a ready client with local slot 1, and forces CUSTOMIZE. It reads
    /// MainMenu_SC.instance, which FirstBoot assigns, so it needs boot to have run.
    /// </summary>
    void MSG_ForceToCustomize () {
        D_DrakkarGUI.MainGUI.Hide ();
        D_DrakkarGUI.Table ["MenuGUI"].Hide ();
        D_DrakkarGUI.Table ["SelectLevelGUI"].Hide ();
        D_DrakkarGUI.Table ["StatsGUI"].Hide ();
        D_DrakkarGUI.Table ["PlayGUI"].Hide ();
        D_DrakkarGUI.Table ["CreditsGUI"].Hide ();
        D_DrakkarGUI.Table ["MultiplayerGUI"].Hide ();
        D_DrakkarGUI.Table ["WifiGUI"].Hide ();
        
        Player.ClientReady = true;
        Player.LocalPlayer = 1;
        MainMenu_SC.instance.MainMenuGroup.SetActive(false);
        Force_Change_State ((byte)STATES.CUSTOMIZE);
    }

    /// <summary>
    /// This is the generic reply name passed to alerts, such as the no-sign-in and locked-track
    /// warnings, so the current screen takes input again after the alert closes.
    /// </summary>
    void MSG_GetFocus () {
        D_DrakkarGUI.currentGUI.Focus = true;
    }

    /// <summary>
    /// Once a match is confirmed, the slot numbers follow the host flag: the host is slot 0 and the
    /// remote slot 1, and the other side takes the reverse. MSG_GoToGC sets the host flag before
    /// this can arrive.
    /// </summary>
    void MSG_GC_Match_OK () {
        DDebug.Log ("MATCH OK!");
        Player.Connected = true;
        if (Player.isServer) {
            Player.RemotePlayer = 1;
            Player.LocalPlayer = 0;
        } else {
            Player.RemotePlayer = 0;
            Player.LocalPlayer = 1;
        }
    }

    /// <summary>
    /// IStartedGCGame separates the player who opened the game from one who joined by invitation.
    /// Only the invited side is taken straight to customization as slot 1.
    /// </summary>
    void MSG_GC_Connected () {
        if (sc.IStartedGCGame) {
            DDebug.Log ("Invite Confirmed");
        } else {
            DDebug.Log ("Invite Received");
            
            // These hides mirror MSG_ForceToCustomize so no menu GUI stays visible over the
            // customization screen.
            D_DrakkarGUI.MainGUI.Hide ();
            D_DrakkarGUI.Table ["MenuGUI"].Hide ();
            D_DrakkarGUI.Table ["SelectLevelGUI"].Hide ();
            D_DrakkarGUI.Table ["StatsGUI"].Hide ();
            D_DrakkarGUI.Table ["PlayGUI"].Hide ();
            D_DrakkarGUI.Table ["CreditsGUI"].Hide ();
            D_DrakkarGUI.Table ["MultiplayerGUI"].Hide ();
            D_DrakkarGUI.Table ["WifiGUI"].Hide ();
            
            Player.LocalPlayer = 1;
            sc.MainMenuGroup.SetActive(false);
            Force_Change_State((byte)STATES.CUSTOMIZE);
        }
    }

    /// <summary>
    /// The player who opens an online game becomes the host, and IStartedGCGame marks that, which
    /// MSG_GC_Connected reads. The flag is cleared again on entering MAINMENU.
    /// </summary>
    void MSG_GoToGC () {
        D_DrakkarGUI.currentGUI.HideWithAnim();
        sc.StartGCGame ();
        Player.isServer = true;
        sc.IStartedGCGame = true;
        Change_State((byte)STATES.SELECTLEVEL);
    }

    void MSG_Disconnected () {
        DrakkarTime.SetPause (true);
        // The alert's reply name is "menu", the message registered in Setup_States that forces
        // MAINMENU. Time stays paused until MainMenu_StateEnter unpauses it.
        Confirm_SC.ShowAlert (DrakkarText.Tables ["Menu"] [0]["<connection_lost>"], sc, "menu");
    }

    /// <summary>
    /// The music channel volume is the saved option times the track's own volume, for example 0.8 ×
    /// 0.5 = 0.4. Both type volumes are refreshed as well, so this call is used as a general audio
    /// refresh.
    /// </summary>
    void MSG_MusicVolume () {
        sc.audioM.SetVolume ((byte)AudioManager.Channel.MUSIC, (Player.SaveGame.Options.Music * sc.Music.Volume));
        AudioManager.SetTypeVolume (SoundFX.TYPE.MUSIC, Player.SaveGame.Options.Music);
        AudioManager.SetTypeVolume (SoundFX.TYPE.SFX, Player.SaveGame.Options.Sfx);
    }
    
    /// <summary>
    /// Only the SFX type volume is set. The music channel is left as it is.
    /// </summary>
    void MSG_SfxVolume () {
        AudioManager.SetTypeVolume (SoundFX.TYPE.SFX, Player.SaveGame.Options.Sfx);
    }
    
    void MSG_Main () {
        Change_State((byte)STATES.MAINMENU);
    }


    /// <summary>
    /// This forces level selection from any state. The local "main" message goes the other way.
    /// </summary>
    void MSG_Levels () {
        Force_Change_State((byte)STATES.SELECTLEVEL);
    }

    /// <summary>
    /// Closing the stats panel gives focus back to the screen beneath it. The panel was opened with
    /// Focus cleared.
    /// </summary>
    void MSG_StatsClose () {
        D_DrakkarGUI.currentGUI.Focus = true;
    }

    void MSG_OptionsClose () {
        D_DrakkarGUI.currentGUI.Focus = true;
    }

    /// <summary>
    /// This does the same as the other close handlers.
    /// </summary>
    void MSG_NewTracksClose () {
        D_DrakkarGUI.currentGUI.Focus = true;
    }

    /// <summary>
    /// This runs once at boot. LerpCall drives a value t into AudioListener.volume on sc, which
    /// fades global audio.
    /// </summary>
    void FirstBoot () {
        Tweener.LerpCall (sc, delegate (float t) {
            AudioListener.volume = t;
        });
        // MainMenu_SC.instance is published here, and message handlers such as
        // MSG_ForceToCustomize depend on it.
        MainMenu_SC.instance = sc;
        sc.CustomizationGroup.SetActive (false);

        sc.LevelGroup.SetActive (false);
        
        D_DrakkarGUI.Table["CustomizeGUI"].Hide ();

        // The audio manager is created before any volume or playback call below, since those go
        // through sc.audioM.
        sc.audioM = new AudioManager (sc._gameObject, (byte)AudioManager.Channel.NUM_CHANNELS);
        sc.MainMenuGroup.SetActive(false);
        
        Player.Init();
        LoadingManager.instance.animation.Stop();
        LoadingManager.Hide();
        
        // A one-shot flag: when set, the menu opens on level selection instead of the main screen.
        // It is cleared right after use so later boots go to MAINMENU.
        Change_State((byte)(Player.SendToLevelSelect ? STATES.SELECTLEVEL : STATES.MAINMENU));
        Player.SendToLevelSelect = false;
        sc.SetupLevelPanel();
        
        AudioManager.SetTypeVolume (SoundFX.TYPE.MUSIC, Player.SaveGame.Options.Music);
        AudioManager.SetTypeVolume (SoundFX.TYPE.SFX, Player.SaveGame.Options.Sfx);
        // The network view is cached on sc for the network helpers it exposes.
        sc.NView = sc.networkView;

        // The SFX and music volumes are applied before the menu track starts, so the first frame
        // plays at the saved level.
        MSG_SfxVolume ();
        MSG_MusicVolume ();
        sc.audioM.PlaySound (sc.Music, (byte)AudioManager.Channel.MUSIC);
        
        // A value of -1 is Unity's SleepTimeout.NeverSleep, which keeps the screen on while the
        // menu runs.
        Screen.sleepTimeout = -1;



        //ADVERTISEMENT

        if (Advertisement.isSupported) {
            // Unity Ads is set up only on supported platforms. Customize_StateEnter later checks
            // readiness before it shows anything.
            Advertisement.allowPrecache = true;
            Advertisement.Initialize ("YOUR_ADS_GAME_ID");
        }


        //GPG SIGNACATURE
        DDebug.Log ("GPS Login");
        // Play Games sign-in is started here. Multiplayer_StateUpdate later reads the sign-in
        // state to enable the Online button.
        sc.GPGAuthenticate ();
        sc.PopulateOpCodes ();


        //JOYPAD SEARCH
        DrakkarJoypad.StartCheckingForController (sc, sc);
    }


    /// <summary>
    /// Entering the main menu tears down any multiplayer session. It unpauses time, which an alert
    /// may have paused, restores the menu GUI and groups, and resets every mode flag.
    /// </summary>
    void MainMenu_StateEnter () {
        sc.IStartedGCGame = false;
        // The sound on the third channel is stopped when the menu is re-entered.
        sc.audioM.StopSound ((byte)AudioManager.Channel.CHANNEL3);
        DrakkarTime.SetPause(false);
        sc.fogManager.SetFogParams();
        D_DrakkarGUI.currentGUI = D_DrakkarGUI.Table["MenuGUI"];
        D_DrakkarGUI.currentGUI.Focus = true;
        
        sc.CustomizationGroup.SetActive(false);
        D_DrakkarGUI.Table["CustomizeGUI"].Hide ();
        D_DrakkarGUI.Table["SelectLevelGUI"].Hide ();
        D_DrakkarGUI.currentGUI.Show();
        sc.MainMenuGroup.SetActive(true);
        
        
        
        sc.LevelGroup.SetActive(false);
        sc.CustomizationGroup.SetActive(false);
        
        // Disconnect runs while Connected is still true. The flags are cleared only after it.
        if (Player.Connected) {
            sc.Disconnect();
        }

        Player.Multiplayer = false;
        Player.GCMultiplayer = false;
        Player.WifiMultiplayer = false;
        Player.Connected = false;
        Player.ClientReady = false;
        sc.IStartedGCGame = false;
        // Both LAN discovery endpoints are shut down, whether the player hosted or joined.
        UDPServer.Quit();
        UDPClient.Quit();
        
        // Full music volume is restored here, because Customize_StateEnter halves it.
        sc.audioM.SetVolume ((byte)AudioManager.Channel.MUSIC, (Player.SaveGame.Options.Music * sc.Music.Volume));
        
        // The Ad-Free button is enabled on each entry to the main menu.
        D_DrakkarGUI.SPRITE("Ad-Free").SetEnableButton (true);
    }

    void MainMenu_StateUpdate () {
        // The stats hint pulses only while skills can be raised. Alpha is 0.5 × (sin + 1.5), so it
        // swings between 0.25 and 1.25 as the sine goes from -1 to 1.
        D_DrakkarGUI.SPRITE("HiStat").SetEnable (Stats_SC.CanIncreaseSkills());
        if (Stats_SC.CanIncreaseSkills ()) {
            D_DrakkarGUI.SPRITE("HiStat").SetAlpha(0.5f * (Mathf.Sin(Time.realtimeSinceStartup * 30) + 1.5f));
        }


        // The GUI driver runs before the buttons are read, so joypad navigation can press them in
        // the same frame.
        DrakkarInput.DriveGUI (D_DrakkarGUI.currentGUI);
        // Each button fires on touch release. Buttons that open an overlay panel clear Focus so
        // the menu ignores input until a close message restores it.
        if (DrakkarInput.Button(D_DrakkarGUI.SPRITE("Play"), (byte)DrakkarInput.TOUCH_STATUS.TOUCH_UP)) {
            D_DrakkarGUI.currentGUI.Focus = false;
            D_DrakkarGUI.currentGUI.HideWithAnim();
            Change_State((byte)STATES.PLAY);
            sc.PlayClick();
        }
        
        if (DrakkarInput.Button (D_DrakkarGUI.SPRITE("Stats"), (byte)DrakkarInput.TOUCH_STATUS.TOUCH_UP)) {
            Stats_SC.Show(sc);
            D_DrakkarGUI.currentGUI.Focus = false;
            sc.PlayClick();
        }

        if (DrakkarInput.Button (D_DrakkarGUI.SPRITE("Options"), (byte)DrakkarInput.TOUCH_STATUS.TOUCH_UP)) {
            Options_SC.Show(sc);
            D_DrakkarGUI.currentGUI.Focus = false;
            sc.PlayClick();
        }

        if (DrakkarInput.Button (D_DrakkarGUI.SPRITE("Achi"), (byte)DrakkarInput.TOUCH_STATUS.TOUCH_UP)) {
            D_DrakkarGUI.currentGUI.Focus = false;
            D_DrakkarGUI.currentGUI.HideWithAnim();
            sc.PlayClick();
            AchieView.Show(sc);
        }
        
        if (DrakkarInput.Button (D_DrakkarGUI.SPRITE("Credits"), (byte)DrakkarInput.TOUCH_STATUS.TOUCH_UP)) {
            D_DrakkarGUI.currentGUI.Focus = false;
            D_DrakkarGUI.currentGUI.HideWithAnim();
            sc.PlayClick();
            Change_State((byte)STATES.CREDITS);
        }

        //Monetization
        if (DrakkarInput.Button (D_DrakkarGUI.SPRITE("Ad-Free"), (byte)DrakkarInput.TOUCH_STATUS.TOUCH_UP) ) {
            // This opens the store page in the browser and leaves the state unchanged.
            sc.PlayClick();
            Application.OpenURL("https://play.google.com/store/apps/details?id=com.galledex.monkeyracing");
        }
        
        // The back key or pad asks for confirmation. The reply is "CloseApp", which quits, or
        // "NO", which re-focuses the menu. Both are handled only in this state.
        if(DrakkarInput.GetBack () || DrakkarJoypad.GetBack ()) {
            D_DrakkarGUI.currentGUI.Focus = false;
            sc.PlayClick();
            Confirm_SC.Show (DrakkarText.Tables ["Menu"] [0]["<quit?>"], sc, "CloseApp");
        }
    }
    
    /// <summary>
    /// This shows the play-mode screen: single player or multiplayer.
    /// </summary>
    void Play_StateEnter () {
        
        D_DrakkarGUI.currentGUI = D_DrakkarGUI.Table["PlayGUI"];
        D_DrakkarGUI.currentGUI.Focus = true;
        D_DrakkarGUI.currentGUI.Show();
    }
    
    void Play_StateUpdate () {
        DrakkarInput.DriveGUI (D_DrakkarGUI.currentGUI);

        // Back returns to the main menu, which also resets the mode flags.
        if (DrakkarInput.Button(D_DrakkarGUI.SPRITE("Back"), (byte)DrakkarInput.TOUCH_STATUS.TOUCH_UP) ||
            DrakkarInput.GetBack () || DrakkarJoypad.GetBack ()) {
            D_DrakkarGUI.currentGUI.Focus = false;
            D_DrakkarGUI.currentGUI.HideWithAnim();
            Change_State((byte)STATES.MAINMENU);
            sc.PlayClick();
        }


        // Single player clears every multiplayer flag and takes slot 0. Instead of changing state
        // now, it arms a 0.5 s timer, so the hide animation can play before Play_StateTimer moves
        // on.
        if (DrakkarInput.Button (D_DrakkarGUI.SPRITE("SinglePlayer"), (byte)DrakkarInput.TOUCH_STATUS.TOUCH_UP)) {
            Player.Multiplayer = false;
            Player.LocalPlayer = 0;
            Player.WifiMultiplayer = false;
            Player.GCMultiplayer = false;
            D_DrakkarGUI.currentGUI.Focus = false;
            D_DrakkarGUI.currentGUI.HideWithAnim();
            Set_Timer (0.5f);
            sc.PlayClick();
        }

        if (DrakkarInput.Button (D_DrakkarGUI.SPRITE("Multiplayer"), (byte)DrakkarInput.TOUCH_STATUS.TOUCH_UP)) {
            sc.PlayClick();
            D_DrakkarGUI.currentGUI.Focus = false;
            // This screen is hidden at once, without animation, before MULTIPLAYER shows its own
            // GUI.
            D_DrakkarGUI.currentGUI.Hide();
            Change_State((byte)STATES.MULTIPLAYER);
        }
    }
    
    /// <summary>
    /// The timer fires 0.5 s after Single Player was pressed. The menu scenery is switched off and
    /// level selection is forced.
    /// </summary>
    void Play_StateTimer () {
        sc.MainMenuGroup.SetActive(false);
        Force_Change_State((byte)STATES.SELECTLEVEL);
    }

    /// <summary>
    /// This shows the multiplayer choice screen: Wi-Fi or online.
    /// </summary>
    void Multiplayer_StateEnter () {
        D_DrakkarGUI.currentGUI = D_DrakkarGUI.Table["MultiplayerGUI"];
        D_DrakkarGUI.currentGUI.Focus = true;
        D_DrakkarGUI.currentGUI.Show();
    }
    
    void Multiplayer_StateUpdate () {
        DrakkarInput.DriveGUI (D_DrakkarGUI.currentGUI);
        
        // Leaving by Back clears the multiplayer flag and the host marker before returning to
        // MAINMENU.
        if (DrakkarInput.Button(D_DrakkarGUI.SPRITE("Back"), (byte)DrakkarInput.TOUCH_STATUS.TOUCH_UP) ||
            DrakkarInput.GetBack () || DrakkarJoypad.GetBack ()) {
            D_DrakkarGUI.currentGUI.Focus = false;
            Player.Multiplayer = false;
            D_DrakkarGUI.currentGUI.HideWithAnim();
            Change_State((byte)STATES.MAINMENU);
            sc.IStartedGCGame = false;
            sc.PlayClick();
        }

        // Wi-Fi marks a LAN session and shows a warning first. The alert's "gotoWifi" reply is
        // what actually changes state.
        if (DrakkarInput.Button (D_DrakkarGUI.SPRITE("Wifi"), (byte)DrakkarInput.TOUCH_STATUS.TOUCH_UP)) {
            Player.Multiplayer = true;
            Player.WifiMultiplayer = true;
            Player.GCMultiplayer = false;
            D_DrakkarGUI.currentGUI.Focus = false;
            D_DrakkarGUI.currentGUI.Hide();
            Confirm_SC.ShowAlert(DrakkarText.Tables ["Menu"] [0]["<wifi_warning>"], sc, "gotoWifi");
            sc.IStartedGCGame = false;
            sc.PlayClick();
        }

        // Without Play Games sign-in, the Online button is kept in its click state, and pressing
        // it only shows a sign-in alert that returns focus through "getFocus".
        if (!PlayGameServices.isSignedIn ()) {
            D_DrakkarGUI.SPRITE("Online").SetState((byte)DrakkarInput.TOUCH_STATUS.TOUCH_CLICK);
            if (DrakkarInput.Button (D_DrakkarGUI.SPRITE("Online"), (byte)DrakkarInput.TOUCH_STATUS.TOUCH_UP, (byte)DrakkarInput.TOUCH_STATUS.TOUCH_CLICK)) {
                D_DrakkarGUI.currentGUI.Focus = false;
                Confirm_SC.ShowAlert(DrakkarText.Tables ["Menu"] [0]["<no_gps>"], sc, "getFocus");
            }
        } else if (DrakkarInput.Button (D_DrakkarGUI.SPRITE("Online"), (byte)DrakkarInput.TOUCH_STATUS.TOUCH_UP)) {
            // When signed in, online play is marked and a warning is shown. Its "gotoGC" reply
            // runs MSG_GoToGC, which starts the game as host.
            Player.Multiplayer = true;
            Player.WifiMultiplayer = false;
            D_DrakkarGUI.currentGUI.Focus = false;
            D_DrakkarGUI.currentGUI.HideWithAnim();
            Confirm_SC.ShowAlert(DrakkarText.Tables ["Menu"] [0]["<gc_warning>"], sc, "gotoGC");
            sc.PlayClick();
            // The ready flag is cleared so readiness is only reported again once the session is
            // set up.
            Player.ClientReady = false;
        }
    }

    /// <summary>
    /// This shows the LAN screen: create a game or join one.
    /// </summary>
    void Wifi_StateEnter () {
        D_DrakkarGUI.currentGUI = D_DrakkarGUI.Table["WifiGUI"];
        D_DrakkarGUI.currentGUI.Focus = true;
        D_DrakkarGUI.currentGUI.Show();
    }

    void Wifi_StateUpdate () {
        DrakkarInput.DriveGUI (D_DrakkarGUI.currentGUI);
        
        if (DrakkarInput.Button (D_DrakkarGUI.SPRITE ("Back"), (byte)DrakkarInput.TOUCH_STATUS.TOUCH_UP) ||
            DrakkarInput.GetBack () || DrakkarJoypad.GetBack ()) {
            D_DrakkarGUI.currentGUI.Focus = false;
            D_DrakkarGUI.currentGUI.HideWithAnim ();
            Change_State ((byte)STATES.MAINMENU);
            sc.PlayClick ();
        }
        
        // Create makes this device the LAN host, slot 0 with the remote in slot 1, and starts the
        // server. The 0.5 s timer then leads to Wifi_StateTimer and level selection.
        if (DrakkarInput.Button (D_DrakkarGUI.SPRITE("Create"), (byte)DrakkarInput.TOUCH_STATUS.TOUCH_UP)) {
            D_DrakkarGUI.currentGUI.Focus = false;
            D_DrakkarGUI.currentGUI.HideWithAnim();
            sc.PlayClick();
            
            Player.RemotePlayer = 1;
            Player.LocalPlayer = 0;
            
            sc.StartLANServer();
            Set_Timer (0.5f);
        }
        
        // Join makes this device the client, slot 1 with the host in slot 0, and moves to the
        // search screen.
        if (DrakkarInput.Button (D_DrakkarGUI.SPRITE("Join"), (byte)DrakkarInput.TOUCH_STATUS.TOUCH_UP)) {
            D_DrakkarGUI.currentGUI.Focus = false;
            D_DrakkarGUI.currentGUI.Hide();
            Change_State((byte)STATES.WAITING_FOR_PLAYER);
            sc.PlayClick();

            Player.RemotePlayer = 0;
            Player.LocalPlayer = 1;
        }
    }

    /// <summary>
    /// The timer is armed by Create 0.5 s earlier, and the host goes on to pick the track.
    /// </summary>
    void Wifi_StateTimer () {
        Force_Change_State((byte)STATES.SELECTLEVEL);
    }

    /// <summary>
    /// This starts LAN discovery with UDPClient and marks this side as not the host. The searching
    /// indicator stays on while servers are looked for.
    /// </summary>
    void WaitForPlayer_StateEnter () {
        D_DrakkarGUI.currentGUI = D_DrakkarGUI.Table["WaitForPlayerGUI"];
        D_DrakkarGUI.currentGUI.Focus = true;
        D_DrakkarGUI.currentGUI.Show();
        D_DrakkarGUI.SPRITE("Searching").SetEnable (true);
        UDPClient.Create ();
        Player.isServer = false;
    }

    void WaitForPlayer_StateUpdate () {
        // Once discovery has found at least one server and no connection exists yet, this connects
        // to the first server found on port 25500. Any earlier session is dropped first.
        if (!Player.Connected && UDPClient.Servers != null && UDPClient.Servers.Length > 0) {
            sc.Disconnect ();
            // On success, discovery stops and the client goes straight to customization with slot
            // 1, since the host picks the track. On failure, the next frame tries again.
            if (Network.Connect(UDPClient.Servers[0].ip, 25500, "LAN_PASSWORD_PLACEHOLDER") == NetworkConnectionError.NoError) {
                Player.Connected = true;
                DDebug.Log ("Client Connesso!");
                UDPClient.Quit ();
                Player.ClientReady = true;
                Player.LocalPlayer = 1;
                D_DrakkarGUI.currentGUI.Hide();
                Change_State((byte)STATES.CUSTOMIZE);
                sc.MainMenuGroup.SetActive(false);
            }
        }

        DrakkarInput.DriveGUI (D_DrakkarGUI.currentGUI);
        
        // Unlike the other screens, only the on-screen Back button leaves here. The back key and
        // pad are not checked.
        if (DrakkarInput.Button (D_DrakkarGUI.SPRITE ("Back"), (byte)DrakkarInput.TOUCH_STATUS.TOUCH_UP)) {
            D_DrakkarGUI.currentGUI.Focus = false;
            D_DrakkarGUI.currentGUI.HideWithAnim();
            Change_State((byte)STATES.MAINMENU);
            sc.PlayClick();
        }

        // t rises from 0 to 1 each second of real time, so the ring grows from nothing. Its alpha
        // 1 − t² fades it: at t = 0.5 the alpha is 0.75.
        float t = Time.realtimeSinceStartup % 1.0f;
        D_DrakkarGUI.SPRITE("Animation").SetScale (t, t);
        D_DrakkarGUI.SPRITE("Animation").SetAlpha (1.0f - t * t);
    }

    /// <summary>
    /// This reuses the search screen with the searching indicator hidden, as a wait while the other
    /// side finishes customizing. Audio is refreshed on entry.
    /// </summary>
    void WaitForServer_StateEnter () {
        MSG_MusicVolume ();
        D_DrakkarGUI.currentGUI = D_DrakkarGUI.Table["WaitForPlayerGUI"];
        D_DrakkarGUI.currentGUI.Focus = true;
        D_DrakkarGUI.currentGUI.Show();
        D_DrakkarGUI.SPRITE("Searching").SetEnable (false);
    }

    void WaitForServer_StateUpdate () {
        DrakkarInput.DriveGUI (D_DrakkarGUI.currentGUI);
        
        // Backing out returns to MAINMENU, whose enter handler disconnects the session.
        if (DrakkarInput.Button (D_DrakkarGUI.SPRITE ("Back"), (byte)DrakkarInput.TOUCH_STATUS.TOUCH_UP) ||
            DrakkarInput.GetBack () || DrakkarJoypad.GetBack ()) {
            D_DrakkarGUI.currentGUI.Focus = false;
            D_DrakkarGUI.currentGUI.HideWithAnim();
            Change_State((byte)STATES.MAINMENU);
            sc.PlayClick();
        }
        
        float t = Time.realtimeSinceStartup % 1.0f;
        D_DrakkarGUI.SPRITE("Animation").SetScale (t, t);
        D_DrakkarGUI.SPRITE("Animation").SetAlpha (1.0f - t * t);
    }

    /// <summary>
    /// Hiding here covers every exit, including forced changes that skip the Back path.
    /// </summary>
    void WaitForServer_StateExit () {
        D_DrakkarGUI.currentGUI.Hide ();
    }



    
    /// <summary>
    /// This runs on each arrival at customization. It refreshes audio, may show an ad, shows the
    /// customize GUI and car, and starts at most one tutorial.
    /// </summary>
    void Customize_StateEnter () {
        MSG_SfxVolume ();
        MSG_MusicVolume ();

        // An ad is only offered once the race counter is at least 2 and an ad is ready. The
        // counter resets, and the save is written, only when the ad was watched to the end.
        // Skipped ads leave it unchanged.
        if (Player.SaveGame.Ads_ShowAdsRace_Counter >= 2 && Advertisement.isReady (null)) {
            ShowOptions sOpt = new ShowOptions ();
            sOpt.pause = true;
            sOpt.resultCallback = delegate (ShowResult result) {
                if (result == ShowResult.Finished) {
                    Player.SaveGame.Ads_ShowAdsRace_Counter = 0;
                    Player.Save ();
                }
            };

            Advertisement.Show (null, sOpt);
        }

        // Music plays at half the normal level on this screen. MainMenu_StateEnter brings it back
        // to full.
        sc.audioM.SetVolume ((byte)AudioManager.Channel.MUSIC, (Player.SaveGame.Options.Music * sc.Music.Volume) * 0.5f);
        // A current GUI may not exist yet on forced entry, hence the check before hiding it.
        if (D_DrakkarGUI.currentGUI) {
            D_DrakkarGUI.currentGUI.Hide ();
        }
        D_DrakkarGUI.currentGUI = D_DrakkarGUI.Table["CustomizeGUI"];
        D_DrakkarGUI.currentGUI.Focus = true;
        D_DrakkarGUI.currentGUI.Show();
        // The customize screen's CustomizeCar component is configured each time the state is
        // entered.
        D_DrakkarGUI.currentGUI.GetComponent < CustomizeCar > ().Config ();
        sc.CustomizationGroup.SetActive(true);
        
        sc.MainMenuGroup.SetActive(false);
        sc.LevelGroup.SetActive(false);

        // Tutorials are shown one per entry. The customization one comes first. The stats one
        // waits until that flag is set and skills can actually be raised. Each flag is set as its
        // tutorial starts, so neither repeats in this session.
        if (!Player.Tutorials [(int)TUTORIALS.CUSTOMIZATION]) {
            Player.Tutorials [(int)TUTORIALS.CUSTOMIZATION] = true;
            D_DrakkarGUI.SPRITE("Tut1_Title").SetText(DrakkarText.Tables ["Tutorials"] [0]["<customize_title>"]);
            D_DrakkarGUI.SPRITE("Tut1_Text").SetText(DrakkarText.Tables ["Tutorials"] [0]["<customize_text>"]);
            // The prompt line follows the input device: joypad wording when a pad is detected,
            // touch wording otherwise.
            if (DrakkarJoypad.JoyPad) {
                D_DrakkarGUI.SPRITE("Tut1_TouchToContinue").SetText(DrakkarText.Tables ["Menu"] [0]["<joy_continue>"]);
            } else {
                D_DrakkarGUI.SPRITE("Tut1_TouchToContinue").SetText(DrakkarText.Tables ["Menu"] [0]["<touch_continue>"]);
            }

            // The tutorial animation is restarted from its first frame at normal speed, and
            // CustomizeCar is put in tutorial mode while tutorialTime counts from zero.
            D_DrakkarGUI.currentGUI.animation.Play("CustomTut");
            sc.tutorialTime = 0.0f;
            CustomizeCar.instance.tutMode = true;
            
            D_DrakkarGUI.currentGUI.animation["CustomTut"].normalizedTime = 0.0f;
            D_DrakkarGUI.currentGUI.animation["CustomTut"].speed = 1.0f;
        } else if (!Player.Tutorials [(int)TUTORIALS.STATS] && Stats_SC.CanIncreaseSkills ()) {
            Player.Tutorials [(int)TUTORIALS.STATS] = true;
            D_DrakkarGUI.SPRITE("Tut1_Title").SetText (DrakkarText.Tables ["Tutorials"] [0]["<stats_title>"]);
            D_DrakkarGUI.SPRITE("Tut1_Text").SetText (DrakkarText.Tables ["Tutorials"] [0]["<stats_text>"]);
            if (DrakkarJoypad.JoyPad) {
                D_DrakkarGUI.SPRITE("Tut1_TouchToContinue").SetText (DrakkarText.Tables ["Menu"] [0]["<joy_continue>"]);
            } else {
                D_DrakkarGUI.SPRITE("Tut1_TouchToContinue").SetText (DrakkarText.Tables ["Menu"] [0]["<touch_continue>"]);
            }

            D_DrakkarGUI.currentGUI.animation.Play("CustomTut");
            sc.tutorialTime = 0.0f;
            CustomizeCar.instance.tutMode = true;
            
            D_DrakkarGUI.currentGUI.animation["CustomTut"].normalizedTime = 0.0f;
            D_DrakkarGUI.currentGUI.animation["CustomTut"].speed = 1.0f;
        }

    }
    
    //STATE SHOW BOSS
    void ShowBoss_StateEnter () {
        // This swaps to the boss GUI and starts its ShowBoss component. It reuses the
        // customization scenery and hides the menu and level groups.
        MSG_MusicVolume ();
        // This hides currentGUI without a null check, so a current GUI has to be set before
        // "showBoss" arrives.
        D_DrakkarGUI.currentGUI.Hide ();
        D_DrakkarGUI.currentGUI = D_DrakkarGUI.Table["BossGUI"];
        D_DrakkarGUI.currentGUI.Focus = true;
        D_DrakkarGUI.currentGUI.Show();
        D_DrakkarGUI.currentGUI.GetComponent < ShowBoss > ().Start ();
        sc.CustomizationGroup.SetActive(true);
        
        sc.MainMenuGroup.SetActive(false);
        sc.LevelGroup.SetActive(false);
    }
    
    
    //STATE SELECT LEVEL
    void SelectLevel_StateEnter () {
        ((sc.LevelGroup.GetComponent (typeof(Scroll2DViewport)) as Scroll2DViewport)).enabled = true;

        // Entering level selection hides whatever GUI is current, or the menu GUI if none is set
        // yet, such as straight after boot.
        MSG_MusicVolume ();
        if (D_DrakkarGUI.currentGUI) {
            D_DrakkarGUI.currentGUI.Hide ();
        } else {
            D_DrakkarGUI.Table["MenuGUI"].Hide();
        }

        // A connected LAN or online client never picks the track. It is sent on to customization
        // and the rest of this setup is skipped.
        if (Player.Multiplayer && Player.Connected && !Player.isServer) {
            Force_Change_State((byte)STATES.CUSTOMIZE);
            return;
        }
        // The ready flag is cleared while the host is still choosing a track.
        Player.ClientReady = false;

        D_DrakkarGUI.currentGUI = D_DrakkarGUI.Table["SelectLevelGUI"];
        D_DrakkarGUI.currentGUI.Show();
        D_DrakkarGUI.currentGUI.Focus = true;


        sc.CustomizationGroup.SetActive(false);
        
        sc.MainMenuGroup.SetActive(false);
        sc.LevelGroup.SetActive (true);
        
        sc.levelScroller = sc.LevelGroup.GetComponent (typeof(Scroll2DViewport)) as Scroll2DViewport;
        // The scroll position saved with the last chosen track is restored, so the list reopens on
        // the same page.
        sc.levelScroller.SelectedFraction.x = Player.SaveGame.LevelSelectionFraction;
        sc.CheckUnlockedLevels ();
        UpdateDifficultyButton ();

        sc.SetupLevelPanel ();
        // The page shown is the whole part of the saved fraction: 1.7 shows page 1.
        sc.SelectLevelPage (Mathf.FloorToInt (Player.SaveGame.LevelSelectionFraction));
    }
    
    void SelectLevel_StateUpdate () {
        DrakkarInput.DriveGUI (D_DrakkarGUI.currentGUI);
        
        D_DrakkarGUI.SPRITE("L").SetEnable (DrakkarJoypad.JoyPad);
        D_DrakkarGUI.SPRITE("R").SetEnable (DrakkarJoypad.JoyPad);
        
        // Back is only read while this screen has focus, so an open alert or a started transition
        // can't also trigger it.
        if (D_DrakkarGUI.currentGUI.Focus) {

            if (DrakkarInput.Button (D_DrakkarGUI.SPRITE ("Back"), (byte)DrakkarInput.TOUCH_STATUS.TOUCH_UP) ||
                DrakkarInput.GetBack () || DrakkarJoypad.GetBack ()) {
                
                sc.PlayClick ();
                
                D_DrakkarGUI.currentGUI.Focus = false;
                D_DrakkarGUI.currentGUI.HideWithAnim ();
                // The change to MAINMENU waits 1 s for the hide animation. A LAN host stops its
                // discovery server, and an online host also disconnects.
                Set_Timer_ChangeState (1.0f, (byte)STATES.MAINMENU);
                if (Player.Multiplayer && Player.isServer) {
                    UDPServer.Quit ();
                    if (Player.GCMultiplayer) {
                        sc.Disconnect ();
                    }
                }
            }
        }

        //clamp scroller
        sc.levelScroller.SelectedFraction.x = Mathf.Clamp(sc.levelScroller.SelectedFraction.x, 0, Mathf.CeilToInt(ResourcesList.instance.Tracks.Length / 6.0f) - 1);
        // The clamp above limits the scroll to whole pages of six tracks. With 14 tracks,
        // ceil(14/6) − 1 = 2, so the fraction stays within 0 to 2 and the page shown is its floor.
        sc.SelectLevelPage(Mathf.FloorToInt(sc.levelScroller.SelectedFraction.x));

        if (DrakkarInput.Button (D_DrakkarGUI.SPRITE("Next"), (byte)DrakkarInput.TOUCH_STATUS.TOUCH_UP) ||
            DrakkarInput.GUI_Driver_NextPage ()) {
            
            sc.PlayClick ();
            
            // Next and Prev move the scroll by one page. The clamp on the next frame stops them
            // from going past the first or last page.
            sc.levelScroller.AddFraction (1.0f, 0.0f);
        }
        
        if (DrakkarInput.Button (D_DrakkarGUI.SPRITE("Prev"), (byte)DrakkarInput.TOUCH_STATUS.TOUCH_UP) ||
            DrakkarInput.GUI_Driver_PrevPage ()) {
            
            sc.PlayClick ();
            
            sc.levelScroller.AddFraction (-1.0f, 0.0f);
        }
        
        if (DrakkarInput.Button (D_DrakkarGUI.SPRITE("Difficulty"), (byte)DrakkarInput.TOUCH_STATUS.TOUCH_UP)) {
            sc.PlayClick ();
            // Difficulty cycles through three values by wrapping the underlying integer: 0 → 1 → 2
            // → 0. The button label is then refreshed.
            Player.SaveGame.Options.Difficulty = (DIFFICULTY)(((int)Player.SaveGame.Options.Difficulty + 1) % 3);
            UpdateDifficultyButton ();
        }


        // Track picking needs focus. A pick clears Focus, so a single tap can't select twice
        // during the 1 s delay.
        if (D_DrakkarGUI.currentGUI.Focus) {

            // Touch input picks tracks by ray-casting into the 3D level group. Joypad or driver
            // input uses the six fixed cell buttons below instead.
            if (!DrakkarInput.NeedsGUIDriver ()) {
                // On touch-down the start point is stored for the tap test, and the icon under the
                // finger is highlighted.
                if (DrakkarInput.GetTouchDown ()) {
                    sc.oldTouch = DrakkarInput.GetPosition ();

                    Vector2 touch = sc.oldTouch;
                    // The y value is flipped before ScreenPointToRay, which counts y from the
                    // bottom of the screen. The ray only hits colliders on sc.GUIMask within 2
                    // units.
                    touch.y = Screen.height - touch.y;
                    Ray ray = sc.LevelGroup.camera.ScreenPointToRay (touch);
                    RaycastHit info;
                    if (Physics.Raycast (ray, out info, 2, sc.GUIMask)) {
                        TrackIconGenerator tig = info.collider.GetComponent < TrackIconGenerator > ();
                        tig.Select ();
                    }
                }

                if (DrakkarInput.GetTouchUp ()) {
                    Vector2 pos = DrakkarInput.GetPosition ();
                    // Movement is measured as a fraction of screen width to tell a tap from a
                    // scroll drag. On a 1080-pixel-wide screen, 0.013 allows about 14 pixels.
                    float _dist = Vector2.Distance (pos, sc.oldTouch) / Screen.width;
                    if (_dist < 0.013f) {

                        //Select Track
                        pos.y = Screen.height - pos.y;
                        Ray ray = sc.LevelGroup.camera.ScreenPointToRay (pos);
                        RaycastHit info;
                        if (Physics.Raycast (ray, out info, 2, sc.GUIMask)) {
                            TrackIconGenerator tig = info.collider.GetComponent < TrackIconGenerator > ();
                            // Locked tracks give an alert that returns focus through "getFocus".
                            // Unlocked ones become CurrentLevel.
                            if (!Player.LockedTracks [tig.index]) {
                                sc.PlayClick ();
                                Player.SaveGame.CurrentLevel = tig.index;
                                D_DrakkarGUI.currentGUI.Focus = false;
                                D_DrakkarGUI.currentGUI.HideWithAnim ();
                                // The change to customization waits 1 s so the hide animation can
                                // finish. The scroll fraction is saved so selection reopens on
                                // this page.
                                Tweener.DelayCall (sc, delegate (float t) {
                                    Force_Change_State ((byte)STATES.CUSTOMIZE);
                                }, 1.0f);
                                
                                Player.SaveGame.LevelSelectionFraction = sc.levelScroller.SelectedFraction.x;
                            } else {
                                sc.PlayClick ();
                                D_DrakkarGUI.currentGUI.Focus = false;
                                Confirm_SC.ShowAlert (DrakkarText.Tables ["Menu"] [0]["<unlockTracks>"], sc, "getFocus");
                            }
                        }
                    }
                    // Each touch release clears the highlight, whether or not a track was chosen.
                    sc.deselectTrack ();
                }
            } else {
                // In driver mode, the highlight from touch is cleared each frame, and the icon
                // under the driver cursor is highlighted again further down.
                sc.deselectTrack ();

                // Each page holds six tracks, so the first one on page 2 has index 2 × 6 = 12. C11
                // to C23 map to level + 0 to level + 5, row by row.
                int level = Mathf.FloorToInt (sc.levelScroller.SelectedFraction.x) * 6;

                if (DrakkarInput.Button (D_DrakkarGUI.SPRITE("C11"), (byte)DrakkarInput.TOUCH_STATUS.TOUCH_DOWN)) {
                    if (!Player.LockedTracks [level]) {
                        sc.PlayClick ();
                        Player.SaveGame.CurrentLevel = level;
                        D_DrakkarGUI.currentGUI.Focus = false;
                        D_DrakkarGUI.currentGUI.HideWithAnim ();
                        Tweener.DelayCall (sc, delegate (float t) {
                            Force_Change_State ((byte)STATES.CUSTOMIZE);
                        }, 1.0f);
                        
                        Player.SaveGame.LevelSelectionFraction = sc.levelScroller.SelectedFraction.x;
                    }
                }
                if (DrakkarInput.Button (D_DrakkarGUI.SPRITE("C12"), (byte)DrakkarInput.TOUCH_STATUS.TOUCH_DOWN)) {
                    // The cells after the first are range-checked because the last page may be
                    // partial. If LockedTracks has 14 entries, on page 2 C13 is 12 + 2 = 14, which
                    // fails the check and is ignored.
                    if (level + 1 < Player.LockedTracks.Lenght && !Player.LockedTracks [level + 1]) {
                        sc.PlayClick ();
                        Player.SaveGame.CurrentLevel = level + 1;
                        D_DrakkarGUI.currentGUI.Focus = false;
                        D_DrakkarGUI.currentGUI.HideWithAnim ();
                        Tweener.DelayCall (sc, delegate (float t) {
                            Force_Change_State ((byte)STATES.CUSTOMIZE);
                        }, 1.0f);
                        
                        Player.SaveGame.LevelSelectionFraction = sc.levelScroller.SelectedFraction.x;
                    }
                }
                if (DrakkarInput.Button (D_DrakkarGUI.SPRITE("C13"), (byte)DrakkarInput.TOUCH_STATUS.TOUCH_DOWN)) {
                    if (level + 2 < Player.LockedTracks.Lenght && !Player.LockedTracks [level + 2]) {
                        sc.PlayClick ();
                        Player.SaveGame.CurrentLevel = level + 2;
                        D_DrakkarGUI.currentGUI.Focus = false;
                        D_DrakkarGUI.currentGUI.HideWithAnim ();
                        Tweener.DelayCall (sc, delegate (float t) {
                            Force_Change_State ((byte)STATES.CUSTOMIZE);
                        }, 1.0f);
                        
                        Player.SaveGame.LevelSelectionFraction = sc.levelScroller.SelectedFraction.x;
                    }
                }
                if (DrakkarInput.Button (D_DrakkarGUI.SPRITE("C21"), (byte)DrakkarInput.TOUCH_STATUS.TOUCH_DOWN)) {
                    if (level + 3 < Player.LockedTracks.Lenght && !Player.LockedTracks [level + 3]) {
                        sc.PlayClick ();
                        Player.SaveGame.CurrentLevel = level + 3;
                        D_DrakkarGUI.currentGUI.Focus = false;
                        D_DrakkarGUI.currentGUI.HideWithAnim ();
                        Tweener.DelayCall (sc, delegate (float t) {
                            Force_Change_State ((byte)STATES.CUSTOMIZE);
                        }, 1.0f);
                        
                        Player.SaveGame.LevelSelectionFraction = sc.levelScroller.SelectedFraction.x;
                    }
                }
                if (DrakkarInput.Button (D_DrakkarGUI.SPRITE("C22"), (byte)DrakkarInput.TOUCH_STATUS.TOUCH_DOWN)) {
                    if (level + 4 < Player.LockedTracks.Lenght && !Player.LockedTracks [level + 4]) {
                        sc.PlayClick ();
                        Player.SaveGame.CurrentLevel = level + 4;
                        D_DrakkarGUI.currentGUI.Focus = false;
                        D_DrakkarGUI.currentGUI.HideWithAnim ();
                        Tweener.DelayCall (sc, delegate (float t) {
                            Force_Change_State ((byte)STATES.CUSTOMIZE);
                        }, 1.0f);

                        Player.SaveGame.LevelSelectionFraction = sc.levelScroller.SelectedFraction.x;
                    }
                }
                if (DrakkarInput.Button (D_DrakkarGUI.SPRITE("C23"), (byte)DrakkarInput.TOUCH_STATUS.TOUCH_DOWN)) {
                    if (level + 5 < Player.LockedTracks.Lenght && !Player.LockedTracks [level + 5]) {
                        sc.PlayClick ();
                        Player.SaveGame.CurrentLevel = level + 5;
                        D_DrakkarGUI.currentGUI.Focus = false;
                        D_DrakkarGUI.currentGUI.HideWithAnim ();
                        Tweener.DelayCall (sc, delegate (float t) {
                            Force_Change_State ((byte)STATES.CUSTOMIZE);
                        }, 1.0f);
                        
                        Player.SaveGame.LevelSelectionFraction = sc.levelScroller.SelectedFraction.x;
                    }
                }

                // The icon under the driver-selected cell is highlighted, with the same offsets
                // and a bound check against iconList for the later cells.
                if (D_DrakkarGUI.SPRITE("C11").IsSelectedByDriver ()) {
                    sc.iconList [level].Select ();
                }
                
                if (D_DrakkarGUI.SPRITE("C12").IsSelectedByDriver ()) {
                    if (level + 1 < sc.iconList.Length) {
                        sc.iconList [level + 1].Select ();
                    }
                }
                
                if (D_DrakkarGUI.SPRITE("C13").IsSelectedByDriver ()) {
                    if (level + 2 < sc.iconList.Length) {
                        sc.iconList [level + 2].Select ();
                    }
                }
                
                if (D_DrakkarGUI.SPRITE("C21").IsSelectedByDriver ()) {
                    if (level + 3 < sc.iconList.Length) {
                        sc.iconList [level + 3].Select ();
                    }
                }
                
                if (D_DrakkarGUI.SPRITE("C22").IsSelectedByDriver ()) {
                    if (level + 4 < sc.iconList.Length) {
                        sc.iconList [level + 4].Select ();
                    }
                }
                
                if (D_DrakkarGUI.SPRITE("C23").IsSelectedByDriver ()) {
                    if (level + 5 < sc.iconList.Length) {
                        sc.iconList [level + 5].Select ();
                    }
                }
            }
        }
    }

    /// <summary>
    /// This sets the Difficulty button text from the localized Menu table to match the saved
    /// difficulty. Values outside the three cases leave the text unchanged.
    /// </summary>
    void UpdateDifficultyButton () {
        switch (Player.SaveGame.Options.Difficulty) {
        case DIFFICULTY.Easy:
            D_DrakkarGUI.SPRITE("Difficulty").SetText (DrakkarText.Tables ["Menu"] [0]["<easy>"]);
            break;
        case DIFFICULTY.Normal:
            D_DrakkarGUI.SPRITE("Difficulty").SetText (DrakkarText.Tables ["Menu"] [0]["<normal>"]);
            break;
        case DIFFICULTY.Hard:
            D_DrakkarGUI.SPRITE("Difficulty").SetText (DrakkarText.Tables ["Menu"] [0]["<hard>"]);
            break;
        }
    }





    /// <summary>
    /// This shows the credits screen. Its only control is Back.
    /// </summary>
    void Credits_StateEnter () {
        D_DrakkarGUI.currentGUI = D_DrakkarGUI.Table["CreditsGUI"];
        D_DrakkarGUI.currentGUI.Focus = true;
        D_DrakkarGUI.currentGUI.Show ();
    }
    
    void Credits_StateUpdate () {
        DrakkarInput.DriveGUI (D_DrakkarGUI.currentGUI);
        
        if (DrakkarInput.Button (D_DrakkarGUI.SPRITE("Back"), (byte)DrakkarInput.TOUCH_STATUS.TOUCH_UP) ||
            DrakkarInput.GetBack () || DrakkarJoypad.GetBack ()) {
            D_DrakkarGUI.currentGUI.Focus = false;
            D_DrakkarGUI.currentGUI.HideWithAnim ();
            Change_State ((byte)STATES.MAINMENU);
            sc.PlayClick ();
        }
    }

    /// <summary>
    /// Play Games messages are handled on every frame while an online game is active, whatever menu
    /// state is current.
    /// </summary>
    void ExternalUpdate () {
        if (Player.GCMultiplayer) {
            sc.ProcessGPGMessages ();
        }
    }

}
