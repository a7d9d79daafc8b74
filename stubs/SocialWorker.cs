// Stands in for the SocialWorker plug-in (SWorker): the post is printed and answered Success.
using System;

namespace SWorker
{
	public enum SocialWorkerResult
	{
		Success,
		NotAvailable,
		Error
	}

	public static class SocialWorker
	{
		public static void PostTwitter (string message, string url, string imagePath, Action<SocialWorkerResult> onResult)
		{
			Console.WriteLine ("[Twitter] " + message + " " + url + " (" + imagePath + ")");
			if (onResult != null) {
				onResult (SocialWorkerResult.Success);
			}
		}
	}
}
