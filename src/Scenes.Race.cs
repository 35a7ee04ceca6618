using UnityEngine;
using Drakkar;

public static partial class Scenes
{
	/// <summary>The race level, whatever its map: the road is the chosen track's.</summary>
	public static void Race()
	{
		Gui("LoadingGUI").gameObject.AddComponent<LoadingManager>();
	}
}
