/// <summary>
/// Where a search along a path last stood: the node just behind, the length from the path's start
/// and the distance to the right of the path.
/// </summary>
public struct PathPosition
{
	public int lastNode;
	public float length;
	public float side;
}
