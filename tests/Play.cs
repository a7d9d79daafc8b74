using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;
using Xunit;

[assembly: CollectionBehavior (DisableTestParallelization = true)]

/// <summary>
/// Plays the game as a player does, through the host's commands, from a clean save folder. Each
/// test class derives from it, so the static state it sets is put back after each test.
/// </summary>
public abstract class Play : IDisposable
{
	static readonly TextWriter console = Console.Out;
	/// <summary>
	/// CurrentState's first values. Its type initializer runs only once a process (invoking it
	/// again does nothing), so a test puts these back instead.
	/// </summary>
	static readonly Dictionary<System.Reflection.FieldInfo, object> initial = typeof(CurrentState).GetFields ().ToDictionary (f => f, f => f.GetValue (null));
	public static string Folder;
	public static StringWriter Out;
	/// <summary>The trophy texts shown on the last result, in order.</summary>
	public static List<string> Trophies = new List<string> ();
	/// <summary>The Lv shown on the last result ("総合LvN").</summary>
	public static int Lv;

	public void Dispose ()
	{
		Advertisement.ready = false;
		Advertisement.result = ShowResult.Failed;
		Console.SetOut (console);
		Drop ();
	}

	static void Drop ()
	{
		if (Folder != null && Directory.Exists (Folder)) {
			Directory.Delete (Folder, true);
		}
	}

	/// <summary>A new save folder, the stand-ins' record cleared, then the first launch.</summary>
	public static void Clean ()
	{
		Drop ();
		Folder = Path.Combine (Path.GetTempPath (), "babytest-" + Guid.NewGuid ().ToString ("N"));
		Advertisement.ready = false;
		Advertisement.result = ShowResult.Failed;
		Out = new StringWriter ();
		Console.SetOut (Out);
		Relaunch ();
	}

	/// <summary>Starts again on the same folder as a new process would; before runs first.</summary>
	public static void Relaunch (int seed = 1, Action before = null)
	{
		foreach (var (field, value) in initial) {
			field.SetValue (null, value is Array array ? array.Clone () : value);
		}
		UnityEngine.Random.InitState (seed);
		if (before != null) {
			before ();
		}
		Check (Commands.Launch (Folder));
	}

	/// <summary>A new game in section 1; craft changes the save, which is then started again.</summary>
	public static void Start (Action craft = null)
	{
		Clean ();
		NewGame ();
		if (craft != null) {
			craft ();
			DataManager.SaveCurrentData ();
			Relaunch ();
			Wait (1);
		}
	}

	public static string Do (string line)
	{
		return Check (Commands.Execute (line));
	}

	static string Check (string output)
	{
		Assert.DoesNotContain ("error:", output);
		return output;
	}

	public static void Tap (string handler)
	{
		Do ("tap " + handler);
	}

	public static void Wait (float seconds)
	{
		Do ("wait " + seconds.ToString (System.Globalization.CultureInfo.InvariantCulture));
	}

	/// <summary>Runs the game until the condition holds, checked every 0.1 s.</summary>
	public static void Until (Func<bool> condition, float max = 60)
	{
		for (float t = 0; !condition (); t += 0.1f) {
			Assert.True (t < max, "timed out");
			Wait (0.1f);
		}
	}

	/// <summary>The active object of that name, or null.</summary>
	public static GameObject Find (string name)
	{
		return Engine.Objects.FirstOrDefault (go => go.name == name && go.activeInHierarchy);
	}

	/// <summary>The text of that active object (or of its first Text child), or null.</summary>
	public static string Text (string name)
	{
		GameObject go = Find (name);
		return go == null ? null : go.GetComponentInChildren<Text> ().text;
	}

	public static T Get<T> () where T : Component
	{
		return UnityEngine.Object.FindObjectOfType<T> ();
	}

	/// <summary>How many times that clip has played once over the music.</summary>
	public static int Played (string clip)
	{
		return Find ("AudioSource").GetComponent<AudioSource> ().oneShots.Count (c => c.name == clip);
	}

	public static int Printed (string text)
	{
		return Regex.Matches (Out.ToString (), Regex.Escape (text)).Count;
	}

	/// <summary>The name hash as the game makes it: each MD5 byte in decimal.</summary>
	public static string Hash (string name)
	{
		return string.Concat (MD5.HashData (Encoding.UTF8.GetBytes (name)).Select (b => b.ToString ()));
	}

	public static void Pages (int count)
	{
		for (int i = 0; i < count; i++) {
			Tap ("MainManager.BalloonMethodWithCallBack null true");
		}
	}

	public static void NewGame ()
	{
		Tap ("MainManager.PushNormalweightButton");
		Pages (ConstBalloon.NewGameTalk.Talk.Length);
		Wait (3);
	}

	public static void StartBaby ()
	{
		Tap ("MainManager.PushRotateMainCameraWrap");
		Wait (3);
		Pages (CurrentState.startBabyText [0].Length);
	}

	public static void Name (string name)
	{
		Do ("type " + name);
		Tap ("MainManager.PushNameButton");
		Pages (CurrentState.startBabyText [1].Length);
	}

	public static void BeginLife ()
	{
		Tap ("MainManager.PushNewLifeButton");
		Pages (CurrentState.startBabyText [2].Length);
		Until (() => Find ("Road") != null);
	}

	/// <summary>
	/// A new game's life of that name, up to its challenge.
	/// </summary>
	public static StagingManager ToChallenge (string name)
	{
		Start ();
		StartBaby ();
		Name (name);
		BeginLife ();
		Until (() => Find ("SorF_Button0") != null);
		return Get<StagingManager> ();
	}

	/// <summary>
	/// Plays on to the result's buttons: answers each challenge with that button and closes each
	/// trophy, keeping their texts and the Lv shown.
	/// </summary>
	public static void ToResult (string button = "PushRestartButton")
	{
		Trophies.Clear ();
		Lv = 0;
		Until (() => {
			if (Find ("SorF_Button0") != null) {
				Tap ("StagingManager." + button);
			}
			Match lv = Regex.Match (Text ("MovingScore(Clone)") ?? string.Empty, @"^総合Lv(\d+)$");
			if (lv.Success) {
				Lv = int.Parse (lv.Groups [1].Value);
			}
			if (Find ("NameText") != null && Find ("ResultCanvas") != null) {
				Trophies.Add (Find ("BlackBackOnResult(Clone)").transform.Find ("Text").GetComponent<Text> ().text);
				Tap ("ResultManager.PushCloseButtonOnTrophy");
			}
			return Find ("ResultOkButton") != null;
		});
	}

	public static void Life (string name, string button = "PushRestartButton")
	{
		StartBaby ();
		Name (name);
		BeginLife ();
		ToResult (button);
	}

	/// <summary>The result's OK button, back to the main screen.</summary>
	public static void Close ()
	{
		Tap ("MainManager.PushCloseResultUi");
		Wait (3);
	}
}
