/*
 * Per-car engine and handling tuning edited in the inspector. Ranges bound the slider values, and
 * GetPower blends two power curves by a factor raised by the saved stability skill.
 */
using UnityEngine;

[System.Serializable]
public class Engine_Config
{
	public float CentreOfMassLow = 1f;
	public float CentreOfMassBack = 1f;
	public float MaxSpeed = 25;
	public float MaxSteering = 10;
	[Range(0,1)] public float AutoSteering = 1;
	public float Acceleration = 2000;
	[Range(1,10)] public float UphillPowerGain = 3f;
	[Range(10,50)] public float DownhillSpeedGain = 25;
	public float Breaking = 1000;
	public float BreakingPartition = .8f;
	public float AntiRoll = 5000;
	public float AeroLift = 2000;
	public float OffRoadSpeedDecrease = 3f;

	[Range(0,1)] public float PowerFactor;
	public AnimationCurve PowerCurve1;
	public AnimationCurve PowerCurve2;

	[Range(.1f, 1.2f)] public float Grip = .5f;

	[Range(.1f, 5f)] public float SkidsMinimumVelocity = 2f;

	internal Car_SC Car;

	/// <summary>
	/// Evaluates both curves at f and blends them with PowerFactor + Stability*0.333, which
	/// Mathf.Lerp clamps to 0..1. Example: PowerFactor 0.4 with Stability 1 gives a weight of 0.733
	/// toward PowerCurve2.
	/// </summary>
	public float GetPower(float f)
	{
		return Mathf.Lerp(PowerCurve1.Evaluate(f), PowerCurve2.Evaluate(f), 
						  PowerFactor + Player.SaveGame.Skills.Stability*.333f);
	}
}
