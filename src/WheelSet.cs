using UnityEngine;

/// <summary>
/// A car's wheels: speed, grip and where they stand on the path. They read the body's speed, push
/// it with the engine and the bonus, hold it back with the brakes and off the road, and keep the
/// body on the road.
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

	public void Update(Car_SC car)
	{
		Engine_Config e = car.Engine;
		Transform t = car._transform;
		float dt = Time.deltaTime, mass = car._rigidbody.mass;
		carPos = t.position;
		car.Builder.Path.GetPositionOnPath(ref pathPosition, ref carPos);
		relativeDistanceFromPath = pathPosition.side;
		car.lengthFromStart = pathPosition.length;

		Velocity = Vector3.Dot(car._rigidbody.velocity, t.forward);
		bool speedBonus = car.currentBonus == ROAD_BONUS.SPEED;
		if (accelerationForce)
		{
			float force = e.Acceleration + (speedBonus ? car.Bonus.SpeedAcceleration : 0) + (car.Sensors.chasing ? car.Sensors.ChasingAccelerationBonus : 0);
			Velocity = Mathf.Min(Velocity + force / mass * e.GetPower(Velocity / car.currentMaxVelocity) * dt, Mathf.Max(Velocity, car.currentMaxVelocity));
		}
		if (!accelerationForce || breakingTorque || Velocity > car.currentMaxVelocity)
			Velocity = Mathf.MoveTowards(Velocity, accelerationForce ? car.currentMaxVelocity : 0, e.Breaking / mass * dt);
		if (applyImpulse)
		{
			Velocity += car.Bonus.SpeedInstantVelocityImpulse;
			applyImpulse = false;
		}
		if (Mathf.Abs(relativeDistanceFromPath) > car.Builder.Width / 2)
			Velocity = Mathf.Max(Velocity - e.OffRoadSpeedDecrease * dt, 0);
		maxVelocity = Mathf.Max(maxVelocity, Velocity);
		skidTime -= dt;

		Vector3 v = t.forward * Velocity;
		v.y = (carPos.y - t.position.y) * 5;
		car._rigidbody.velocity = v;
	}

	public void StopAllFXs()
	{
		skidTime = 0;
	}
}
