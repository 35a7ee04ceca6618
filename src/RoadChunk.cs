using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A piece of road, with its props and items.
/// </summary>
public class RoadChunk : MonoBehaviour
{
	public List<GameObject> PropsList = new List<GameObject>();
	public List<GameObject> Items = new List<GameObject>();
	public float ChunkLength;
}
