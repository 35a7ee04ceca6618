using UnityEngine;

/// <summary>
/// A point of a road's path.
/// </summary>
public class PathNode
{
	public Vector3 Position;
	public float Orient;
}
