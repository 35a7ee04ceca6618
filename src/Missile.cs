using UnityEngine;

/// <summary>
/// A missile in flight: it closes on its target faster than the target runs and hits it when it
/// gets there; one without a target flies on and is lost.
/// </summary>
public class Missile : MonoBehaviour
{
	public float Speed = 20;
	public float Life = 3;

	internal Car_SC Owner;
	internal Car_SC Target;

	void Update()
	{
		if (!Target)
		{
			transform.position = transform.position + transform.forward * (Owner.WheelSet.maxVelocity + Speed) * Time.deltaTime;
			Life -= Time.deltaTime;
			if (Life < 0) Destroy(gameObject);
			return;
		}
		Vector3 d = Target._transform.position - transform.position;
		float step = (Target.WheelSet.Velocity + Speed) * Time.deltaTime;
		if (d.magnitude > step + 1)
		{
			transform.LookAt(Target._transform.position);
			transform.position = transform.position + d.normalized * step;
			return;
		}
		// The hit stalls the target twice as long as a flip
		if (Target.Hit(Owner)) Target.hitByMissile = true;
		Destroy(gameObject);
	}
}
