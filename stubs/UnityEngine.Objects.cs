// Stand-in for the Unity engine (UnityEngine), written for this project so that the game's scripts
// run on .NET without Unity: Object, GameObject, Component, Transform/RectTransform, Behaviour,
// MonoBehaviour and the inspector attributes. The player loop is in UnityEngine.Loop.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Base of everything the engine owns. A destroyed object compares equal to null and is false
	/// as a bool, as in Unity.
	/// </summary>
	public class Object
	{
		string objectName = string.Empty;
		internal bool destroyed;

		public string name {
			get { return GetName (); }
			set { SetName (value); }
		}

		internal virtual string GetName () { return objectName; }
		internal virtual void SetName (string value) { objectName = value; }
		internal virtual bool IsAlive { get { return !destroyed; } }

		static bool IsNull (Object o) { return o is null || !o.IsAlive; }

		public static implicit operator bool (Object o) { return !IsNull (o); }

		public static bool operator == (Object a, Object b)
		{
			bool aNull = IsNull (a), bNull = IsNull (b);
			if (aNull || bNull) {
				return aNull && bNull;
			}
			return ReferenceEquals (a, b);
		}

		public static bool operator != (Object a, Object b) { return !(a == b); }

		public override bool Equals (object other)
		{
			if (other is null) {
				return !IsAlive;
			}
			return other is Object o && this == o;
		}

		public override int GetHashCode () { return base.GetHashCode (); }

		public override string ToString () { return name + " (" + GetType ().FullName + ")"; }

		public static T Instantiate<T> (T original) where T : Object
		{
			return Instantiate (original, null);
		}

		/// <summary>
		/// A deep copy: new objects for the whole tree of the original's GameObject, each component
		/// cloned, and references into the copied tree pointed at the copies. Given a component,
		/// the copy's component is returned.
		/// </summary>
		public static T Instantiate<T> (T original, Transform parent) where T : Object
		{
			if (IsNull (original)) {
				throw new ArgumentException ("The Object you want to instantiate is null.");
			}
			GameObject source = original as GameObject;
			if (source is null && original is Component component) {
				source = component.gameObject;
			}
			if (source is null) {
				Object copy = (Object)original.MemberwiseClone ();
				copy.name = original.name + "(Clone)";
				return (T)copy;
			}
			var map = new Dictionary<Object, Object> (ReferenceEqualityComparer.Instance);
			var made = new List<KeyValuePair<GameObject, GameObject>> ();
			GameObject root = CopyNode (source, parent, map, made);
			root.name = source.name + "(Clone)";
			var clones = new List<Component> ();
			foreach (var pair in made) {
				foreach (Component c in pair.Key.components) {
					if (c is Transform || c.destroyed) {
						continue;
					}
					Component clone = (Component)c.MemberwiseClone ();
					clone.go = pair.Value;
					clone.destroyed = false;
					pair.Value.components.Add (clone);
					map [c] = clone;
					clones.Add (clone);
				}
			}
			foreach (Component clone in clones) {
				RemapFields (clone, map);
				clone.AfterClone ();
				if (clone is MonoBehaviour behaviour) {
					behaviour.awoken = false;
					behaviour.started = false;
					Engine.behaviours.Add (behaviour);
				}
			}
			Engine.AwakeTree (root);
			return (T)map [original];
		}

		static GameObject CopyNode (GameObject source, Transform parent, Dictionary<Object, Object> map, List<KeyValuePair<GameObject, GameObject>> made)
		{
			GameObject copy = new GameObject (source.name);
			copy.tag = source.tag;
			copy.layer = source.layer;
			copy.activeFlag = source.activeSelf;
			copy.rect.CopyValues (source.rect);
			if (parent != null) {
				copy.rect.Attach (parent);
			}
			map [source] = copy;
			map [source.rect] = copy.rect;
			made.Add (new KeyValuePair<GameObject, GameObject> (source, copy));
			foreach (Transform child in source.rect.children.ToArray ()) {
				CopyNode (child.gameObject, copy.rect, map, made);
			}
			return copy;
		}

		static void RemapFields (object target, Dictionary<Object, Object> map)
		{
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			for (Type type = target.GetType (); type != null && type != typeof(Object); type = type.BaseType) {
				foreach (FieldInfo field in type.GetFields (flags)) {
					object value = field.GetValue (target);
					if (value is Object o) {
						if (map.TryGetValue (o, out Object mapped)) {
							field.SetValue (target, mapped);
						}
					} else if (value is Array array && array.Rank == 1) {
						Array copy = (Array)array.Clone ();
						for (int i = 0; i < copy.Length; i++) {
							if (copy.GetValue (i) is Object item && map.TryGetValue (item, out Object mappedItem)) {
								copy.SetValue (mappedItem, i);
							}
						}
						field.SetValue (target, copy);
					} else if (value is IList list && value.GetType ().IsGenericType && value.GetType ().GetGenericTypeDefinition () == typeof(List<>)) {
						IList copy = (IList)Activator.CreateInstance (value.GetType ());
						foreach (object item in list) {
							copy.Add (item is Object io && map.TryGetValue (io, out Object mappedItem) ? mappedItem : item);
						}
						field.SetValue (target, copy);
					}
				}
			}
		}

		/// <summary>
		/// Done at the end of the frame: a GameObject with its children, or a single component.
		/// </summary>
		public static void Destroy (Object obj)
		{
			if (!IsNull (obj)) {
				Engine.pendingDestroys.Add (obj);
			}
		}

		/// <summary>
		/// Keeps the root of the object's hierarchy through scene loads.
		/// </summary>
		public static void DontDestroyOnLoad (Object target)
		{
			GameObject go = target as GameObject;
			if (go is null && target is Component component) {
				go = component.gameObject;
			}
			if (IsNull (go)) {
				return;
			}
			go.transform.root.gameObject.keepOnLoad = true;
		}

		/// <summary>
		/// Components of type T on active scene objects, in creation order.
		/// </summary>
		public static T[] FindObjectsOfType<T> () where T : Object
		{
			var found = new List<T> ();
			foreach (GameObject go in Engine.objects) {
				if (!go.InScene || !go.activeInHierarchy) {
					continue;
				}
				if (go is T self) {
					found.Add (self);
				}
				foreach (Component c in go.components) {
					if (c is T t && c.IsAlive) {
						found.Add (t);
					}
				}
			}
			return found.ToArray ();
		}

		public static T FindObjectOfType<T> () where T : Object
		{
			T[] all = FindObjectsOfType<T> ();
			return all.Length > 0 ? all [0] : null;
		}
	}

	/// <summary>
	/// A scene object. Its transform is always a RectTransform.
	/// </summary>
	public sealed class GameObject : Object
	{
		string objectName;
		internal readonly List<Component> components = new List<Component> ();
		internal readonly RectTransform rect;
		internal bool activeFlag = true;
		internal bool assetRoot;
		internal bool keepOnLoad;

		public string tag { get; set; } = "Untagged";
		public int layer { get; set; }

		public GameObject () : this ("New Game Object")
		{
		}

		public GameObject (string name)
		{
			objectName = name;
			rect = new RectTransform ();
			rect.go = this;
			components.Add (rect);
			Engine.objects.Add (this);
		}

		internal override string GetName () { return objectName; }
		internal override void SetName (string value) { objectName = value; }

		/// <summary>
		/// True when alive and its root was not made by Engine.Prefab.
		/// </summary>
		internal bool InScene { get { return !destroyed && !rect.root.gameObject.assetRoot; } }

		public GameObject gameObject { get { return this; } }
		public Transform transform { get { return rect; } }
		public bool activeSelf { get { return activeFlag; } }

		public bool activeInHierarchy {
			get {
				return !destroyed && activeFlag && (rect.parentTransform is null || rect.parentTransform.gameObject.activeInHierarchy);
			}
		}

		public void SetActive (bool value)
		{
			if (activeFlag == value) {
				return;
			}
			activeFlag = value;
			if (value) {
				Engine.AwakeTree (this);
			}
		}

		public T GetComponent<T> ()
		{
			foreach (Component c in components) {
				if (c is T t && !c.destroyed) {
					return t;
				}
			}
			return default(T);
		}

		public Component GetComponent (Type type)
		{
			foreach (Component c in components) {
				if (type.IsInstanceOfType (c) && !c.destroyed) {
					return c;
				}
			}
			return null;
		}

		public T[] GetComponents<T> ()
		{
			var found = new List<T> ();
			foreach (Component c in components) {
				if (c is T t && !c.destroyed) {
					found.Add (t);
				}
			}
			return found.ToArray ();
		}

		/// <summary>
		/// Looks on this object first, then depth first through the children, skipping inactive
		/// children (and what is under them) unless includeInactive.
		/// </summary>
		public T GetComponentInChildren<T> (bool includeInactive = false)
		{
			T found = GetComponent<T> ();
			if (found != null) {
				return found;
			}
			foreach (Transform child in rect.children) {
				if (!includeInactive && !child.gameObject.activeSelf) {
					continue;
				}
				found = child.gameObject.GetComponentInChildren<T> (includeInactive);
				if (found != null) {
					return found;
				}
			}
			return default(T);
		}

		/// <summary>
		/// Looks on this object, then on each parent up to the root.
		/// </summary>
		public T GetComponentInParent<T> ()
		{
			for (Transform t = rect; t != null; t = t.parentTransform) {
				T found = t.gameObject.GetComponent<T> ();
				if (found != null) {
					return found;
				}
			}
			return default(T);
		}

		public T AddComponent<T> () where T : Component
		{
			return (T)AddComponent (typeof(T));
		}

		/// <summary>
		/// Awake runs at once when the object is in the scene and active in the hierarchy.
		/// </summary>
		public Component AddComponent (Type type)
		{
			if (typeof(Transform).IsAssignableFrom (type)) {
				return rect;
			}
			Component c = (Component)Activator.CreateInstance (type, true);
			c.go = this;
			components.Add (c);
			if (c is MonoBehaviour behaviour) {
				Engine.behaviours.Add (behaviour);
				Engine.TryAwake (behaviour);
			}
			return c;
		}

		/// <summary>
		/// An active scene object by name, or by a path "a/b" of names from parent to child (a
		/// leading "/" ties the first name to a root).
		/// </summary>
		public static GameObject Find (string name)
		{
			bool fromRoot = name.StartsWith ("/");
			string[] parts = name.Trim ('/').Split ('/');
			foreach (GameObject go in Engine.objects) {
				if (!go.InScene || !go.activeInHierarchy || go.name != parts [parts.Length - 1]) {
					continue;
				}
				Transform t = go.rect;
				bool match = true;
				for (int i = parts.Length - 2; i >= 0 && match; i--) {
					t = t.parentTransform;
					match = t != null && t.gameObject.name == parts [i];
				}
				if (match && (!fromRoot || t.parentTransform is null)) {
					return go;
				}
			}
			return null;
		}

		public static GameObject FindGameObjectWithTag (string tag)
		{
			GameObject[] all = FindGameObjectsWithTag (tag);
			return all.Length > 0 ? all [0] : null;
		}

		public static GameObject[] FindGameObjectsWithTag (string tag)
		{
			var found = new List<GameObject> ();
			foreach (GameObject go in Engine.objects) {
				if (go.InScene && go.activeInHierarchy && go.tag == tag) {
					found.Add (go);
				}
			}
			return found.ToArray ();
		}
	}

	/// <summary>
	/// Something attached to a GameObject. Its name and tag are the object's.
	/// </summary>
	public class Component : Object
	{
		internal GameObject go;

		internal override string GetName () { return go is null ? string.Empty : go.name; }
		internal override void SetName (string value) { go.name = value; }
		internal override bool IsAlive { get { return !destroyed && !(go is null) && !go.destroyed; } }

		/// <summary>
		/// Called on a clone made by Instantiate, after its fields are remapped.
		/// </summary>
		internal virtual void AfterClone ()
		{
		}

		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go.transform; } }

		public string tag {
			get { return go.tag; }
			set { go.tag = value; }
		}

		public T GetComponent<T> () { return go.GetComponent<T> (); }
		public Component GetComponent (Type type) { return go.GetComponent (type); }
		public T[] GetComponents<T> () { return go.GetComponents<T> (); }
		public T GetComponentInChildren<T> (bool includeInactive = false) { return go.GetComponentInChildren<T> (includeInactive); }
		public T GetComponentInParent<T> () { return go.GetComponentInParent<T> (); }
	}

	/// <summary>
	/// Position in the hierarchy. position is the same as localPosition here (no world space).
	/// Enumerating a transform gives its children.
	/// </summary>
	public class Transform : Component, IEnumerable
	{
		internal Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform> ();

		internal Transform ()
		{
		}

		public Vector3 localPosition { get; set; }
		public Vector3 localScale { get; set; } = Vector3.one;

		public Vector3 position {
			get { return localPosition; }
			set { localPosition = value; }
		}

		public Transform parent {
			get { return parentTransform; }
			set { SetParent (value); }
		}

		public Transform root {
			get {
				Transform t = this;
				while (!(t.parentTransform is null)) {
					t = t.parentTransform;
				}
				return t;
			}
		}

		public int childCount { get { return children.Count; } }

		public Transform GetChild (int index) { return children [index]; }

		/// <summary>
		/// Awake runs for behaviours that this puts into the scene, active.
		/// </summary>
		public void SetParent (Transform parent, bool worldPositionStays = true)
		{
			for (Transform t = parent; !(t is null); t = t.parentTransform) {
				if (ReferenceEquals (t, this)) {
					throw new InvalidOperationException ("Cannot make " + name + " a child of itself.");
				}
			}
			Attach (parent);
			Engine.AwakeTree (gameObject);
		}

		internal void Attach (Transform parent)
		{
			if (!(parentTransform is null)) {
				parentTransform.children.Remove (this);
			}
			parentTransform = parent;
			if (!(parent is null)) {
				parent.children.Add (this);
			}
		}

		/// <summary>
		/// A child by name, or a path "a/b" of names below this one; inactive children count.
		/// </summary>
		public Transform Find (string path)
		{
			Transform t = this;
			foreach (string part in path.Split ('/')) {
				Transform next = null;
				foreach (Transform child in t.children) {
					if (child.gameObject.name == part) {
						next = child;
						break;
					}
				}
				if (next is null) {
					return null;
				}
				t = next;
			}
			return t;
		}

		public void SetAsLastSibling ()
		{
			if (!(parentTransform is null)) {
				parentTransform.children.Remove (this);
				parentTransform.children.Add (this);
			}
		}

		public IEnumerator GetEnumerator () { return children.ToArray ().GetEnumerator (); }

		internal virtual void CopyValues (Transform source)
		{
			localPosition = source.localPosition;
			localScale = source.localScale;
		}
	}

	/// <summary>
	/// The UI layout of a transform. rect is sizeDelta plus, for stretched anchors, the parent's
	/// size times (anchorMax - anchorMin); a root's rect is the screen.
	/// </summary>
	public sealed class RectTransform : Transform
	{
		internal RectTransform ()
		{
		}

		public Vector2 anchoredPosition { get; set; }
		public Vector2 anchorMin { get; set; } = new Vector2 (0.5f, 0.5f);
		public Vector2 anchorMax { get; set; } = new Vector2 (0.5f, 0.5f);
		public Vector2 sizeDelta { get; set; } = new Vector2 (100f, 100f);

		public Rect rect {
			get {
				Vector2 size;
				if (parentTransform is RectTransform parentRect) {
					Vector2 parentSize = parentRect.rect.size;
					size = new Vector2 (sizeDelta.x + parentSize.x * (anchorMax.x - anchorMin.x),
						sizeDelta.y + parentSize.y * (anchorMax.y - anchorMin.y));
				} else {
					size = new Vector2 (Screen.width, Screen.height);
				}
				return new Rect (-0.5f * size.x, -0.5f * size.y, size.x, size.y);
			}
		}

		internal override void CopyValues (Transform source)
		{
			base.CopyValues (source);
			RectTransform r = (RectTransform)source;
			anchoredPosition = r.anchoredPosition;
			anchorMin = r.anchorMin;
			anchorMax = r.anchorMax;
			sizeDelta = r.sizeDelta;
		}
	}

	public class Behaviour : Component
	{
		public bool enabled { get; set; } = true;
	}

	/// <summary>
	/// A script. Awake, Start and Update (any access) are called by the player loop; coroutines
	/// run there too (see Engine).
	/// </summary>
	public class MonoBehaviour : Behaviour
	{
		internal bool awoken;
		internal bool started;

		/// <summary>
		/// Runs the routine at once up to its first yield.
		/// </summary>
		public Coroutine StartCoroutine (IEnumerator routine)
		{
			return Engine.StartCoroutine (this, routine);
		}
	}

	[AttributeUsage (AttributeTargets.Field)]
	public sealed class SerializeField : Attribute
	{
	}

	[AttributeUsage (AttributeTargets.Field)]
	public sealed class RangeAttribute : Attribute
	{
		public readonly float min;
		public readonly float max;

		public RangeAttribute (float min, float max)
		{
			this.min = min;
			this.max = max;
		}
	}
}
