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

	public bool IsFollowedByCamera() { return false; }
	public void MSG_LowerEngine() { }
	public void MSG_PauseSound() { }
	public void MSG_ResumeSound() { }
	public void MSG_VolumeSound() { }
	public void StartGrid() { }
	public void GUI_Setup() { }
	public void ConfigureCar() { }
	public void HandleAnims() { }
	public void DrivingControls() { }
	public void DetectDamage() { }
	public bool DetectStall() { return false; }
	public void Missile_Warning() { }
	public void HandleBonusFX() { }
	public void HandleEngineSound() { }
	public void HandleSkidsVolume() { }
	public void HandleGhosting() { }
}
