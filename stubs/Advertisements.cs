// Stands in for Unity Ads (UnityEngine.Advertisements): no video is ever shown. A test sets
// Advertisement.ready and Advertisement.result to say what the ad service answers.
using System;

namespace UnityEngine.Advertisements
{
	public enum ShowResult
	{
		Failed,
		Skipped,
		Finished
	}

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback;
	}

	public static class Advertisement
	{
		/// <summary>
		/// What IsReady answers. False unless a test sets it.
		/// </summary>
		public static bool ready = false;
		/// <summary>
		/// What Show passes to the callback. Failed unless a test sets it.
		/// </summary>
		public static ShowResult result = ShowResult.Failed;

		public static bool IsReady (string placementId)
		{
			Console.WriteLine ("[UnityAds] IsReady " + placementId + ": " + ready);
			return ready;
		}

		public static void Show (string placementId, ShowOptions options)
		{
			Console.WriteLine ("[UnityAds] Show " + placementId + ": " + result);
			if (options != null && options.resultCallback != null) {
				options.resultCallback (result);
			}
		}
	}
}
