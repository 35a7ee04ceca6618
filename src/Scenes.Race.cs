/*
 * Builds the race level in order: screens, the road, four cars, the camera rig and the game
 * manager, then hides every screen except MainGUI. Each object that needs its inspector fields
 * before it starts is built inactive, filled, and only then activated. The car count comes from
 * the mode (2 in two-player, 4 otherwise), and slot 3 becomes the track's boss when the track has
 * one.
 */
using UnityEngine;
using Drakkar;
using Drakkar.TextBox;

public static partial class Scenes
{
	static readonly string[] AINames = { "Bongo", "Coco", "Kong" };

	/// <summary>The race level, whatever its map: the road is the chosen track's.</summary>
	public static void Race()
	{
		ResourcesList.Load();
		GameManager_SC.CarsNumber = Player.Multiplayer ? 2 : 4;

		// The race's own screen is the main GUI; screens over it come next, to read the back key first.
		DrakkarGUI main = Gui("MainGUI");
		main.CustomTransforms = new Transform[4];
		for (int i = 0; i < 4; i++)
			main.CustomTransforms[i] = Child(main.gameObject, i < 2 ? "Pause panel" : "Fireworks").transform;
		// Transform 1 is a second pause panel, 700 units left of the first.
		main.CustomTransforms[1].localPosition = new Vector3(-700, 0, 0);
		for (int i = 2; i < 4; i++)
		{
			main.CustomTransforms[i].gameObject.AddComponent<ParticleSystem>();
			main.CustomTransforms[i].gameObject.SetActive(false);
		}
		main.animation["GetReady"].length = 5;

		DrakkarGUI confirm = Gui("ConfirmGUI");
		confirm.gameObject.AddComponent<Confirm_SC>();
		GameObject options = Popup("OptionsGUI");
		options.AddComponent<Options_SC>().gameObject.AddComponent<Options_SM>();
		DrakkarGUI achievements = Gui("AchievementsGUI");
		achievements.gameObject.AddComponent<AchieView>();
		GameObject resume = Popup("ResumeGUI");
		Resume_SC results = resume.AddComponent<Resume_SC>();
		results.Button = Sound("click", SoundFX.TYPE.UI);
		results.BananaCount = Sound("banana", SoundFX.TYPE.UI);
		resume.AddComponent<Resume_SM>();
		Gui("LoadingGUI").gameObject.AddComponent<LoadingManager>();

		GameObject road = new GameObject("RoadBuilder");
		// Kept inactive until Props and Bonuses are set, so that RoadBuilder starts with them.
		road.SetActive(false);
		RoadBuilder builder = road.AddComponent<RoadBuilder>();
		builder.Props.OuterProps = new[] { Child(road, "Palm") };
		builder.Bonuses = new Bonus_Settings { MinChunkNumber = 2, MaxChunkNumber = 4, MinBonusesPerChunk = 1, MaxBonusesPerChunk = 3, Bonuses = new GameObject[4] };
		for (int i = 0; i < 4; i++)
			builder.Bonuses.Bonuses[i] = Child(road, ((ROAD_BONUS)(i + 1)).ToString());
		road.SetActive(true);

		Car_Sounds sounds = new Car_Sounds {
			EngineIdle = Sound("engine idle", SoundFX.TYPE.SFX, true), EngineRun = Sound("engine", SoundFX.TYPE.SFX, true),
			EngineSoundCurve = AnimationCurve.Linear(0, 1, 1, 2), Skids = Sound("skids", SoundFX.TYPE.SFX, true),
			Offroad = Sound("offroad", SoundFX.TYPE.SFX, true), NOS = Sound("nos", SoundFX.TYPE.SFX, true), Burst = Sound("burst"),
			RocketLaunch = Sound("rocket"), WaveShot = Sound("wave"), Bonus = Sound("bonus"), Hits = new[] { Sound("hit") },
			Taunts = new[] { Sound("taunt") }, MonkeyNOS = new[] { Sound("monkey nos") }, MonkeyPanic = Sound("panic"),
			FinishFlash = Sound("flash"), Confetti = Sound("confetti") };
		BossInfo boss = Player.BossList[Player.SaveGame.CurrentLevel];
		for (int n = 0; n < 4; n++)
		{
			GameObject go = new GameObject("Car" + (n + 1));
			go.SetActive(false);
			go.AddComponent<Rigidbody>().mass = 400;
			Car_SC car = go.AddComponent<Car_SC>();
			car.PlayerNumber = n;
			// Only single-player rivals are AI; in two-player no car is AI.
			car.AI = n != Player.LocalPlayer && !Player.Multiplayer;
			// The local car shares the save's Customization object, so a change on the car changes
			// the save in memory. A non-boss rival gets a fixed look from n: n 1 gives Coco, type
			// 1, model 1, colours 3 and 1.
			if (n == Player.LocalPlayer)
				car.Customization = Player.SaveGame.Customization;
			else if (Player.Multiplayer)
				car.Customization.CopyFrom(Player.RemoteCustomization);
			else if (boss.BossPresent && n == 3)
			{
				// Only slot 3 takes the boss, and only in single player.
				car.Customization.CopyFrom(ResourcesList.instance.Bosses[boss.BossNumber].Custom);
				car.Boss = true;
			}
			else
				car.Customization = new Customization_Set { Name = AINames[n % 3], CarType = n % 2, Model = n % 3, Color1 = n + 2, Color2 = n };
			car.MonkeyAnim = Child(go, "Monkey").AddComponent<Animation>();
			car.Targa = Child(go, "Targa").AddComponent<CCText>();
			car.MissileWarning = Child(go, "MissileWarning");
			GameObject shield = Child(go, "Shield");
			shield.AddComponent<Renderer>();
			shield.AddComponent<AudioSource>().clip = new AudioClip { name = "shield" };
			Child(go, "Missile Spot").transform.localPosition = new Vector3(0, 1, 2);
			// All cars share one Car_Sounds instance.
			car.Sounds = sounds;
			car.Bonus = new Bonus_Config { SpeedDuration = 3, SpeedInstantVelocityImpulse = 5, SpeedAcceleration = 1000, SpeedMaxVelocityIncrease = 8 };
			car.Engine.PowerCurve1 = AnimationCurve.Linear(0, 1, 1, .3F);
			car.Engine.PowerCurve2 = AnimationCurve.Linear(0, 1, 1, .6F);
			car.Sensors.AiProgression = AnimationCurve.Linear(0, -.25F, 1, .75F);
			car.Sensors.AiProgressionHardcore = AnimationCurve.Linear(0, 0, 1, 1);
			go.AddComponent<Car_SM>();
			go.SetActive(true);
		}

		GameObject rig = new GameObject("Camera");
		// Built inactive so that Camera_SC's Awake finds CameraHolder and its Main Camera child.
		rig.SetActive(false);
		Camera_SC cam = rig.AddComponent<Camera_SC>();
		cam.Music = Sound("race music", SoundFX.TYPE.MUSIC, true);
		cam.SmoothGUI = AnimationCurve.Linear(0, 0, 1, 1);
		cam.CameraHolder = Child(rig, "CameraHolder").transform;
		GameObject view = Child(cam.CameraHolder.gameObject, "Main Camera");
		// The tag lets Camera.main find this camera.
		view.tag = "MainCamera";
		view.AddComponent<Camera>();
		cam.SpeedFX = Child(view, "SpeedFX").AddComponent<ParticleSystem>();
		rig.AddComponent<Camera_SM>();
		rig.SetActive(true);

		GameObject manager = new GameObject("GameManager");
		manager.AddComponent<GameManager_SC>().Click = Sound("click", SoundFX.TYPE.UI);
		manager.AddComponent<GameManager_SM>();

		// MainGUI is left out, so the race screen stays the only one shown.
		foreach (DrakkarGUI gui in new[] { confirm, options.GetComponent<DrakkarGUI>(), achievements, resume.GetComponent<DrakkarGUI>() })
			gui.Hide();
	}

	static SoundFX Sound(string clip, SoundFX.TYPE type = SoundFX.TYPE.SFX, bool loop = false)
	{
		// By default a sound is an effect that plays once.
		return new SoundFX { Clip = clip, Type = type, Loop = loop };
	}
}
