using UnityEngine;

/// <summary>
/// A car's wheels: speed, grip and where they stand on the path.
/// </summary>
public class WheelSet
{
	public float Velocity;
	public float maxVelocity;
	public float skidTime;
	public bool accelerationForce;
	public bool applyImpulse;
	public bool breakingTorque;
	public Vector3 carPos;
	public PathPosition pathPosition;
	public float relativeDistanceFromPath;

	public void StopAllFXs()
	{
	}
}
