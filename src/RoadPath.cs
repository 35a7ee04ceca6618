using UnityEngine;

/// <summary>
/// The middle line of a road: a spline through the track's points, kept as nodes a few units apart.
/// </summary>
public class RoadPath
{
	const float STEP = 4;

	public bool online;
	public float Length;
	public PathNode[] Nodes;

	public RoadPath(Vector3[] points)
	{
		System.Collections.Generic.List<PathNode> nodes = new System.Collections.Generic.List<PathNode>();
		for (int i = 0; i < points.Length - 1; i++)
		{
			Vector3 p0 = points[Mathf.Max(i - 1, 0)], p1 = points[i], p2 = points[i + 1], p3 = points[Mathf.Min(i + 2, points.Length - 1)];
			int n = Mathf.CeilToInt(Vector3.Distance(p1, p2) / STEP);
			for (int k = 0; k < n || (k == n && i == points.Length - 2); k++)
			{
				// Catmull-Rom
				float t = (float)k / n;
				nodes.Add(new PathNode { Position = ((p1 * 2) + (p2 - p0) * t + (p0 * 2 - p1 * 5 + p2 * 4 - p3) * (t * t) + (p1 * 3 - p0 - p2 * 3 + p3) * (t * t * t)) * 0.5f });
			}
		}
		Nodes = nodes.ToArray();
		for (int i = 0; i < Nodes.Length; i++)
		{
			int j = Mathf.Min(i, Nodes.Length - 2);
			Vector3 d = Nodes[j + 1].Position - Nodes[j].Position;
			Nodes[i].Orient = Mathf.Atan2(d.x, d.z) * Mathf.Rad2Deg;
			if (i > 0) Nodes[i].Distance = Nodes[i - 1].Distance + Vector3.Distance(Nodes[i - 1].Position, Nodes[i].Position);
		}
		Length = Nodes[Nodes.Length - 1].Distance;
	}

	/// <summary>The path's direction some length ahead of the point nearest to the given one.</summary>
	public float GetSplineOrientation(ref PathPosition pos, Vector3 point, int ahead)
	{
		float orient;
		GetPositionOnPath(ref pos, ref point);
		GetPoint(pos.length + ahead, out orient);
		return orient;
	}

	/// <summary>
	/// Moves the point onto the path, to its nearest place a little behind or ahead of the last
	/// one found, and keeps that place in pos.
	/// </summary>
	public void GetPositionOnPath(ref PathPosition pos, ref Vector3 point)
	{
		float best = float.MaxValue;
		Vector3 found = point;
		for (int i = Mathf.Max(pos.lastNode - 4, 0); i < Mathf.Min(pos.lastNode + 12, Nodes.Length - 1); i++)
		{
			Vector3 a = Nodes[i].Position, ab = Nodes[i + 1].Position - a;
			float t = Mathf.Clamp01(Vector3.Dot(point - a, ab) / Vector3.Dot(ab, ab));
			Vector3 p = a + ab * t;
			float d = Vector3.Distance(point, p);
			if (d >= best) continue;
			best = d;
			found = p;
			pos.lastNode = i;
			pos.length = Nodes[i].Distance + ab.magnitude * t;
			pos.side = Vector3.Dot(point - p, Quaternion.Euler(0, Nodes[i].Orient, 0) * Vector3.right);
		}
		point = found;
	}

	/// <summary>The point of the path at a length from its start, and the path's direction there.</summary>
	public Vector3 GetPoint(float length, out float orient)
	{
		int i = 0;
		while (i < Nodes.Length - 2 && Nodes[i + 1].Distance < length) i++;
		float t = Mathf.Clamp01(Mathf.InverseLerp(Nodes[i].Distance, Nodes[i + 1].Distance, length));
		orient = Nodes[i].Orient + Mathf.DeltaAngle(Nodes[i].Orient, Nodes[i + 1].Orient) * t;
		return Vector3.Lerp(Nodes[i].Position, Nodes[i + 1].Position, t);
	}
}
