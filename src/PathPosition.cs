/// <summary>
/// Where a search along a path last stood: the node just behind.
/// </summary>
public struct PathPosition
{
	public int lastNode;
}
