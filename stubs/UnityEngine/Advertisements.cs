// Stand-in for the Unity Ads service (UnityEngine.Advertisements, legacy API): no ads here unless a test makes them ready.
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
		static bool FReady, FInitialized;

		public static bool isSupported => FReady;
		public static bool isInitialized => FInitialized;
		public static void Initialize(string gameId, bool testMode = false) { if (FReady) FInitialized = true; }
		public static bool IsReady(string placementId = null) => FReady;

		// When ready, the ad "finishes" on the next frame.
		public static void Show(string placementId = null, ShowOptions options = null)
		{
			if (!FReady) return;
			var callback = options?.resultCallback;
			if (callback != null) Engine.NextFrame(() => callback(ShowResult.Finished));
		}

		public static void MakeReadyForTest(bool ready) => FReady = ready;

		internal static void ResetForEngine() { FReady = false; FInitialized = false; }
	}
}
