// Stands in for the game's Google Mobile Ads wrapper (GoogleAdsScript): no ad is shown, the
// request is printed.
using System;

public class GoogleAdsScript
{
	public static readonly GoogleAdsScript Instance = new GoogleAdsScript ();

	private GoogleAdsScript ()
	{
	}

	public void displayInterstitial ()
	{
		Console.WriteLine ("[GoogleAds] displayInterstitial");
	}
}
