/*
 * Serializable settings and per-car working state for obstacle sensing: layer masks, sensor
 * transforms, ray lengths and offsets, avoidance sensitivity, chase bonuses, a scheduling interval
 * and two progression curves, all editable in the inspector. The internal fields are not
 * serialized by Unity. They hold hit flags, RaycastHit results, the chase flag and target, and a
 * counter, for code in the same assembly.
 */
using UnityEngine;

[System.Serializable]
public class AI_Sensors
{
	public LayerMask CollisionMask;
	public LayerMask SideCollisionMask;
	public Transform FrontLSensor;
	public Transform FrontRSensor;
	public Transform LeftSensor;
	public Transform RightSensor;
	public Transform AngleLSensor;
	public Transform AngleRSensor;

	public float FrontLength = 10;
	public float LenghtVelocityIncrement = .5f;
	public float SideLength = 5;
	public float CornerOffset = .7f;
	public float AvoidSensitivity = 10f;

	public float ChasingVelocityBonus = 0;
	public float ChasingAccelerationBonus = 200;
	public float ChasingStabilityBonus = 500;
	public float ChasingGripBonus = .3f;

	public float ActionScheduleTime = .5f;

	public AnimationCurve AiProgression;
	public AnimationCurve AiProgressionHardcore;


	internal bool	rayFL;
	internal bool	rayFR;
	internal bool	rayCL;
	internal bool	rayCR;
	internal bool	rayL;
	internal bool	rayR;
	internal bool	rayAngleL;
	internal bool	rayAngleR;
	internal bool	carFL;
	internal bool	carFR;
	internal bool	carL;
	internal bool	carR;
	internal bool	carCL;
	internal bool	carCR;


	internal bool chasing;
	internal Car_SC chasingTarget;
	

	internal RaycastHit hitFL;
	internal RaycastHit hitFR;
	internal RaycastHit hitCL;
	internal RaycastHit hitCR;
	internal RaycastHit hitL;
	internal RaycastHit hitR;
	internal RaycastHit hitAngleL;
	internal RaycastHit hitAngleR;
	internal float BonusUseCounter;
}
