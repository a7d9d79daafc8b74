// Stands in for the nend ad SDK (NendUnityPlugin): the native ad loader and view that
// MainManager uses. Nothing is fetched; a load gives every view in the scene a blank ad.
using System;
using UnityEngine;

namespace NendUnityPlugin.Common
{
	/// <summary>
	/// Prints what the nend stand-ins are asked, with the prefix "[Nend]".
	/// </summary>
	public static class NendAdLogger
	{
		public static void Log (string message)
		{
			Console.WriteLine ("[Nend] " + message);
		}
	}
}

namespace NendUnityPlugin.AD
{
	/// <summary>
	/// Base of the stand-in's ad components: names the object in what it prints.
	/// </summary>
	public abstract class NendAd : MonoBehaviour
	{
		protected void Log (string message)
		{
			NendUnityPlugin.Common.NendAdLogger.Log (name + ": " + message);
		}
	}
}

namespace NendUnityPlugin.AD.Native
{
	/// <summary>
	/// A native ad's view. Loaded is true once a load has given it an ad.
	/// </summary>
	public class NendAdNativeView : NendUnityPlugin.AD.NendAd
	{
		public bool Loaded;

		/// <summary>
		/// Shows the blank ad: the view's object is made visible.
		/// </summary>
		public void RenderAd ()
		{
			Log ("RenderAd (blank ad)");
			gameObject.SetActive (true);
		}
	}

	/// <summary>
	/// The native ad loader.
	/// </summary>
	public class NendAdNative : NendUnityPlugin.AD.NendAd
	{
		/// <summary>
		/// Gives each active NendAdNativeView in the scene a blank ad.
		/// </summary>
		public void LoadAd ()
		{
			Log ("LoadAd");
			foreach (NendAdNativeView view in FindObjectsOfType<NendAdNativeView> ()) {
				view.Loaded = true;
			}
		}
	}
}
