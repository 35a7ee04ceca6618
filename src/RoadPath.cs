using UnityEngine;

/// <summary>
/// The middle line of a road.
/// </summary>
public class RoadPath
{
	public bool online;
	public float Length;
	public PathNode[] Nodes;

	public float GetSplineOrientation(ref PathPosition pos, Vector3 point, int ahead)
	{
		return 0;
	}

	public void GetPositionOnPath(ref PathPosition pos, ref Vector3 point)
	{
	}
}
