// Stand-in for UnityEngine.Advertisements (the Unity Ads SDK): Advertisement, ShowOptions, ShowResult.
// Only what src/ calls. No ad is ever ready or watched unless a test's own call says so (see the two
// TEST-ONLY switches below); Show answers Failed otherwise.
using System;

namespace UnityEngine.Advertisements
{
	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback { get; set; }
	}

	public static class Advertisement
	{
		public static bool isSupported { get { return true; } }
		public static bool isInitialized { get; private set; }

		public static void Initialize(string gameId, bool testMode)
		{
			isInitialized = true;
		}

		public static bool IsReady(string placementId)
		{
			return s_TestReady;
		}

		// The result goes straight back to the caller, as if the ad had been shown and closed.
		public static void Show(string placementId, ShowOptions showOptions)
		{
			ShowResult result = TestNextResult ?? ShowResult.Failed;
			TestNextResult = null;
			if (showOptions != null && showOptions.resultCallback != null)
				showOptions.resultCallback(result);
		}

		// TEST-ONLY switches (not part of Unity Ads): whether IsReady answers true, and the result the
		// next Show reports (used once; Failed when unset).
		static bool s_TestReady;
		public static void TestSetReady(bool ready) { s_TestReady = ready; }
		public static ShowResult? TestNextResult;
	}
}
