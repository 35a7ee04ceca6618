/*
 * Serializable data containers hold the settings for road generation: prefabs for each road piece
 * kind, prop and obstacle prefabs with population fractions, skybox references, and bonus chunk
 * and count ranges; they contain no logic of their own.
 */
using UnityEngine;
using System;

[Serializable]
public class RoadVariation
{
	/// <summary>
	/// Range only clamps the inspector slider; values assigned from code are not limited.
	/// </summary>
	[Range(0, 10)]
	public int Min;
	[Range(0, 1)]
	public float Chance = 0.3f;
	[Range(0, 10)]
	public int Max = 2;
}
[Serializable]
public class Pieces_Config
{
	/// <summary>
	/// Start and Finish each hold a single prefab, while every other piece kind holds an array of
	/// prefabs.
	/// </summary>
	public GameObject Start;
	public GameObject Finish;
	public GameObject[] Normals;
	public GameObject[] Curve_L;
	public GameObject[] Curve_R;
	public GameObject[] Uphill_Start;
	public GameObject[] Uphill;
	public GameObject[] Uphill_Curve_L;
	public GameObject[] Uphill_Curve_R;
	public GameObject[] Uphill_End;
	public GameObject[] Downhill_Start;
	public GameObject[] Downhill;
	public GameObject[] Downhill_Curve_L;
	public GameObject[] Downhill_Curve_R;
	public GameObject[] Downhill_End;
	public GameObject[] Tunnel_Start;
	public GameObject[] Tunnel;
	public GameObject[] Tunnel_Curve_L;
	public GameObject[] Tunnel_Curve_R;
	public GameObject[] Tunnel_End;
}
[Serializable]
public class Prop_Settings
{
	public GameObject[] OuterProps;
	public GameObject[] MiddleProps;
	public GameObject[] InnerProps;
	public GameObject[] TrackProps;
	public GameObject[] Obstacles;
	
	/// <summary>
	/// Each population value is kept between 0 and 1 in the inspector, one per prop array above.
	/// </summary>
	[Range(0, 1)]
	public float OuterPropsPopulation = 0.5f;
	[Range(0, 1)]
	public float MiddlePropsPopulation = 0.5f;
	[Range(0, 1)]
	public float InnerPropsPopulation = 0.5f;
	[Range(0, 1)]
	public float TrackPropsPopulation = 0.5f;
	[Range(0, 1)]
	public float ObstaclesPopulation = 0.5f;
}
[Serializable]
public class Skybox_Settings
{
	public string SkyboxFile;
	public Transform SkyboxPlace;
	public Skybox_Driver CurrentDriver;
	public GameObject currentObject;
}
[Serializable]
public class Bonus_Settings
{
	/// <summary>
	/// These bonus bounds carry no Range attribute, so the inspector accepts any int, including
	/// negatives.
	/// </summary>
	public int MinChunkNumber;
	public int MaxChunkNumber;
	public int MinBonusesPerChunk;
	public int MaxBonusesPerChunk;
	public GameObject[] Bonuses;
}
