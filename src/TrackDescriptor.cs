using UnityEngine;

/// <summary>
/// One track: its map, weather, boss (-1 for none), the bananas it pays, and its path points,
/// from which come its length, bounds and minimap (x and z of every point).
/// </summary>
public class TrackDescriptor
{
	public string Map;
	public TRACK_TYPE Type;
	public int Boss;
	public int Bananas;
	public Vector3[] Points;
	public float RoadLength;
	public Bounds PathBounds;
	public Vector2[] MiniPath;

	/// <summary>Reads "x,y,z" points split by spaces.</summary>
	public void SetPoints(string points)
	{
		string[] p = points.Trim().Split(' ');
		Points = new Vector3[p.Length];
		MiniPath = new Vector2[p.Length];
		Vector3 min = new Vector3(float.MaxValue, 0, float.MaxValue), max = new Vector3(float.MinValue, 0, float.MinValue);
		for (int i = 0; i < p.Length; i++)
		{
			string[] c = p[i].Split(',');
			Points[i] = new Vector3(float.Parse(c[0]), float.Parse(c[1]), float.Parse(c[2]));
			MiniPath[i] = new Vector2(Points[i].x, Points[i].z);
			if (i > 0) RoadLength += Vector3.Distance(Points[i - 1], Points[i]);
			min = new Vector3(Mathf.Min(min.x, Points[i].x), 0, Mathf.Min(min.z, Points[i].z));
			max = new Vector3(Mathf.Max(max.x, Points[i].x), 0, Mathf.Max(max.z, Points[i].z));
		}
		PathBounds = new Bounds((min + max) * 0.5f, max - min);
	}
}
