using UnityEngine;

/// <summary>
/// The start lights.
/// </summary>
public class Partenza : MonoBehaviour
{
	public void Init()
	{
	}

	public void Play()
	{
	}
}
