/*
 * Inspector-editable pickup tuning: speed-boost duration, impulse and increases to speed, grip,
 * roll bar and aero lift, then the missile and wave prefabs, shield duration and two integer
 * reload counts.
 */
using UnityEngine;

[System.Serializable]
public class Bonus_Config
{
	/* * * * * * * * * * * * * Speed Bonus * * * * * * * * * * * * */

	public float SpeedDuration;
	public float SpeedInstantVelocityImpulse;
	public float SpeedAcceleration;
	public float SpeedMaxVelocityIncrease;
	public float SpeedGripIncrease = .5f;
	public float SpeedRollBarIncrease;
	public float SpeedAeroLiftIncrease;



	/* * * * * * * * * * * * * Missiles * * * * * * * * * * * * * */

	[Spawnable] public GameObject MissilePrefab;
	[Spawnable] public GameObject WavePrefab;
	public float ShieldDuration = 10;
	public int MissileReload = 3;
	public int WaveReload = 3;

}
