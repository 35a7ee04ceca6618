// Stand-in for the Unity Ads plugin: no ad is ever ready unless a test's own call says so.
using System;

namespace UnityEngine.Advertisements
{
	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions
	{
		public bool pause;
		public Action<ShowResult> resultCallback;
	}

	public static class Advertisement
	{
		public static bool isSupported = true, allowPrecache;
		public static bool testReady;
		public static void Initialize(string gameId) { }
		public static bool isReady(string zoneId = null) { return testReady; }
		public static void Show(string zoneId, ShowOptions options)
		{
			if (options != null && options.resultCallback != null) options.resultCallback(testReady ? ShowResult.Finished : ShowResult.Failed);
		}
	}
}
