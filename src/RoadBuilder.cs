using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Builds the chosen track's road: the path through the track's points and on, straight, through
/// the finish chunk; the road in chunks along it, the start with its lights first and the finish
/// last.
/// </summary>
public class RoadBuilder : MonoBehaviour
{
	public static RoadBuilder instance;

	public RoadPath Path;
	public Transform finishCamera;
	public AudioSource startCrowd;
	public AudioSource endCrowd;
	public Partenza Partenza;
	public RoadChunk finishChunk;
	public float Width = 12;
	public float ChunkLength = 100;
	public float StartLine = 25;

	internal List<RoadChunk> Chunks = new List<RoadChunk>();

	void Awake()
	{
		instance = this;

		Vector3[] track = ResourcesList.instance.Tracks[Player.SaveGame.CurrentLevel].Points;
		List<Vector3> points = new List<Vector3>(track);
		Vector3 last = track[track.Length - 1];
		points.Add(last + (last - track[track.Length - 2]).normalized * ChunkLength);
		Path = new RoadPath(points.ToArray());
		Path.online = true;

		float finish = Path.Length - ChunkLength;
		int count = Mathf.CeilToInt(finish / ChunkLength);
		float length = finish / count;
		for (int i = 0; i < count; i++)
			Chunk(i * length, length);
		finishChunk = Chunk(finish, ChunkLength);

		Partenza = Place("Partenza", StartLine, 0, Chunks[0]).AddComponent<Partenza>();
		startCrowd = Place("Start crowd", StartLine, -Width, Chunks[0]).AddComponent<AudioSource>();
		endCrowd = Place("End crowd", finish, Width, finishChunk).AddComponent<AudioSource>();
		finishCamera = Place("Finish camera", finish + 10, Width / 2 + 4, finishChunk).transform;
		finishCamera.position = finishCamera.position + Vector3.up * 2;
	}

	RoadChunk Chunk(float from, float length)
	{
		float o;
		GameObject go = new GameObject("Chunk" + Chunks.Count);
		go.transform.parent = transform;
		go.transform.position = Path.GetPoint(from + length / 2, out o);
		RoadChunk c = go.AddComponent<RoadChunk>();
		c.ChunkLength = length;
		Chunks.Add(c);
		return c;
	}

	// A new object of the chunk, at a length along the path and a distance to its right.
	GameObject Place(string name, float length, float side, RoadChunk chunk)
	{
		float o;
		GameObject go = new GameObject(name);
		go.transform.parent = chunk.transform;
		go.transform.position = Path.GetPoint(length, out o) + Quaternion.Euler(0, o, 0) * Vector3.right * side;
		go.transform.rotation = Quaternion.Euler(0, o, 0);
		return go;
	}
}
