using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// The typed commands of the host, shared with the tests. Each returns what it prints (lines
/// joined by "\n", empty for nothing); the stand-ins print their own lines as they go.
/// </summary>
public static class Commands
{
	static bool registered;

	/// <summary>
	/// Launches the game as a new process would: a clean engine, no data in memory, the save under
	/// saveFolder (made absolute and created), "Main" loaded and one frame run. CurrentState is
	/// left as it is.
	/// </summary>
	public static string Launch(string saveFolder)
	{
		Engine.Reset ();
		MainManager.created = false;
		DataManager.LoadData = null;
		Application.persistentDataPath = Path.GetFullPath (saveFolder);
		Directory.CreateDirectory (Application.persistentDataPath);
		if (!registered) {
			Scenes.Register ();
			registered = true;
		}
		SceneManager.LoadSceneAsync ("Main");
		return Frames (1);
	}

	/// <summary>
	/// One command line: "tap Class.Method [args]", "type TEXT", "wait SECONDS" or "show". Blank
	/// lines and lines starting with "#" do nothing.
	/// </summary>
	public static string Execute(string line)
	{
		line = line.Trim ();
		if (line.Length == 0 || line.StartsWith ("#")) {
			return string.Empty;
		}
		int space = line.IndexOf (' ');
		string command = space < 0 ? line : line.Substring (0, space);
		string rest = space < 0 ? string.Empty : line.Substring (space + 1).Trim ();
		float seconds;
		switch (command) {
		case "tap":
			return Tap (rest);
		case "type":
			return Type (rest);
		case "wait":
			if (!float.TryParse (rest, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds)) {
				return "usage: wait SECONDS";
			}
			return Wait (seconds);
		case "show":
			return Show ();
		default:
			return "unknown command: " + command + " (tap, type, wait, show)";
		}
	}

	/// <summary>
	/// Calls a public method of the first live component of that class on an object active in
	/// hierarchy (else on any live one), as its button would, then runs one frame. "null" passes
	/// null; missing arguments take the parameter defaults. A method that returns IEnumerator is
	/// started as a coroutine.
	/// </summary>
	public static string Tap(string rest)
	{
		string[] words = rest.Split ((char[])null, StringSplitOptions.RemoveEmptyEntries);
		int dot = words.Length > 0 ? words [0].LastIndexOf ('.') : -1;
		if (dot <= 0) {
			return "usage: tap Class.Method [args]";
		}
		string className = words [0].Substring (0, dot);
		string methodName = words [0].Substring (dot + 1);
		string[] args = words.Skip (1).ToArray ();
		System.Type type = FindType (className);
		if (type == null) {
			return "error: no component class " + className;
		}
		MethodInfo method = type.GetMethods (BindingFlags.Public | BindingFlags.Instance).FirstOrDefault (m => m.Name == methodName
			&& m.GetParameters ().Length >= args.Length && m.GetParameters ().Count (p => !p.IsOptional) <= args.Length);
		if (method == null) {
			return "error: no public method " + className + "." + methodName + " taking " + args.Length + " arguments";
		}
		Component target = FindComponent (type);
		if (target == null) {
			return "error: no live " + className;
		}
		string output;
		try {
			ParameterInfo[] parameters = method.GetParameters ();
			object[] values = new object[parameters.Length];
			for (int i = 0; i < parameters.Length; i++) {
				values [i] = i < args.Length ? Convert (args [i], parameters [i].ParameterType) : parameters [i].DefaultValue;
			}
			object returned = method.Invoke (target, values);
			if (returned is IEnumerator) {
				((MonoBehaviour)target).StartCoroutine ((IEnumerator)returned);
			}
			output = returned == null || returned is IEnumerator ? "ok" : "ok: " + returned;
		} catch (TargetInvocationException e) {
			output = Error (e.InnerException);
		} catch (Exception e) {
			output = Error (e);
		}
		return Join (output, Frames (1));
	}

	/// <summary>
	/// Types into the InputField that is active in hierarchy.
	/// </summary>
	public static string Type(string text)
	{
		foreach (GameObject go in Engine.Objects) {
			InputField field = go.GetComponent<InputField> ();
			if (field != null && go.activeInHierarchy) {
				field.text = text;
				return "ok";
			}
		}
		return "error: no active InputField";
	}

	/// <summary>
	/// Runs the player loop for that many seconds of game time, frame by frame, so that an
	/// exception thrown in one frame is printed and the next frames still run.
	/// </summary>
	public static string Wait(float seconds)
	{
		return Frames (Mathf.RoundToInt (seconds * 60f));
	}

	/// <summary>
	/// The panels and buttons that the player taps and that have no Text of their own: in Unity
	/// their art shows them, here show names them.
	/// </summary>
	static readonly string[] Tappable = {
		"StartConfigPanel", "StartButton", "InputField", "NameOK", "NextButton", "ResultTwitterShareButton",
		"ResultOtherShareButton", "ResultOkButton", "PreReviewPanel", "ReviewPanel", "ContactPanel"
	};

	/// <summary>
	/// The text of every Text active in hierarchy (empty ones left out), one a line as
	/// "object name: text", line breaks written as "\n"; a child named "Text…" gets its parent's
	/// name in front. Then "[Name]" for each tappable panel or button active in hierarchy.
	/// </summary>
	public static string Show()
	{
		List<string> lines = new List<string> ();
		foreach (GameObject go in Engine.Objects) {
			Text text = go.GetComponent<Text> ();
			if (text != null && !string.IsNullOrEmpty (text.text) && go.activeInHierarchy) {
				lines.Add (Name (go) + ": " + text.text.Replace ("\r", string.Empty).Replace ("\n", "\\n"));
			}
		}
		foreach (GameObject go in Engine.Objects) {
			if (Tappable.Contains (go.name) && go.GetComponent<Text> () == null && go.activeInHierarchy) {
				lines.Add ("[" + go.name + "]");
			}
		}
		return string.Join ("\n", lines);
	}

	/// <summary>
	/// Runs count frames; each exception that escapes a frame is printed, not thrown.
	/// </summary>
	public static string Frames(int count)
	{
		List<string> errors = new List<string> ();
		for (int i = 0; i < count; i++) {
			try {
				Engine.Step ();
			} catch (Exception e) {
				errors.Add (Error (e));
			}
		}
		return string.Join ("\n", errors);
	}

	static object Convert(string word, System.Type type)
	{
		if (word == "null") {
			return null;
		}
		if (type == typeof(string)) {
			return word;
		}
		if (type == typeof(string[])) {
			return word.Split (',');
		}
		if (type.IsEnum) {
			return Enum.Parse (type, word, true);
		}
		return System.Convert.ChangeType (word, type, CultureInfo.InvariantCulture);
	}

	static System.Type FindType(string name)
	{
		foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies ()) {
			System.Type[] types;
			try {
				types = assembly.GetTypes ();
			} catch (ReflectionTypeLoadException e) {
				types = e.Types.Where (t => t != null).ToArray ();
			}
			foreach (System.Type type in types) {
				if (type.Name == name && typeof(Component).IsAssignableFrom (type)) {
					return type;
				}
			}
		}
		return null;
	}

	static Component FindComponent(System.Type type)
	{
		MethodInfo getComponent = typeof(GameObject).GetMethods ().First (m => m.Name == "GetComponent" && m.IsGenericMethod && m.GetParameters ().Length == 0).MakeGenericMethod (type);
		Component fallback = null;
		foreach (GameObject go in Engine.Objects) {
			Component component = (Component)getComponent.Invoke (go, null);
			if (component == null) {
				continue;
			}
			if (go.activeInHierarchy) {
				return component;
			}
			if (fallback == null) {
				fallback = component;
			}
		}
		return fallback;
	}

	// A child named only "Text" is shown with its parent's name: "rareUp/Text".
	static string Name(GameObject go)
	{
		Transform parent = go.transform.parent;
		return go.name.StartsWith ("Text") && parent != null ? parent.name + "/" + go.name : go.name;
	}

	static string Error(Exception e)
	{
		if (e is TargetInvocationException && e.InnerException != null) {
			e = e.InnerException;
		}
		string where = e.StackTrace == null ? string.Empty : e.StackTrace.Split ('\n') [0].Trim ();
		return "error: " + e.GetType ().Name + ": " + e.Message + (where.Length > 0 ? " (" + where + ")" : string.Empty);
	}

	static string Join(string first, string second)
	{
		return second.Length == 0 ? first : first + "\n" + second;
	}
}
