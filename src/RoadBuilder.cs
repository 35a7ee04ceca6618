using UnityEngine;

/// <summary>
/// Builds the chosen track's road.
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
}
