// Stand-in for Unity Ads: each ad video is "shown" at once and reported as watched.
using System;

namespace UnityEngine.Advertisements
{
	public enum ShowResult { Failed, Finished }

	public class ShowOptions { public Action<ShowResult> resultCallback; }

	public static class Advertisement
	{
		static bool sInitialized;

		public static bool isSupported { get { return true; } }
		public static void Initialize(string gameId, bool testMode) { sInitialized = true; }
		public static bool IsReady(string placementId) { return sInitialized; }

		public static void Show(string placementId, ShowOptions options)
		{
			if (sInitialized)
				Debug.Log("Unity Ads: ad video shown (placement " + (placementId ?? "default") + ")");
			options?.resultCallback?.Invoke(sInitialized ? ShowResult.Finished : ShowResult.Failed);
		}
	}
}
