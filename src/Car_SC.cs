using UnityEngine;
using Drakkar;

public class Car_SC : CustomizableCar
{
	public static Car_SC[] Cars;
	public static Car_SC[] SortedCars;
	public static string[] Taunts = { "Taunt1", "Taunt2", "Taunt3", "Taunt4", "Taunt5" };
	public static bool TheresAWinner;
	public static int Winner;

	public int PlayerNumber;
	public bool AI;
	public Engine_Config Engine = new Engine_Config();
	public Bonus_Config Bonus = new Bonus_Config();
	public Car_Sounds Sounds = new Car_Sounds();
	public AI_Sensors Sensors = new AI_Sensors();
	public GameObject MissileWarning;
	public bool Boss;

	internal WheelSet WheelSet = new WheelSet();
	internal Rigidbody _rigidbody;
	internal RoadBuilder Builder;
	internal GameObject Shield;
	internal Material ShieldMaterial;
	internal AudioSource shieldSound;
	internal Transform MissileSpot;
	internal int currentAmmo;
	internal int currentWaves;
	internal float currentShieldTime;
	internal bool currentShieldActive;
	internal ROAD_BONUS currentBonus;
	internal bool canRun;
	internal bool taunting;
	internal bool stalled;
	internal bool hitByMissile;
	internal bool stopOnFinish;
	internal bool finished;
	internal float ghosting;
	internal float EngineSound;
	internal float defaultEngineVolume;
	internal float currentScheduleTime;
	internal float currentMaxVelocity;
	internal float fromLastStall;
	internal float lengthFromStart;
	internal int FinalPosition;
	internal int RacePosition;
	internal int obstaclesHit;
	internal int stalls;
	internal int hitCars;

	internal float steering;
	internal float bonusTime;
	internal bool bumping;

	void Awake()
	{
		_rigidbody = rigidbody;
	}

	// The wheels run in every state; a car that passes the finish line is told so.
	void Update()
	{
		if (!_rigidbody.isKinematic) WheelSet.Update(this);
		if (!finished && lengthFromStart >= Builder.Path.Length - Builder.finishChunk.ChunkLength)
		{
			finished = true;
			Get_Msg("finish", this);
		}
	}

	public bool IsFollowedByCamera()
	{
		return Camera_SC.instance.FollowingPlayerNumber == PlayerNumber;
	}

	public void MSG_LowerEngine()
	{
		defaultEngineVolume = Sounds.EngineRun.Volume * .3F;
	}

	public void MSG_PauseSound()
	{
		foreach (AudioSource a in _audioM.channels)
			a.Pause();
	}

	public void MSG_ResumeSound()
	{
		foreach (AudioSource a in _audioM.channels)
			a.UnPause();
	}

	public void MSG_VolumeSound()
	{
		HandleEngineSound();
	}

	/// <summary>Two by two behind the start line, the first car at the back.</summary>
	public void StartGrid()
	{
		float o;
		int slot = GameManager_SC.CarsNumber - 1 - PlayerNumber;
		Vector3 p = Builder.Path.GetPoint(Builder.StartLine - 5 - slot / 2 * 8, out o);
		_transform.rotation = Quaternion.Euler(0, o, 0);
		_transform.position = p + _transform.right * (slot % 2 == 0 ? -2 : 2);
	}

	/// <summary>The boss has its name on the number plate.</summary>
	public void GUI_Setup()
	{
		if (Boss) SetBossTarga();
	}

	/// <summary>
	/// The player's skills make the car faster, quicker and surer; an AI car is as good as the
	/// game's progress and the difficulty make it.
	/// </summary>
	public void ConfigureCar()
	{
		Engine.Car = this;
		Skills s = Player.SaveGame.Skills;
		float speed = s.MaxSpeed, acc = s.Acceleration, grip = s.Grip;
		if (AI)
		{
			DIFFICULTY d = Player.SaveGame.Options.Difficulty;
			speed = acc = grip = (d == DIFFICULTY.Hard ? Sensors.AiProgressionHardcore : Sensors.AiProgression).Evaluate((float)Player.SaveGame.CurrentLevel / (ResourcesList.instance.Tracks.Length - 1))
				- (d == DIFFICULTY.Easy ? .25F : 0) + Random.Range(-.1F, .1F);
		}
		Engine.MaxSpeed *= 1 + speed * .4F;
		Engine.Acceleration *= 1 + acc;
		Engine.Grip += grip * .5F;
	}

	public void HandleAnims()
	{
		// The clips' end: back to running
		if (canRun && !MonkeyAnim.isPlaying) Get_Msg("idleAnim", this);
		MonkeyAnim["LTurn"].enabled = canRun && !taunting && steering < -.5F;
		MonkeyAnim["RTurn"].enabled = canRun && !taunting && steering > .5F;
	}

	/// <summary>
	/// The player steers by touch (left or right half of the screen), tilt or the pad's stick and
	/// fires the weapons held; an AI car steers round the cars ahead and uses its weapons on its
	/// schedule.
	/// Either way the car keeps to the road as AutoSteering says, turns as far as its grip lets
	/// it and picks up the bonuses it drives over.
	/// </summary>
	public void DrivingControls()
	{
		// The other player's car goes where the other side says.
		if (Player.Multiplayer && PlayerNumber != Player.LocalPlayer) return;
		float steer = 0;
		if (AI)
			steer = AIControls();
		else
		{
			GameManager_SC gm = GameManager_SC.instance;
			if (Player.SaveGame.Options.TiltToSteer) steer = DrakkarInput.GetAcceleration(0).x * 2;
			else if (DrakkarJoypad.JoyPad) steer = Input.GetAxis("Horizontal");
			else if (DrakkarInput.GetTouch()) steer = DrakkarInput.GetPosition().x < Screen.width / 2 ? -1 : 1;
			// The pad's X fires what the car holds: a missile first, then a wave, then the shield
			bool x = DrakkarJoypad.JoyPad && Input.GetKeyDown(KeyCode.JoystickButton2);
			if (DrakkarInput.Button(gm.s_Missile, 1, 0) || x && currentAmmo > 0) { FireMissile(); x = false; }
			if (DrakkarInput.Button(gm.s_Shock, 1, 0) || x && currentWaves > 0) { FireWave(); x = false; }
			if (DrakkarInput.Button(gm.s_Shield, 1, 0) || x && currentShieldTime > 0 && !currentShieldActive) ShieldOn();
			gm.s_Taunt.SetEnableButton(!taunting);
			if (DrakkarInput.Button(gm.s_Taunt, 1, 0))
			{
				Params.P1 = Random.Range(0, Taunts.Length);
				Get_Msg("taunt", this);
			}
		}

		// The car steers itself, as much as AutoSteering says, towards the road some way ahead: as
		// far from its middle as now, moved across by the steer, but on the road.
		float o, side = Mathf.Clamp(WheelSet.relativeDistanceFromPath + steer * 8, 3 - Builder.Width / 2, Builder.Width / 2 - 3);
		Vector3 aim = Builder.Path.GetPoint(lengthFromStart + 10 + WheelSet.Velocity * .5F, out o);
		aim = aim + Quaternion.Euler(0, o, 0) * Vector3.right * side - _transform.position;
		float auto = Mathf.DeltaAngle(_transform.eulerAngles.y, Mathf.Atan2(aim.x, aim.z) * Mathf.Rad2Deg) / Engine.MaxSteering;
		steering = Mathf.Lerp(Mathf.Clamp(steer, -1, 1), Mathf.Clamp(auto, -1, 1), Engine.AutoSteering);

		bool speedBonus = currentBonus == ROAD_BONUS.SPEED;
		float v = Mathf.Max(WheelSet.Velocity, 1);
		float grip = Engine.Grip + (speedBonus ? Bonus.SpeedGripIncrease : 0) + (Sensors.chasing ? Sensors.ChasingGripBonus : 0);
		float turn = Mathf.Min(v * Engine.MaxSteering * Mathf.Deg2Rad / 2.5F, grip * 9.81F / v);
		_transform.Rotate(0, steering * turn * Mathf.Rad2Deg * Time.deltaTime, 0);

		currentMaxVelocity = Engine.MaxSpeed + (speedBonus ? Bonus.SpeedMaxVelocityIncrease : 0) + (Sensors.chasing ? Sensors.ChasingVelocityBonus : 0);
		WheelSet.accelerationForce = true;

		foreach (RoadChunk c in Builder.Chunks)
			foreach (GameObject i in c.Items)
				if (i.activeSelf && Vector3.Distance(i.transform.position, _transform.position) < 2.5F)
					PickUp(i);
	}

	float AIControls()
	{
		float steer = 0, length = Sensors.FrontLength + WheelSet.Velocity * Sensors.LenghtVelocityIncrement;
		Sensors.chasing = false;
		foreach (Car_SC c in Cars)
		{
			float d = c.lengthFromStart - lengthFromStart, side = c.WheelSet.relativeDistanceFromPath - WheelSet.relativeDistanceFromPath;
			if (c == this || d <= 0 || d > length) continue;
			// A car ahead: chase it, and go round it when it is in the way
			Sensors.chasing = true;
			Sensors.chasingTarget = c;
			Sensors.carFL = side < 0 && side > -2.5F;
			Sensors.carFR = side >= 0 && side < 2.5F;
			if (Sensors.carFL || Sensors.carFR) steer = (Sensors.carFL ? 1 : -1) * Mathf.Clamp01(Sensors.AvoidSensitivity / d);
		}

		currentScheduleTime -= Time.deltaTime;
		if (currentScheduleTime <= 0)
		{
			currentScheduleTime = Sensors.ActionScheduleTime;
			if (currentAmmo > 0 && RacePosition > 0) FireMissile();
			if (currentWaves > 0 && RacePosition < SortedCars.Length - 1 && lengthFromStart - SortedCars[RacePosition + 1].lengthFromStart < 20) FireWave();
			if (currentShieldTime > 0 && !currentShieldActive && MissileWarning.activeSelf) ShieldOn();
		}
		return steer;
	}

	void PickUp(GameObject item)
	{
		item.SetActive(false);
		currentBonus = (ROAD_BONUS)System.Enum.Parse(typeof(ROAD_BONUS), item.name);
		_audioM.AddSound(Sounds.Bonus, (int)SOUND_CHANNEL.FAF);
		switch (currentBonus)
		{
		case ROAD_BONUS.SPEED:
			bonusTime = Bonus.SpeedDuration;
			WheelSet.applyImpulse = true;
			_audioM.PlaySound(Sounds.NOS, (int)SOUND_CHANNEL.NOS);
			_audioM.AddRandomSound(Sounds.MonkeyNOS, (int)SOUND_CHANNEL.FAF);
			break;
		case ROAD_BONUS.MISSILE:
			currentAmmo += Bonus.MissileReload;
			break;
		case ROAD_BONUS.WAVE:
			currentWaves += Bonus.WaveReload;
			break;
		case ROAD_BONUS.SHIELD:
			currentShieldTime = Bonus.ShieldDuration;
			break;
		}
		if (!AI && IsFollowedByCamera() && !Player.Multiplayer && !Player.Tutorials[(int)TUTORIALS.BONUSES])
			GameManager_SC.instance.Get_Msg("tutBonus", this);
	}

	/// <summary>A missile goes for the car ahead; the leader's flies on and is lost.</summary>
	void FireMissile()
	{
		currentAmmo--;
		Missile m = new GameObject("Missile").AddComponent<Missile>();
		m.transform.position = MissileSpot.position;
		m.transform.rotation = _transform.rotation;
		m.Owner = this;
		if (RacePosition > 0) m.Target = SortedCars[RacePosition - 1];
		GameManager_SC.instance.ActiveMissiles.Add(m);
		_audioM.AddSound(Sounds.RocketLaunch, (int)SOUND_CHANNEL.FAF);
	}

	/// <summary>The wave hits the cars close behind, and they lose most of their speed.</summary>
	void FireWave()
	{
		currentWaves--;
		_audioM.AddSound(Sounds.WaveShot, (int)SOUND_CHANNEL.FAF);
		foreach (Car_SC c in Cars)
		{
			float d = lengthFromStart - c.lengthFromStart;
			if (d > 0 && d < 20 && c.Hit(this)) c._rigidbody.velocity = c._rigidbody.velocity * .3F;
		}
	}

	void ShieldOn()
	{
		currentShieldActive = true;
		shieldSound.Play();
	}

	/// <summary>
	/// A hit from another car's weapon, counted for that car; none gets through a shield, or to a
	/// ghost, a stalled or a finished car.
	/// </summary>
	public bool Hit(Car_SC by)
	{
		if (currentShieldActive || ghosting > 0 || stalled || finished) return false;
		Get_Msg("hit", by);
		by.hitCars++;
		if (IsFollowedByCamera()) GameManager_SC.instance.Get_Msg("hit", by);
		return true;
	}

	/// <summary>Running into the car ahead knocks this one aside; it counts as an obstacle hit.</summary>
	public void DetectDamage()
	{
		bool bump = false;
		foreach (Car_SC c in Cars)
		{
			float d = c.lengthFromStart - lengthFromStart, side = WheelSet.relativeDistanceFromPath - c.WheelSet.relativeDistanceFromPath;
			if (c == this || c.ghosting > 0 || ghosting > 0 || d <= 0 || d > 4 || Mathf.Abs(side) >= 2) continue;
			_transform.position = _transform.position + _transform.right * ((side < 0 ? -2 : 2) - side);
			bump = true;
		}
		if (bump && !bumping) obstaclesHit++;
		bumping = bump;
	}

	/// <summary>Flipped, hit by a missile, or, three seconds after the last stall, not moving along the road.</summary>
	public bool DetectStall()
	{
		if (canRun) fromLastStall += Time.deltaTime;
		Vector3 along = Quaternion.Euler(0, Builder.Path.Nodes[WheelSet.pathPosition.lastNode].Orient, 0) * Vector3.forward;
		return hitByMissile || _transform.up.y < .4F || (fromLastStall > 3 && Vector3.Dot(_rigidbody.velocity, along) < 1);
	}

	/// <summary>The warning shows while a missile flies at the car; the player's first brings up its tutorial.</summary>
	public void Missile_Warning()
	{
		bool warning = false;
		foreach (Missile m in GameManager_SC.instance.ActiveMissiles)
			if (m && m.Target == this) warning = true;
		MissileWarning.SetActive(warning);
		if (warning && !finished && !AI && IsFollowedByCamera() && !Player.Multiplayer && !Player.Tutorials[(int)TUTORIALS.WARNING])
			GameManager_SC.instance.Get_Msg("tutWarning", this);
	}

	/// <summary>The shield lasts while its time does; the speed bonus while its own.</summary>
	public void HandleBonusFX()
	{
		if (currentShieldActive)
		{
			currentShieldTime -= Time.deltaTime;
			if (currentShieldTime <= 0)
			{
				currentShieldTime = 0;
				currentShieldActive = false;
				shieldSound.Stop();
			}
		}
		Shield.SetActive(currentShieldActive);
		if (currentBonus == ROAD_BONUS.SPEED)
		{
			bonusTime -= Time.deltaTime;
			if (bonusTime <= 0) currentBonus = ROAD_BONUS.NONE;
		}
		if (currentBonus != ROAD_BONUS.SPEED && _audioM.channels[(int)SOUND_CHANNEL.NOS].isPlaying) _audioM.StopSound((int)SOUND_CHANNEL.NOS);
	}

	public void HandleEngineSound()
	{
		AudioSource a = _audioM.channels[(int)SOUND_CHANNEL.ENGINE];
		a.pitch = Sounds.EngineSoundCurve.Evaluate(WheelSet.Velocity / Engine.MaxSpeed) + EngineSound;
		a.volume = defaultEngineVolume * Player.SaveGame.Options.Sfx * (IsFollowedByCamera() ? 1 : .5F);
	}

	/// <summary>Skids at the start and when turning at the grip's end; the off-road noise off the road.</summary>
	public void HandleSkidsVolume()
	{
		bool moving = WheelSet.Velocity > Engine.SkidsMinimumVelocity;
		Loop(SOUND_CHANNEL.SKIDS, Sounds.Skids, canRun && (WheelSet.skidTime > 0 || (moving && Mathf.Abs(steering) >= 1)));
		Loop(SOUND_CHANNEL.OFFROAD, Sounds.Offroad, moving && Mathf.Abs(WheelSet.relativeDistanceFromPath) > Builder.Width / 2);
	}

	void Loop(SOUND_CHANNEL channel, SoundFX sound, bool on)
	{
		AudioSource a = _audioM.channels[(int)channel];
		if (DrakkarTime.Paused) return;
		if (on && !a.isPlaying) _audioM.PlaySound(sound, (int)channel);
		else if (!on && a.isPlaying) _audioM.StopSound((int)channel);
	}

	/// <summary>A ghost blinks until its time is over.</summary>
	public void HandleGhosting()
	{
		if (ghosting > 0) ghosting -= Time.deltaTime;
		_transform.FindChild("Body").renderer.enabled = ghosting <= 0 || Mathf.Sin(Time.time * 30) > 0;
	}
}
