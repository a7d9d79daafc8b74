// Stand-in for the Unity engine (UnityEngine), written for this project so that the game's scripts
// run on .NET without Unity: value types (Vector2/3, Color, Rect), Mathf, Random, Application,
// SystemInfo, Screen, Debug, Handheld, ScreenCapture, Resources, LayerMask, the assets (Font,
// Sprite, AudioClip), the plain components (Camera, Light, Animator, Canvas, AudioSource, ...)
// and text measuring (TextGenerator).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x;
		public float y;

		public Vector2 (float x, float y)
		{
			this.x = x;
			this.y = y;
		}


		public static Vector2 operator + (Vector2 a, Vector2 b) { return new Vector2 (a.x + b.x, a.y + b.y); }
		public static Vector2 operator - (Vector2 a, Vector2 b) { return new Vector2 (a.x - b.x, a.y - b.y); }
		public static Vector2 operator * (Vector2 a, float d) { return new Vector2 (a.x * d, a.y * d); }
		public static Vector2 operator * (float d, Vector2 a) { return new Vector2 (a.x * d, a.y * d); }
		/// <summary>
		/// Exact comparison, unlike Unity, whose == treats two Vector2 values within a tiny
		/// distance of each other as equal.
		/// </summary>
		public static bool operator == (Vector2 a, Vector2 b) { return a.x == b.x && a.y == b.y; }
		public static bool operator != (Vector2 a, Vector2 b) { return !(a == b); }
		public static implicit operator Vector3 (Vector2 v) { return new Vector3 (v.x, v.y, 0f); }
		public static implicit operator Vector2 (Vector3 v) { return new Vector2 (v.x, v.y); }

		public override bool Equals (object other) { return other is Vector2 v && this == v; }
		public override int GetHashCode () { return HashCode.Combine (x, y); }
		public override string ToString () { return string.Format (CultureInfo.InvariantCulture, "({0:F2}, {1:F2})", x, y); }
	}

	public struct Vector3
	{
		public float x;
		public float y;
		public float z;

		public Vector3 (float x, float y)
		{
			this.x = x;
			this.y = y;
			z = 0f;
		}

		public Vector3 (float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 zero { get { return new Vector3 (0f, 0f, 0f); } }
		public static Vector3 one { get { return new Vector3 (1f, 1f, 1f); } }

		public static Vector3 operator + (Vector3 a, Vector3 b) { return new Vector3 (a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator - (Vector3 a, Vector3 b) { return new Vector3 (a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator * (Vector3 a, float d) { return new Vector3 (a.x * d, a.y * d, a.z * d); }
		public static Vector3 operator * (float d, Vector3 a) { return new Vector3 (a.x * d, a.y * d, a.z * d); }
		/// <summary>
		/// Exact comparison, unlike Unity, whose Vector3 == is approximate.
		/// </summary>
		public static bool operator == (Vector3 a, Vector3 b) { return a.x == b.x && a.y == b.y && a.z == b.z; }
		public static bool operator != (Vector3 a, Vector3 b) { return !(a == b); }

		public override bool Equals (object other) { return other is Vector3 v && this == v; }
		public override int GetHashCode () { return HashCode.Combine (x, y, z); }
		public override string ToString () { return string.Format (CultureInfo.InvariantCulture, "({0:F2}, {1:F2}, {2:F2})", x, y, z); }
	}

	public struct Color
	{
		public float r;
		public float g;
		public float b;
		public float a;

		public Color (float r, float g, float b) : this (r, g, b, 1f)
		{
		}

		public Color (float r, float g, float b, float a)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public static Color white { get { return new Color (1f, 1f, 1f, 1f); } }

		/// <summary>
		/// Exact comparison, unlike Unity, whose Color == is approximate.
		/// </summary>
		public static bool operator == (Color x, Color y) { return x.r == y.r && x.g == y.g && x.b == y.b && x.a == y.a; }
		public static bool operator != (Color x, Color y) { return !(x == y); }

		public override bool Equals (object other) { return other is Color c && this == c; }
		public override int GetHashCode () { return HashCode.Combine (r, g, b, a); }
		public override string ToString () { return string.Format (CultureInfo.InvariantCulture, "RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a); }
	}

	public static class ColorUtility
	{
		/// <summary>
		/// Reads "#rrggbb", "#rrggbbaa", "#rgb" or "#rgba".
		/// </summary>
		public static bool TryParseHtmlString (string htmlString, out Color color)
		{
			color = new Color (0f, 0f, 0f, 0f);
			// Only the "#" hex forms are read in this stub; Unity also accepts color names such as
			// "red".
			if (htmlString == null || !htmlString.StartsWith ("#")) {
				return false;
			}
			string hex = htmlString.Substring (1);
			if (hex.Length == 3 || hex.Length == 4) {
				hex = string.Concat (hex.Select (ch => new string (ch, 2)));
			}
			if (hex.Length == 6) {
				hex += "ff";
			}
			if (hex.Length != 8 || !uint.TryParse (hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out uint value)) {
				return false;
			}
			color = new Color ((value >> 24) / 255f, ((value >> 16) & 0xff) / 255f, ((value >> 8) & 0xff) / 255f, (value & 0xff) / 255f);
			return true;
		}
	}

	public struct Rect
	{
		public float x;
		public float y;
		public float width;
		public float height;

		public Rect (float x, float y, float width, float height)
		{
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}

		public Vector2 size { get { return new Vector2 (width, height); } }
	}

	public static class Mathf
	{
		public static float Round (float f) { return (float)Math.Round (f); }
		public static int RoundToInt (float f) { return (int)Math.Round (f); }
		public static int CeilToInt (float f) { return (int)Math.Ceiling (f); }
		public static float Clamp (float value, float min, float max) { return value < min ? min : value > max ? max : value; }
		public static int Clamp (int value, int min, int max) { return value < min ? min : value > max ? max : value; }
		public static float Clamp01 (float value) { return Clamp (value, 0f, 1f); }
		public static float Pow (float f, float p) { return (float)Math.Pow (f, p); }
		public static float Sqrt (float f) { return (float)Math.Sqrt (f); }
	}

	/// <summary>
	/// Backed by System.Random; InitState gives a repeatable sequence.
	/// </summary>
	public static class Random
	{
		static System.Random random = new System.Random ();

		public static void InitState (int seed) { random = new System.Random (seed); }
		public static float value { get { return (float)random.NextDouble (); } }

		/// <summary>
		/// From min up to max, max excluded.
		/// </summary>
		public static int Range (int min, int max) { return min >= max ? min : random.Next (min, max); }

		public static float Range (float min, float max) { return min + (float)random.NextDouble () * (max - min); }
	}

	public enum RuntimePlatform
	{
		OSXEditor = 0,
		OSXPlayer = 1,
		WindowsPlayer = 2,
		WindowsEditor = 7,
		IPhonePlayer = 8,
		Android = 11,
		LinuxPlayer = 13,
		LinuxEditor = 16,
	}

	public enum SystemLanguage
	{
		English = 10,
		Japanese = 22,
		Unknown = 42,
	}

	public static class Application
	{
		/// <summary>
		/// Set by the host and the tests (the save folder).
		/// </summary>
		public static string persistentDataPath { get; set; } = Path.Combine (AppContext.BaseDirectory, "PersistentData");
		public static string streamingAssetsPath { get { return Path.Combine (AppContext.BaseDirectory, "StreamingAssets"); } }
		/// <summary>
		/// Fixed values in this stub: always Android, never the editor, and always Japanese, where
		/// Unity reports the running player.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static bool isEditor { get { return false; } }
		public static SystemLanguage systemLanguage { get { return SystemLanguage.Japanese; } }

		public static void OpenURL (string url)
		{
			Console.WriteLine ("[OpenURL] " + url);
		}
	}

	public static class SystemInfo
	{
		/// <summary>
		/// Fixed strings, where Unity reports the real device.
		/// </summary>
		public static string deviceModel { get { return "UnityEngine stand-in device"; } }
		public static string operatingSystem { get { return "UnityEngine stand-in OS"; } }
	}

	public static class Screen
	{
		/// <summary>
		/// A fixed portrait screen of 1080 by 1920, unlike Unity, which gives the current screen
		/// size.
		/// </summary>
		public static int width { get { return 1080; } }
		public static int height { get { return 1920; } }
	}

	public static class Debug
	{
		public static void Log (object message) { Console.WriteLine ("[Log] " + message); }
	}

	public static class Handheld
	{
		/// <summary>
		/// Empty bodies: no activity indicator is shown.
		/// </summary>
		public static void StartActivityIndicator () { }
		public static void StopActivityIndicator () { }
	}

	public static class ScreenCapture
	{
		// A 1x1 transparent PNG.
		static readonly byte[] blankPng = Convert.FromBase64String ("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAAC0lEQVR4nGNgAAIAAAUAAXpeqz8AAAAASUVORK5CYII=");

		/// <summary>
		/// Writes a blank PNG under persistentDataPath, as a device does with a bare file name.
		/// </summary>
		public static void CaptureScreenshot (string filename)
		{
			// The file is written at once and always holds the blank image, whereas Unity writes
			// the rendered frame after the frame ends.
			string path = Path.Combine (Application.persistentDataPath, filename);
			Directory.CreateDirectory (Path.GetDirectoryName (path));
			File.WriteAllBytes (path, blankPng);
			Console.WriteLine ("[CaptureScreenshot] " + path);
		}
	}

	public static class Resources
	{
		/// <summary>
		/// Sprites: one a file under Resources/path of the build output, in file name order, named
		/// by the file name without extension. Other types: none.
		/// </summary>
		public static T[] LoadAll<T> (string path) where T : Object
		{
			string folder = Path.Combine (AppContext.BaseDirectory, "Resources", path);
			// Only Sprite, or a type it derives from, yields anything here; Unity loads assets of
			// any type.
			if (!typeof(T).IsAssignableFrom (typeof(Sprite)) || !Directory.Exists (folder)) {
				return new T[0];
			}
			return Directory.GetFiles (folder)
				.Where (file => !Path.GetFileName (file).StartsWith (".") && Path.GetExtension (file) != ".meta")
				.OrderBy (file => Path.GetFileName (file), StringComparer.Ordinal)
				.Select (file => (T)(Object)new Sprite (Path.GetFileNameWithoutExtension (file)))
				.ToArray ();
		}
	}

	public struct LayerMask
	{
		public static int NameToLayer (string layerName)
		{
			// A fixed table, where Unity reads the project's layer names; an unknown name gives -1
			// in both.
			switch (layerName) {
			case "Default":
				return 0;
			case "UI":
				return 5;
			case "Baby":
				return 8;
			default:
				return -1;
			}
		}
	}

	public class Font : Object
	{
		public Font (string name)
		{
			this.name = name;
		}
	}

	public class Sprite : Object
	{
		public Sprite (string name)
		{
			this.name = name;
		}
	}

	public class AudioClip : Object
	{
		public AudioClip (string name)
		{
			this.name = name;
		}
	}

	/// <summary>
	/// Plays nothing; keeps what it was asked to play. oneShots lists every PlayOneShot.
	/// </summary>
	public class AudioSource : Behaviour
	{
		public AudioClip clip { get; set; }
		public bool loop { get; set; }
		public bool isPlaying { get; private set; }
		public List<AudioClip> oneShots = new List<AudioClip> ();

		public void Play () { isPlaying = true; }
		public void Stop () { isPlaying = false; }
		public void PlayOneShot (AudioClip clip) { oneShots.Add (clip); }
	}

	/// <summary>
	/// Keeps its bools; triggers lists every SetTrigger. Nothing is animated.
	/// </summary>
	public class Animator : Behaviour
	{
		Dictionary<string, bool> bools = new Dictionary<string, bool> ();
		public List<string> triggers = new List<string> ();

		public void SetBool (string name, bool value) { bools [name] = value; }
		public bool GetBool (string name) { return bools.TryGetValue (name, out bool value) && value; }
		public void SetTrigger (string name) { triggers.Add (name); }

		internal override void AfterClone () { bools = new Dictionary<string, bool> (bools); }
	}

	public class Camera : Behaviour
	{
		/// <summary>
		/// The Camera on the first active scene object tagged "MainCamera".
		/// </summary>
		public static Camera main {
			get {
				foreach (GameObject go in GameObject.FindGameObjectsWithTag ("MainCamera")) {
					Camera camera = go.GetComponent<Camera> ();
					if (camera != null) {
						return camera;
					}
				}
				return null;
			}
		}
	}

	public class FlareLayer : Behaviour
	{
	}

	public class GUILayer : Behaviour
	{
	}

	public class Light : Behaviour
	{
		public float intensity { get; set; } = 1f;
	}

	public class Canvas : Behaviour
	{
	}

	public struct TextGenerationSettings
	{
		public int fontSize;
		public bool resizeTextForBestFit;
		public int resizeTextMinSize;
		public int resizeTextMaxSize;
		public Vector2 generationExtents;
	}

	/// <summary>
	/// Measures text as if each character were fontSize wide and each line fontSize tall.
	/// </summary>
	public class TextGenerator
	{
		public int fontSizeUsedForBestFit { get; private set; }

		/// <summary>
		/// With best fit, finds the largest size from resizeTextMaxSize down to resizeTextMinSize
		/// at which the text, wrapped and broken at '\n', fits generationExtents (the minimum if
		/// none does); without, the size is settings.fontSize.
		/// </summary>
		public bool Populate (string str, TextGenerationSettings settings)
		{
			if (!settings.resizeTextForBestFit) {
				fontSizeUsedForBestFit = settings.fontSize;
				return true;
			}
			fontSizeUsedForBestFit = settings.resizeTextMinSize;
			for (int size = settings.resizeTextMaxSize; size >= settings.resizeTextMinSize; size--) {
				if (Fits (str ?? string.Empty, size, settings.generationExtents)) {
					fontSizeUsedForBestFit = size;
					break;
				}
			}
			return true;
		}

		static bool Fits (string text, int size, Vector2 extents)
		{
			if (size <= 0) {
				return true;
			}
			int perLine = (int)Math.Floor (extents.x / (double)size + 1e-6);
			long lines = 0;
			foreach (string line in text.Replace ("\r", string.Empty).Split ('\n')) {
				if (line.Length == 0) {
					lines++;
				} else if (perLine < 1) {
					return false;
				} else {
					lines += (line.Length + perLine - 1) / perLine;
				}
			}
			return lines * (double)size <= extents.y + 1e-6;
		}
	}
}
