// Stands in for the SocialConnector plug-in (the OS share sheet): the share is printed.
using System;

public static class SocialConnector
{
	public static void Share (string text, string url, string imagePath)
	{
		Console.WriteLine ("[Share] " + text + " " + url + " (" + imagePath + ")");
	}
}
