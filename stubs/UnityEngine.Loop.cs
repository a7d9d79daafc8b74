// Stand-in for the Unity engine (UnityEngine, UnityEngine.SceneManagement), written for this
// project so that the game's scripts run on .NET without Unity: the player loop (Engine), virtual
// time, coroutines and their yield instructions, and scene loading through registered builders.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
	/// <summary>
	/// Runs the player loop in frames of exactly 1/60 s of virtual time. Each frame: pending scene
	/// loads, Start for behaviours that have not started (in creation order, until no new ones),
	/// Update, coroutines, iTween, then the deferred destroys. An exception thrown by a script
	/// during a frame is thrown again from Step once the frame is finished.
	/// </summary>
	public static class Engine
	{
		internal static readonly List<GameObject> objects = new List<GameObject> ();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour> ();
		static readonly List<Coroutine> coroutines = new List<Coroutine> ();
		internal static readonly List<Object> pendingDestroys = new List<Object> ();
		internal static readonly List<AsyncOperation> pendingLoads = new List<AsyncOperation> ();
		static readonly Dictionary<string, MethodInfo> messages = new Dictionary<string, MethodInfo> ();
		internal static int frame;
		static Exception frameError;

		/// <summary>
		/// Every live scene object (active or not, no assets), in creation order.
		/// </summary>
		public static IEnumerable<GameObject> Objects {
			get { return objects.Where (go => go.InScene).ToList (); }
		}

		/// <summary>
		/// Runs frames until the given virtual time has passed.
		/// </summary>
		public static void Run (float seconds)
		{
			int frames = (int)Math.Ceiling (seconds * 60.0 - 1e-3);
			for (int i = 0; i < frames; i++) {
				Step ();
			}
		}

		public static void Step ()
		{
			frame++;
			LoadScenes ();
			StartBehaviours ();
			UpdateBehaviours ();
			ResumeCoroutines ();
			Guard (global::iTween.UpdateTweens);
			DestroyDue ();
			if (frameError != null) {
				Exception error = frameError;
				frameError = null;
				ExceptionDispatchInfo.Capture (error).Throw ();
			}
		}

		/// <summary>
		/// Destroys every object at once (kept or not, assets too) and clears coroutines, tweens,
		/// pending loads and destroys; time goes back to 0. Registered builders stay.
		/// </summary>
		public static void Reset ()
		{
			foreach (GameObject go in objects.ToArray ()) {
				if (go.transform.parent is null) {
					DestroyNow (go);
				}
			}
			objects.Clear ();
			behaviours.Clear ();
			foreach (Coroutine co in coroutines) {
				co.done = true;
			}
			coroutines.Clear ();
			pendingDestroys.Clear ();
			pendingLoads.Clear ();
			global::iTween.ClearTweens ();
			frame = 0;
			frameError = null;
		}

		/// <summary>
		/// A new GameObject that is an asset: never in the scene, so never found, never destroyed
		/// by a scene load, and its behaviours get no Awake, Start or coroutines. What is parented
		/// under it is an asset too. Instantiate gives a scene copy.
		/// </summary>
		public static GameObject Prefab (string name)
		{
			GameObject go = new GameObject (name);
			go.assetRoot = true;
			return go;
		}

		internal static void Guard (Action action)
		{
			try {
				action ();
			} catch (Exception e) {
				ReportError (e);
			}
		}

		/// <summary>
		/// Keeps the frame's first exception for Step to throw; later ones are printed.
		/// </summary>
		internal static void ReportError (Exception e)
		{
			if (frameError == null) {
				frameError = e;
			} else {
				Console.Error.WriteLine ("[Exception] " + e);
			}
		}

		// Messages (Awake, Start, Update) of any access, declared by the script's own classes.
		static MethodInfo FindMessage (Type type, string name)
		{
			string key = type.AssemblyQualifiedName + ":" + name;
			if (messages.TryGetValue (key, out MethodInfo found)) {
				return found;
			}
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType) {
				found = t.GetMethod (name, flags, null, Type.EmptyTypes, null);
				if (found != null) {
					break;
				}
			}
			messages [key] = found;
			return found;
		}

		static void SendMessage (MonoBehaviour behaviour, string name)
		{
			MethodInfo method = FindMessage (behaviour.GetType (), name);
			if (method == null) {
				return;
			}
			object result = method.Invoke (behaviour, BindingFlags.DoNotWrapExceptions, null, null, null);
			if (result is IEnumerator routine) {
				behaviour.StartCoroutine (routine);
			}
		}

		internal static void TryAwake (MonoBehaviour behaviour)
		{
			if (behaviour.awoken || !behaviour.IsAlive || !behaviour.gameObject.InScene || !behaviour.gameObject.activeInHierarchy) {
				return;
			}
			behaviour.awoken = true;
			SendMessage (behaviour, "Awake");
		}

		/// <summary>
		/// Awake for each behaviour of the tree that is now in the scene and active.
		/// </summary>
		internal static void AwakeTree (GameObject root)
		{
			if (!root.InScene || !root.activeInHierarchy) {
				return;
			}
			var found = new List<MonoBehaviour> ();
			CollectBehaviours (root, found);
			foreach (MonoBehaviour behaviour in found) {
				TryAwake (behaviour);
			}
		}

		static void CollectBehaviours (GameObject go, List<MonoBehaviour> found)
		{
			foreach (Component c in go.components) {
				if (c is MonoBehaviour behaviour && !behaviour.awoken) {
					found.Add (behaviour);
				}
			}
			foreach (Transform child in go.transform) {
				if (child.gameObject.activeSelf) {
					CollectBehaviours (child.gameObject, found);
				}
			}
		}

		static bool Runs (MonoBehaviour b)
		{
			return b.IsAlive && b.enabled && b.gameObject.activeInHierarchy && b.gameObject.InScene;
		}

		static void LoadScenes ()
		{
			foreach (AsyncOperation load in pendingLoads.ToArray ()) {
				if (!load.allowSceneActivation) {
					load.progress = 0.9f;
					continue;
				}
				pendingLoads.Remove (load);
				foreach (GameObject go in objects.ToArray ()) {
					if (go.InScene && go.transform.parent is null && !go.keepOnLoad) {
						DestroyNow (go);
					}
				}
				Guard (SceneManagement.SceneManager.BuilderFor (load.sceneName));
				load.progress = 1f;
				load.isDone = true;
			}
		}

		static void StartBehaviours ()
		{
			while (true) {
				MonoBehaviour[] due = behaviours.Where (b => !b.started && b.awoken && Runs (b)).ToArray ();
				if (due.Length == 0) {
					return;
				}
				foreach (MonoBehaviour behaviour in due) {
					if (behaviour.started || !Runs (behaviour)) {
						continue;
					}
					behaviour.started = true;
					Guard (() => SendMessage (behaviour, "Start"));
				}
			}
		}

		static void UpdateBehaviours ()
		{
			foreach (MonoBehaviour behaviour in behaviours.ToArray ()) {
				if (behaviour.started && Runs (behaviour) && FindMessage (behaviour.GetType (), "Update") != null) {
					Guard (() => SendMessage (behaviour, "Update"));
				}
			}
		}

		internal static Coroutine StartCoroutine (MonoBehaviour owner, IEnumerator routine)
		{
			if (routine == null) {
				throw new ArgumentNullException (nameof(routine));
			}
			var co = new Coroutine { owner = owner, routine = routine };
			coroutines.Add (co);
			Advance (co);
			return co;
		}

		// Runs the routine to its next yield and records what it waits for. A nested routine is
		// started at once; a finished one lets its waiters go on at once.
		static void Advance (Coroutine co)
		{
			while (!co.done) {
				if (!co.owner.IsAlive) {
					Finish (co, false);
					return;
				}
				bool more;
				try {
					more = co.routine.MoveNext ();
				} catch {
					Finish (co, false);
					throw;
				}
				if (!more) {
					Finish (co, true);
					return;
				}
				object current = co.routine.Current;
				co.yieldFrame = frame;
				co.waitingOnChild = false;
				if (current is IEnumerator nested) {
					current = StartCoroutine (co.owner, nested);
				}
				co.waitingFor = current;
				if (current is Coroutine child) {
					if (child.done) {
						continue;
					}
					child.waiters.Add (co);
					co.waitingOnChild = true;
				}
				return;
			}
		}

		static void Finish (Coroutine co, bool resumeWaiters)
		{
			co.done = true;
			coroutines.Remove (co);
			foreach (Coroutine waiter in co.waiters.ToArray ()) {
				if (waiter.done) {
					continue;
				}
				waiter.waitingOnChild = false;
				waiter.waitingFor = null;
				if (resumeWaiters) {
					Advance (waiter);
				}
			}
			co.waiters.Clear ();
		}

		static bool Ready (Coroutine co)
		{
			if (co.waitingFor is WaitForSeconds wait) {
				return (frame - co.yieldFrame) / 60.0 >= wait.seconds - 1e-5;
			}
			if (co.waitingFor is AsyncOperation load) {
				return load.isDone;
			}
			return true;
		}

		static void ResumeCoroutines ()
		{
			foreach (Coroutine co in coroutines.ToArray ()) {
				if (co.done) {
					continue;
				}
				if (!co.owner.IsAlive) {
					Finish (co, false);
					continue;
				}
				if (co.yieldFrame >= frame || co.waitingOnChild || !Ready (co)) {
					continue;
				}
				Guard (() => Advance (co));
			}
		}

		static void DestroyDue ()
		{
			Object[] due = pendingDestroys.ToArray ();
			pendingDestroys.Clear ();
			foreach (Object obj in due) {
				DestroyNow (obj);
			}
		}

		internal static void DestroyNow (Object obj)
		{
			if (obj.destroyed) {
				return;
			}
			if (obj is GameObject go) {
				go.transform.Attach (null);
				MarkDestroyed (go);
			} else if (obj is Transform) {
				Console.Error.WriteLine ("[Error] Can't destroy the Transform of " + obj.name + "; destroy its GameObject.");
			} else if (obj is Component c) {
				c.destroyed = true;
				if (!(c.go is null)) {
					c.go.components.Remove (c);
				}
				if (c is MonoBehaviour behaviour) {
					behaviours.Remove (behaviour);
				}
			} else {
				obj.destroyed = true;
			}
		}

		static void MarkDestroyed (GameObject go)
		{
			go.destroyed = true;
			objects.Remove (go);
			foreach (Component c in go.components) {
				c.destroyed = true;
				if (c is MonoBehaviour behaviour) {
					behaviours.Remove (behaviour);
				}
			}
			foreach (Transform child in go.transform) {
				MarkDestroyed (child.gameObject);
			}
		}
	}

	/// <summary>
	/// Virtual time: frame count times 1/60 s.
	/// </summary>
	public static class Time
	{
		public static float time { get { return (float)(Engine.frame / 60.0); } }
	}

	public class YieldInstruction
	{
	}

	/// <summary>
	/// A running coroutine; yield it to wait for its end.
	/// </summary>
	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal object waitingFor;
		internal int yieldFrame;
		internal bool waitingOnChild;
		internal bool done;
		internal readonly List<Coroutine> waiters = new List<Coroutine> ();

		internal Coroutine ()
		{
		}
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;

		public WaitForSeconds (float seconds)
		{
			this.seconds = seconds;
		}
	}

	/// <summary>
	/// A yield instruction written as a routine: it waits while keepWaiting.
	/// </summary>
	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext () { return keepWaiting; }
		public virtual void Reset () { }
	}

	public sealed class WaitUntil : CustomYieldInstruction
	{
		readonly Func<bool> predicate;

		public WaitUntil (Func<bool> predicate)
		{
			this.predicate = predicate;
		}

		public override bool keepWaiting { get { return !predicate (); } }
	}

	/// <summary>
	/// A scene load: done at the start of the next frame once allowSceneActivation is true.
	/// </summary>
	public class AsyncOperation : YieldInstruction
	{
		internal readonly string sceneName;

		internal AsyncOperation (string sceneName)
		{
			this.sceneName = sceneName;
		}

		public bool allowSceneActivation { get; set; } = true;
		public bool isDone { get; internal set; }
		public float progress { get; internal set; }
	}
}

namespace UnityEngine.SceneManagement
{
	/// <summary>
	/// Scenes are built by code: the host registers a builder for each scene name. A load destroys
	/// every root object not kept by DontDestroyOnLoad, then runs the builder.
	/// </summary>
	public static class SceneManager
	{
		static readonly Dictionary<string, Action> builders = new Dictionary<string, Action> ();

		public static void RegisterBuilder (string sceneName, Action builder)
		{
			builders [sceneName] = builder;
		}

		internal static Action BuilderFor (string sceneName)
		{
			return builders [sceneName];
		}

		public static AsyncOperation LoadSceneAsync (string sceneName)
		{
			if (!builders.ContainsKey (sceneName)) {
				throw new ArgumentException ("Scene '" + sceneName + "' couldn't be loaded: no builder is registered for it.");
			}
			var load = new AsyncOperation (sceneName);
			Engine.pendingLoads.Add (load);
			return load;
		}
	}
}
