/*
 * Build picks Menu for the main menu's level name and Race for any other name. Each builder
 * creates its GameObjects and components in code and links them together. The helpers Gui, Popup
 * and Child make a named screen, a screen with its own camera, and a named child object.
 */
using UnityEngine;
using Drakkar;
using Drakkar.TextBox;

/// <summary>
/// The objects of each level, as the editor's scene files would hold them: the real components,
/// their inspector fields linked, their data from Resources.
/// </summary>
public static partial class Scenes
{
	const int GUI_LAYER = 8;

	public static void Build(string level)
	{
		if (level == GameManager_SC.MainMenuLevel) Menu();
		else Race();
	}

	public static void Menu()
	{
		// Screens over others come first, so that they read the back key first.
		Gui("MenuGUI");
		Gui("ConfirmGUI").gameObject.AddComponent<Confirm_SC>();
		Popup("OptionsGUI").AddComponent<Options_SC>().gameObject.AddComponent<Options_SM>();
		Popup("StatsGUI").AddComponent<Stats_SC>().gameObject.AddComponent<Stats_SM>();
		Gui("AchievementsGUI").gameObject.AddComponent<AchieView>();
		Gui("LoadingGUI").gameObject.AddComponent<LoadingManager>();
		foreach (string gui in new[] { "PlayGUI", "SelectLevelGUI", "CreditsGUI", "MultiplayerGUI", "WifiGUI", "WaitForPlayerGUI" })
			Gui(gui);

		GameObject customization = new GameObject("CustomizationGroup");
		Transform expo = Child(customization, "CarExpo").transform;
		CustomizableCar car = Child(expo.gameObject, "Car").AddComponent<CustomizableCar>();
		car.MonkeyAnim = Child(car.gameObject, "Monkey").AddComponent<Animation>();
		car.Targa = Child(car.gameObject, "Targa").AddComponent<CCText>();
		Camera carCamera = Child(customization, "CarCamera").AddComponent<Camera>();

		CustomizeCar customize = Gui("CustomizeGUI").gameObject.AddComponent<CustomizeCar>();
		// CustomizeCar and ShowBoss share this one car, and ShowBoss also gets the expo and its
		// camera.
		customize.Car = car;
		ShowBoss boss = Gui("BossGUI").gameObject.AddComponent<ShowBoss>();
		boss.Car = car;
		boss.CarCamera = carCamera;
		boss.CarExpo = expo;

		GameObject levels = new GameObject("LevelGroup");
		// The level list sits at z -1 with its own camera, and scrolling starts disabled.
		levels.transform.position = new Vector3(0, 0, -1);
		levels.AddComponent<Camera>();
		Scroll2DViewport scroll = levels.AddComponent<Scroll2DViewport>();
		scroll.Content = Child(levels, "Tracks").transform;
		scroll.enabled = false;
		// Loaded here because the icon count is the track count.
		ResourcesList.Load();
		TrackIconGenerator[] icons = new TrackIconGenerator[ResourcesList.instance.Tracks.Length];
		for (int i = 0; i < icons.Length; i++)
			icons[i] = Icon(i, scroll.Content);

		GameObject menu = new GameObject("MainMenu");
		menu.AddComponent<NetworkView>();
		MainMenu_SC sc = menu.AddComponent<MainMenu_SC>();
		sc.Music = new SoundFX { Clip = "menu music", Type = SoundFX.TYPE.MUSIC, Loop = true };
		sc.Click = new SoundFX { Clip = "click", Type = SoundFX.TYPE.SFX };
		sc.MainMenuGroup = new GameObject("MainMenuGroup");
		sc.CustomizationGroup = customization;
		sc.LevelGroup = levels;
		// Bit 8 of the mask (256) matches the layer Icon puts every track icon on.
		sc.GUIMask = 1 << GUI_LAYER;
		sc.fogManager = new GameObject("Weather").AddComponent<WeatherManager>();
		sc.iconList = icons;
		menu.AddComponent<MainMenu_SM>();

		// Hides every screen in D_DrakkarGUI.Table, skipping entries that test false.
		foreach (DrakkarGUI gui in D_DrakkarGUI.Table.Values)
			if (gui) gui.Hide();
	}

	static DrakkarGUI Gui(string name)
	{
		GameObject go = new GameObject(name);
		// The Animation is added first, so it is already on the object when DrakkarGUI is added.
		go.AddComponent<Animation>();
		return go.AddComponent<DrakkarGUI>();
	}

	// A screen that draws with its own camera over the others.
	static GameObject Popup(string name)
	{
		GameObject go = Gui(name).gameObject;
		go.AddComponent<Camera>();
		return go;
	}

	static GameObject Child(GameObject parent, string name)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent.transform;
		return go;
	}

	// A track icon over its C11..C23 cell of the page, in front of the level camera.
	static TrackIconGenerator Icon(int track, Transform pages)
	{
		GameObject go = new GameObject("Track" + (track + 1));
		go.layer = GUI_LAYER;
		go.transform.parent = pages;
		// Six icons a page, in 3 columns and 2 rows, with each page one screen width further
		// right. Track 7 is page 1, cell 1: x = width + 640 - width/2 and y = 500 - height/2. Cell
		// 4 drops its row by 240.
		int page = track / 6, cell = track % 6;
		go.transform.localPosition = new Vector3(page * Screen.width + 290 + cell % 3 * 350 - Screen.width / 2, 500 - cell / 3 * 240 - Screen.height / 2, 1);
		// A 300 by 200 box that Physics.Raycast can pick on the GUI layer.
		go.AddComponent<Collider>().size = new Vector3(300, 200, 1);

		TrackIconGenerator t = go.AddComponent<TrackIconGenerator>();
		t.LevelNumber = Child(go, "Number").AddComponent<CCText>();
		t.TrackLength = Child(go, "Length").AddComponent<CCText>();
		t.TimeText = Child(go, "Time").AddComponent<CCText>();
		t.CupCounter = Child(go, "Cups").AddComponent<CCText>();
		t.Line = Child(go, "Minimap").AddComponent<LineRenderer>();
		t.Selector = Child(go, "Selector");
		t.Lock = Child(go, "Lock");
		t.Hard = Child(go, "Hard");
		t.Prize = Child(go, "Boss");
		t.Cup = Child(go, "Cup");
		t.CupText = Child(t.Cup, "Place").AddComponent<CCText>();
		t.Flag = Child(go, "Flag");
		t.FlagText = Child(t.Flag, "Place").AddComponent<CCText>();
		t.Quads = new[] { Child(go, "Quad").AddComponent<QuadMapper>() };
		// One shot object for each TRACK_TYPE value from 0 to DESERT_FOG, named after the value.
		t.Shots = new GameObject[(int)TRACK_TYPE.DESERT_FOG + 1];
		for (int i = 0; i < t.Shots.Length; i++)
			t.Shots[i] = Child(go, ((TRACK_TYPE)i).ToString());
		t.Selector.SetActive(false);
		return t;
	}
}
