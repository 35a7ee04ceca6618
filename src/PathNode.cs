using UnityEngine;

/// <summary>
/// A point of a road's path.
/// </summary>
public class PathNode
{
	public Vector3 Position;
	public float Orient;
	/// <summary>Length of the path from its start to this node.</summary>
	public float Distance;
}
