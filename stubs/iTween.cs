// Stand-in for iTween (the tweening library), written for this project so that the game's scripts
// run on .NET without Unity: ValueTo, ScaleFrom, ScaleTo and MoveFrom with time, delay and the
// easings linear, easeInCubic, easeInOutBack and easeInCirc (any other name is linear). The player
// loop (UnityEngine.Engine) updates the tweens once a frame, after the coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public static class iTween
{
	enum Kind
	{
		Value,
		Scale,
		Move,
	}

	sealed class Tween
	{
		public GameObject target;
		public Kind kind;
		public Vector3 from;
		public Vector3 to;
		public bool fromCurrent;
		public float time;
		public float delay;
		public Func<float, float> ease;
		public string onUpdate;
		public GameObject onUpdateTarget;
		public string onComplete;
		public GameObject onCompleteTarget;
		public object onCompleteParams;
		public int frames;
		public bool begun;
	}

	static readonly List<Tween> tweens = new List<Tween> ();
	static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo> ();

	/// <summary>
	/// Name and value pairs.
	/// </summary>
	public static Hashtable Hash (params object[] args)
	{
		if (args.Length % 2 != 0) {
			throw new ArgumentException ("iTween.Hash needs name and value pairs.");
		}
		var table = new Hashtable (args.Length / 2);
		for (int i = 0; i < args.Length; i += 2) {
			table [args [i]] = args [i + 1];
		}
		return table;
	}

	/// <summary>
	/// Sends onupdate each frame the eased value from "from" to "to" (on every script of
	/// onupdatetarget, the target by default), then oncomplete once, with oncompleteparams.
	/// </summary>
	public static void ValueTo (GameObject target, Hashtable args)
	{
		Tween tween = Make (target, args, Kind.Value);
		tween.from = new Vector3 (Convert.ToSingle (Arg (args, "from")), 0f, 0f);
		tween.to = new Vector3 (Convert.ToSingle (Arg (args, "to")), 0f, 0f);
		tweens.Add (tween);
	}

	public static void ScaleFrom (GameObject target, Vector3 scale, float time)
	{
		ScaleFrom (target, Hash ("scale", scale, "time", time));
	}

	/// <summary>
	/// Sets localScale to "scale" at once and brings it back to what it was.
	/// </summary>
	public static void ScaleFrom (GameObject target, Hashtable args)
	{
		Tween tween = Make (target, args, Kind.Scale);
		tween.to = target.transform.localScale;
		tween.from = (Vector3)Arg (args, "scale");
		target.transform.localScale = tween.from;
		tweens.Add (tween);
	}

	public static void ScaleTo (GameObject target, Vector3 scale, float time)
	{
		ScaleTo (target, Hash ("scale", scale, "time", time));
	}

	/// <summary>
	/// Scales from the scale it has when the tween begins (after the delay) to "scale".
	/// </summary>
	public static void ScaleTo (GameObject target, Hashtable args)
	{
		Tween tween = Make (target, args, Kind.Scale);
		tween.fromCurrent = true;
		tween.to = (Vector3)Arg (args, "scale");
		tweens.Add (tween);
	}

	/// <summary>
	/// Puts the object at "position" at once and moves it back to where it was.
	/// </summary>
	public static void MoveFrom (GameObject target, Hashtable args)
	{
		Tween tween = Make (target, args, Kind.Move);
		tween.to = target.transform.position;
		tween.from = (Vector3)Arg (args, "position");
		target.transform.position = tween.from;
		tweens.Add (tween);
	}

	static Tween Make (GameObject target, Hashtable args, Kind kind)
	{
		if (target == null) {
			throw new ArgumentNullException (nameof(target));
		}
		object onUpdateTarget = Arg (args, "onupdatetarget");
		object onCompleteTarget = Arg (args, "oncompletetarget");
		return new Tween {
			target = target,
			kind = kind,
			time = Arg (args, "time") == null ? 1f : Convert.ToSingle (Arg (args, "time")),
			delay = Arg (args, "delay") == null ? 0f : Convert.ToSingle (Arg (args, "delay")),
			ease = Ease (Arg (args, "easetype")),
			onUpdate = (string)Arg (args, "onupdate"),
			onUpdateTarget = onUpdateTarget == null ? target : (GameObject)onUpdateTarget,
			onComplete = (string)Arg (args, "oncomplete"),
			onCompleteTarget = onCompleteTarget == null ? target : (GameObject)onCompleteTarget,
			onCompleteParams = Arg (args, "oncompleteparams"),
		};
	}

	// Keys as iTween reads them: case does not matter.
	static object Arg (Hashtable args, string key)
	{
		foreach (DictionaryEntry entry in args) {
			if (string.Equals (entry.Key as string, key, StringComparison.OrdinalIgnoreCase)) {
				return entry.Value;
			}
		}
		return null;
	}

	static Func<float, float> Ease (object name)
	{
		switch ((name == null ? string.Empty : name.ToString ()).ToLowerInvariant ()) {
		case "easeincubic":
			return t => t * t * t;
		case "easeincirc":
			return t => 1f - (float)Math.Sqrt (1f - t * t);
		case "easeinoutback":
			return t => {
				const float s = 1.70158f * 1.525f;
				float u = 2f * t;
				if (u < 1f) {
					return 0.5f * u * u * ((s + 1f) * u - s);
				}
				u -= 2f;
				return 0.5f * (u * u * ((s + 1f) * u + s) + 2f);
			};
		default:
			return t => t;
		}
	}

	/// <summary>
	/// One frame of every tween: a tween whose object is destroyed stops, one whose object is
	/// inactive waits. At its end a tween is exactly at its "to" value.
	/// </summary>
	internal static void UpdateTweens ()
	{
		foreach (Tween tween in tweens.ToArray ()) {
			try {
				Step (tween);
			} catch (Exception e) {
				tweens.Remove (tween);
				Engine.ReportError (e);
			}
		}
	}

	internal static void ClearTweens ()
	{
		tweens.Clear ();
	}

	static void Step (Tween tween)
	{
		if (!tween.target) {
			tweens.Remove (tween);
			return;
		}
		if (!tween.target.activeInHierarchy) {
			return;
		}
		double elapsed = tween.frames / 60.0 - tween.delay;
		tween.frames++;
		if (elapsed < -1e-6) {
			return;
		}
		if (!tween.begun) {
			tween.begun = true;
			if (tween.fromCurrent) {
				tween.from = tween.target.transform.localScale;
			}
		}
		bool end = tween.time <= 0f || elapsed / tween.time >= 1.0 - 1e-6;
		Vector3 value = end ? tween.to : tween.from + (tween.to - tween.from) * tween.ease ((float)(elapsed / tween.time));
		switch (tween.kind) {
		case Kind.Scale:
			tween.target.transform.localScale = value;
			break;
		case Kind.Move:
			tween.target.transform.position = value;
			break;
		default:
			if (tween.onUpdate != null) {
				SendMessage (tween.onUpdateTarget, tween.onUpdate, value.x);
			}
			break;
		}
		if (end) {
			tweens.Remove (tween);
			if (tween.onComplete != null) {
				SendMessage (tween.onCompleteTarget, tween.onComplete, tween.onCompleteParams);
			}
		}
	}

	// Like Unity's SendMessage: the method (any access, none or one parameter) on every script of
	// the object that has it.
	static void SendMessage (GameObject target, string methodName, object value)
	{
		if (!target) {
			return;
		}
		foreach (MonoBehaviour behaviour in target.GetComponents<MonoBehaviour> ()) {
			MethodInfo method = FindMethod (behaviour.GetType (), methodName);
			if (method == null || !behaviour) {
				continue;
			}
			ParameterInfo[] parameters = method.GetParameters ();
			object[] arguments = null;
			if (parameters.Length == 1) {
				Type type = parameters [0].ParameterType;
				object argument = value;
				if (argument == null) {
					argument = type.IsValueType ? Activator.CreateInstance (type) : null;
				} else if (!type.IsInstanceOfType (argument) && argument is IConvertible) {
					argument = Convert.ChangeType (argument, type);
				}
				arguments = new[] { argument };
			}
			method.Invoke (behaviour, BindingFlags.DoNotWrapExceptions, null, arguments, null);
		}
	}

	static MethodInfo FindMethod (Type type, string name)
	{
		string key = type.AssemblyQualifiedName + ":" + name;
		if (methods.TryGetValue (key, out MethodInfo found)) {
			return found;
		}
		const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		for (Type t = type; t != null && found == null; t = t.BaseType) {
			foreach (MethodInfo method in t.GetMethods (flags)) {
				if (method.Name == name && method.GetParameters ().Length <= 1) {
					found = method;
					break;
				}
			}
		}
		methods [key] = found;
		return found;
	}
}
