using UnityEngine;

namespace Drakkar
{
	/// <summary>Game time stops while paused; GUI time always runs.</summary>
	public static class DrakkarTime
	{
		public static bool Paused;

		public static float GUIdeltaTime { get { return Time.unscaledDeltaTime; } }

		public static void SetPause(bool pause)
		{
			Paused = pause;
			Time.timeScale = pause ? 0 : 1;
		}
	}
}
