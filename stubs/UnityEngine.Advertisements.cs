// Stand-in for the Unity Ads service (UnityEngine.Advertisements), which can't be had here: no ad is
// played; Show reports its result at once. Ready once initialised and watched to the end, unless a test
// sets Ready or Result otherwise.
using System;

namespace UnityEngine.Advertisements
{
	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback;
	}

	public static class Advertisement
	{
		static bool initialized;
		public static bool Ready = true;
		public static ShowResult Result = ShowResult.Finished;

		public static void Initialize(string gameId, bool testMode)
		{
			initialized = true;
		}

		public static bool IsReady()
		{
			return initialized && Ready;
		}

		public static void Show(string placementId, ShowOptions options)
		{
			options.resultCallback(Result);
		}
	}
}
