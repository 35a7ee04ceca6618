/*
 * Load creates the single instance on first use. Its Awake parses the three resource files into
 * the public arrays, which Player and the scene builders index by track, boss and car type.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's lists: tracks (Resources/Tracks), bosses (Resources/Bosses) and car types
/// (Resources/CarTypes), one entry a line, fields split by ';'.
/// </summary>
public class ResourcesList : MonoBehaviour
{
	public static ResourcesList instance;

	public TrackDescriptor[] Tracks;
	public Boss_Def[] Bosses;
	public CarType_Def[] CarTypes;

	public static void Load()
	{
		if (!instance)
			new GameObject("ResourcesList").AddComponent<ResourcesList>();
	}

	void Awake()
	{
		instance = this;

		List<TrackDescriptor> tracks = new List<TrackDescriptor>();
		foreach (string[] f in Lines("Tracks"))
		{
			TrackDescriptor t = new TrackDescriptor();
			t.Map = f[0];
			// Track fields are map;type;boss;bananas;points. Type is TRACK_TYPE's number, and a
			// negative boss means none.
			t.Type = (TRACK_TYPE)int.Parse(f[1]);
			t.Boss = int.Parse(f[2]);
			t.Bananas = int.Parse(f[3]);
			t.SetPoints(f[4]);
			tracks.Add(t);
		}
		Tracks = tracks.ToArray();

		List<Boss_Def> bosses = new List<Boss_Def>();
		foreach (string[] f in Lines("Bosses"))
		{
			Boss_Def b = new Boss_Def();
			b.Custom.Name = f[0];
			b.Custom.CarType = int.Parse(f[1]);
			b.Custom.Model = int.Parse(f[2]);
			b.Custom.WheelSet = int.Parse(f[3]);
			b.Custom.Skin = int.Parse(f[4]);
			b.Custom.MonkeyProp = int.Parse(f[5]);
			b.Custom.Color1 = int.Parse(f[6]);
			b.Custom.Color2 = int.Parse(f[7]);
			b.Reward.Bananas = int.Parse(f[8]);
			b.Reward.UnlockType = int.Parse(f[9]);
			// The last field is a space-separated list of models: "0 2" gives {0, 2}.
			b.Reward.Models = System.Array.ConvertAll(f[10].Split(' '), int.Parse);
			bosses.Add(b);
		}
		Bosses = bosses.ToArray();

		List<CarType_Def> types = new List<CarType_Def>();
		foreach (string[] f in Lines("CarTypes"))
			types.Add(new CarType_Def { Name = f[0], Models = int.Parse(f[1]), Locked = f[2] == "locked" });
		CarTypes = types.ToArray();
	}

	static IEnumerable<string[]> Lines(string file)
	{
		TextAsset text = Resources.Load(file) as TextAsset;
		foreach (string line in text.text.Split('\n'))
			if (line.Trim().Length > 0 && !line.StartsWith("#"))
				yield return line.TrimEnd('\r').Split(';');
	}

	public static string GetMapNameFromTrack(int track)
	{
		Load();
		return instance.Tracks[track].Map;
	}

	public static TrackDescriptor LoadTrackDescriptor(int track)
	{
		Load();
		return instance.Tracks[track];
	}
}
