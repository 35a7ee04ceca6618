using UnityEngine;

/// <summary>
/// The car's four skills, each from 0 to 1, and the bananas that buy them.
/// </summary>
public class Skills
{
	public float MaxSpeed;
	public float Acceleration;
	public float Stability;
	public float Grip;
	public int Bananas;
	public int TotalBananas;

	/// <summary>100 bananas for the first step, 100 more for each 0.031 step already bought.</summary>
	public int GetSkillCost(float skill)
	{
		return 100 * (1 + Mathf.FloorToInt(skill / 0.031f + 0.001f));
	}
}
