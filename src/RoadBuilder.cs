using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Builds the chosen track's road: the path through the track's points and on, straight, through
/// the finish chunk; the road in chunks along it, the start with its lights first and the finish
/// last; props beside the road and bonuses on it, as the settings say.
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
	public Prop_Settings Props = new Prop_Settings();
	public Bonus_Settings Bonuses = new Bonus_Settings();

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

		// Bonuses across the middle of some chunks, none on the start and the finish
		int chunks = Mathf.Min(Random.Range(Bonuses.MinChunkNumber, Bonuses.MaxChunkNumber + 1), count - 1);
		while (chunks > 0)
		{
			int i = Random.Range(1, count);
			if (Chunks[i].Items.Count > 0) continue;
			chunks--;
			int n = Random.Range(Bonuses.MinBonusesPerChunk, Bonuses.MaxBonusesPerChunk + 1);
			for (int k = 0; k < n; k++)
				Chunks[i].Items.Add(Place(Bonuses.Bonuses[Random.Range(0, Bonuses.Bonuses.Length)].name, (i + .5f) * length, Mathf.Lerp(2 - Width / 2, Width / 2 - 2, (k + .5f) / n), Chunks[i]));
		}
		// Props and items stay off until their chunk is seen
		foreach (RoadChunk c in Chunks)
		{
			foreach (GameObject p in c.PropsList)
				p.SetActive(false);
			foreach (GameObject i in c.Items)
				i.SetActive(false);
		}
	}

	RoadChunk Chunk(float from, float length)
	{
		float o;
		GameObject go = new GameObject("Chunk" + Chunks.Count);
		go.transform.parent = transform;
		go.transform.position = Path.GetPoint(from + length / 2, out o);
		go.AddComponent<Renderer>();
		RoadChunk c = go.AddComponent<RoadChunk>();
		c.ChunkLength = length;
		go.AddComponent<VisibilityCheck>().Chunk = c;
		Chunks.Add(c);

		// Props beside the road, as often as their population says
		for (float d = from; d < from + length && Props.OuterProps != null; d += 10)
			if (Random.value < Props.OuterPropsPopulation)
				c.PropsList.Add(Place(Props.OuterProps[Random.Range(0, Props.OuterProps.Length)].name, d, (Random.value < .5f ? -1 : 1) * (Width / 2 + 5), c));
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
