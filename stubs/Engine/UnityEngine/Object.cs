// Stand-in for UnityEngine's object model (Object, GameObject, Component, Behaviour, MonoBehaviour, Transform):
// the members src/ calls, with Unity's activation, destruction and coroutine rules, run by the stand-in player.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		string objName;
		internal bool destroyed;
		public virtual string name { get { return objName; } set { objName = value; } }

		public static bool operator ==(Object a, Object b)
		{
			bool an = ReferenceEquals(a, null) || a.destroyed, bn = ReferenceEquals(b, null) || b.destroyed;
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return o != null; }
		public override bool Equals(object o) { return o is Object ob ? this == ob : (o == null && this == null); }
		public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }
		public override string ToString() { return name + " (" + GetType().Name + ")"; }

		public static Object Instantiate(Object original) { return Instantiate(original, Vector3.zero, Quaternion.identity, false); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Instantiate(original, position, rotation, true); }
		public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }

		static Object Instantiate(Object original, Vector3 position, Quaternion rotation, bool place)
		{
			GameObject source = original is Component c ? c.gameObject : (GameObject)original;
			GameObject copy = source.Clone(null);
			copy.name = source.name + "(Clone)";
			if (place) { copy.transform.position = position; copy.transform.rotation = rotation; }
			copy.Enter();
			if (original is Component oc) return copy.components[source.components.IndexOf(oc)];
			return copy;
		}

		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t)
		{
			if (obj == null) return;
			if (t <= 0) Player.EndOfFrame(() => obj.DestroyNow());
			else Player.Later(t, () => obj.DestroyNow());
		}
		public static void DestroyImmediate(Object obj) { if (obj != null) obj.DestroyNow(); }

		internal virtual void DestroyNow() { destroyed = true; }

		/// <summary>
		/// A target that is not a root marks its whole root as kept here, unlike Unity, which only
		/// accepts root objects (or components on them) and otherwise warns and keeps nothing.
		/// </summary>
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target is Component c ? c.gameObject : target as GameObject;
			if (go != null) go.transform.root.gameObject.keep = true;
		}

		public static T FindObjectOfType<T>() where T : Object { return FindObjectsOfType<T>().FirstOrDefault(); }
		public static T[] FindObjectsOfType<T>() where T : Object
		{
			var r = new List<T>();
			foreach (GameObject go in Player.Live())
			{
				if (!go.activeInHierarchy) continue;
				if (go is T g) r.Add(g);
				foreach (Component c in go.components) if (c is T t && (!(c is Behaviour b) || b.enabled)) r.Add(t);
			}
			return r.ToArray();
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelfFlag = true, keep, asset, entered;
		internal Transform tf;
		public string tag = "Untagged";
		public int layer;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, true) { Enter(); }
		internal GameObject(string name, bool unused)
		{
			this.name = name;
			tf = new Transform();
			tf.go = this;
			components.Add(tf);
		}

		public Transform transform { get { return tf; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return activeSelfFlag; } }
		public bool activeInHierarchy { get { return !destroyed && !asset && entered && activeSelfFlag && (tf.parent == null || tf.parent.gameObject.activeInHierarchy); } }
		[Obsolete] public bool active { get { return activeInHierarchy; } set { SetActive(value); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }

		public void SetActive(bool value)
		{
			if (activeSelfFlag == value) return;
			var before = Behaviours(true).Where(b => b.Running).ToList();
			activeSelfFlag = value;
			if (!entered) return;
			if (value) Awaken();
			else foreach (MonoBehaviour b in before) if (!b.Running) b.Disabled();
		}

		internal IEnumerable<MonoBehaviour> Behaviours(bool deep)
		{
			foreach (Component c in components.ToList()) if (c is MonoBehaviour m) yield return m;
			if (deep) foreach (Transform ch in tf.children.ToList()) foreach (MonoBehaviour m in ch.gameObject.Behaviours(true)) yield return m;
		}

		// A scene object starts to live: Awake/OnEnable for every component that is active in the hierarchy.
		internal void Enter()
		{
			foreach (GameObject g in tf.Tree()) { g.entered = true; Player.Register(g); }
			Awaken();
		}

		internal void Awaken()
		{
			foreach (MonoBehaviour b in Behaviours(true).ToList())
			{
				if (!b.gameObject.activeInHierarchy) continue;
				if (!b.awoken) { b.awoken = true; Player.Call(b, "Awake"); }
				if (b.enabled && !b.onEnabled && b.gameObject.activeInHierarchy) { b.onEnabled = true; Player.Call(b, "OnEnable"); }
			}
		}

		public T GetComponent<T>() { foreach (Component c in components) if (c is T t) return t; return default(T); }
		public Component GetComponent(Type type) { return components.FirstOrDefault(c => type.IsInstanceOfType(c)); }
		/// <summary>
		/// Both child searches also return components on inactive objects, unlike Unity, whose
		/// overloads without includeInactive skip them.
		/// </summary>
		public T GetComponentInChildren<T>() { foreach (GameObject g in tf.Tree()) { T t = g.GetComponent<T>(); if (t != null) return t; } return default(T); }
		public T[] GetComponentsInChildren<T>() { return tf.Tree().SelectMany(g => g.components.OfType<T>()).ToArray(); }
		public T[] GetComponents<T>() { return components.OfType<T>().ToArray(); }

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			var c = (Component)Activator.CreateInstance(type);
			c.go = this;
			components.Add(c);
			Player.Fill(c);
			if (entered && c is MonoBehaviour m && activeInHierarchy)
			{
				m.awoken = true; Player.Call(m, "Awake");
				if (m.enabled) { m.onEnabled = true; Player.Call(m, "OnEnable"); }
			}
			return c;
		}

		public static GameObject Find(string name)
		{
			foreach (GameObject go in Player.Live())
				if (go.activeInHierarchy && (go.name == name || go.transform.Path().EndsWith("/" + name) || go.transform.Path() == name)) return go;
			return null;
		}
		public static GameObject FindWithTag(string tag) { return FindGameObjectsWithTag(tag).FirstOrDefault(); }
		/// <summary>
		/// An undefined tag just finds nothing here, unlike Unity, which throws for a tag not
		/// defined in the tag manager.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			return Player.Live().Where(g => g.activeInHierarchy && g.tag == tag).ToArray();
		}
		public bool CompareTag(string t) { return tag == t; }

		public void SendMessage(string method, object value) { foreach (MonoBehaviour b in Behaviours(false)) Player.Call(b, method, value); }

		internal override void DestroyNow()
		{
			if (destroyed) return;
			foreach (GameObject g in tf.Tree().Reverse())
			{
				foreach (MonoBehaviour b in g.Behaviours(false)) b.Removed();
				g.destroyed = true;
				foreach (Component c in g.components) c.destroyed = true;
			}
			if (tf.parent != null) tf.parent.children.Remove(tf);
		}

		// Unity's Instantiate: copies the hierarchy, its components and their field values; references to objects
		// inside the copied hierarchy are pointed at their copies.
		internal GameObject Clone(Transform parent)
		{
			var map = new Dictionary<Object, Object>();
			GameObject copy = CloneTree(map, parent);
			foreach (var pair in map)
				if (pair.Value is MonoBehaviour mb) Remap(mb, map);
			return copy;
		}

		GameObject CloneTree(Dictionary<Object, Object> map, Transform parent)
		{
			var copy = new GameObject(name, true) { tag = tag, layer = layer, activeSelfFlag = activeSelfFlag };
			map[this] = copy;
			map[tf] = copy.tf;
			copy.tf.CopyFrom(tf);
			if (parent != null) copy.tf.SetParentRaw(parent);
			foreach (Component c in components)
			{
				if (c is Transform) continue;
				Component cc = c.CloneComponent();
				cc.go = copy;
				copy.components.Add(cc);
				map[c] = cc;
			}
			foreach (Transform ch in tf.children.ToList()) ch.gameObject.CloneTree(map, copy.tf);
			return copy;
		}

		/// <summary>
		/// Reference fields that are neither Unity objects nor arrays (a List, say) stay shared
		/// between the original and the copy, and their entries are not pointed at the copies,
		/// unlike Unity's Instantiate, which copies only serialized fields and gives the clone its
		/// own lists.
		/// </summary>
		static void Remap(Component c, Dictionary<Object, Object> map)
		{
			for (Type t = c.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					object v = f.GetValue(c);
					if (v is Object o && map.TryGetValue(o, out Object n)) f.SetValue(c, n);
					else if (v is Array a && typeof(Object).IsAssignableFrom(f.FieldType.GetElementType()))
					{
						var copy = (Array)a.Clone();
						for (int i = 0; i < copy.Length; i++)
							if (copy.GetValue(i) is Object e && map.TryGetValue(e, out Object ne)) copy.SetValue(ne, i);
						f.SetValue(c, copy);
					}
					else if (v is Array arr) f.SetValue(c, arr.Clone());
				}
		}
	}

	public class Component : Object
	{
		internal GameObject go;
		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go.transform; } }
		public override string name { get { return go.name; } set { go.name = value; } }
		public string tag { get { return go.tag; } set { go.tag = value; } }
		[Obsolete] public bool active { get { return go.active; } set { go.SetActive(value); } }
		public Rigidbody rigidbody { get { return go.rigidbody; } }
		public Renderer renderer { get { return go.renderer; } }
		public T GetComponent<T>() { return go.GetComponent<T>(); }
		public Component GetComponent(Type t) { return go.GetComponent(t); }
		public T GetComponentInChildren<T>() { return go.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() { return go.GetComponentsInChildren<T>(); }
		public T[] GetComponents<T>() { return go.GetComponents<T>(); }
		public bool CompareTag(string t) { return go.tag == t; }
		internal virtual Component CloneComponent() { return (Component)MemberwiseClone(); }
	}

	public class Behaviour : Component
	{
		bool isEnabled = true;
		public bool enabled
		{
			get { return isEnabled; }
			set
			{
				if (isEnabled == value) return;
				isEnabled = value;
				if (this is MonoBehaviour m) m.EnabledChanged();
			}
		}
	}

	public class Coroutine : YieldInstruction
	{
		internal IEnumerator routine;
		internal MonoBehaviour owner;
		internal bool done;
		internal object waitFor;
		internal float wakeAt;
		internal int frame;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, onEnabled, started;
		internal List<Coroutine> routines = new List<Coroutine>();

		internal bool Running { get { return !destroyed && enabled && go != null && go.activeInHierarchy; } }

		internal override Component CloneComponent()
		{
			var c = (MonoBehaviour)base.CloneComponent();
			c.awoken = c.onEnabled = c.started = false;
			c.routines = new List<Coroutine>();
			return c;
		}

		internal void EnabledChanged()
		{
			if (go == null || !go.entered || !go.activeInHierarchy) return;
			if (enabled)
			{
				if (!awoken) { awoken = true; Player.Call(this, "Awake"); }
				if (!onEnabled) { onEnabled = true; Player.Call(this, "OnEnable"); }
			}
			else if (onEnabled) { onEnabled = false; Player.Call(this, "OnDisable"); }
		}

		// The game object was deactivated: OnDisable, and its coroutines stop (as in Unity).
		internal void Disabled()
		{
			if (onEnabled) { onEnabled = false; Player.Call(this, "OnDisable"); }
			StopAllCoroutines();
		}

		internal void Removed()
		{
			if (Running) Disabled();
			if (awoken) Player.Call(this, "OnDestroy");
			StopAllCoroutines();
		}

		internal override void DestroyNow()
		{
			if (destroyed) return;
			Removed();
			destroyed = true;
			go.components.Remove(this);
		}

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (!go.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			var co = new Coroutine { routine = routine, owner = this };
			routines.Add(co);
			Player.Step(co);
			return co;
		}

		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
		public Coroutine StartCoroutine(string methodName, object value)
		{
			MethodInfo m = Player.Method(GetType(), methodName, value == null ? 0 : 1);
			return StartCoroutine((IEnumerator)m.Invoke(this, value == null ? null : new[] { value }));
		}

		public void StopCoroutine(string methodName) { foreach (Coroutine c in routines.ToList()) if (Player.RoutineName(c.routine) == methodName) c.done = true; routines.RemoveAll(c => c.done); }
		public void StopCoroutine(IEnumerator routine) { foreach (Coroutine c in routines.ToList()) if (c.routine == routine) c.done = true; routines.RemoveAll(c => c.done); }
		public void StopAllCoroutines() { foreach (Coroutine c in routines) c.done = true; routines.Clear(); }

		public void Invoke(string methodName, float time) { Player.Later(time, () => { if (!destroyed) Player.Call(this, methodName); }, this, methodName); }
		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			Player.Later(time, () => { if (destroyed) return; Player.Call(this, methodName); InvokeRepeating(methodName, repeatRate, repeatRate); }, this, methodName);
		}
		public void CancelInvoke() { Player.Cancel(this, null); }
		public void CancelInvoke(string methodName) { Player.Cancel(this, methodName); }
		public bool IsInvoking(string methodName) { return Player.Pending(this, methodName); }

		public static void print(object message) { Debug.Log(message); }
	}

	public class Transform : Component, IEnumerable
	{
		internal Transform parentTf;
		internal readonly List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		/// <summary>
		/// Both the parent setter and SetParent keep localPosition, so the world position moves
		/// with the new parent, unlike Unity, where both keep the world position by default.
		/// </summary>
		public Transform parent { get { return parentTf; } set { SetParentRaw(value); } }
		public void SetParent(Transform p) { SetParentRaw(p); }
		internal void SetParentRaw(Transform p)
		{
			bool wasActive = go.activeInHierarchy;
			var running = go.Behaviours(true).Where(b => b.Running).ToList();
			if (parentTf != null) parentTf.children.Remove(this);
			parentTf = p;
			if (p != null) { p.children.Add(this); if (p.gameObject.keep) go.keep = true; }
			if (go.entered && !wasActive && go.activeInHierarchy) go.Awaken();
			else if (go.entered && wasActive && !go.activeInHierarchy) foreach (MonoBehaviour b in running) b.Disabled();
		}
		public Transform root { get { Transform t = this; while (t.parentTf != null) t = t.parentTf; return t; } }
		public int childCount { get { return children.Count; } }
		public Transform GetChild(int i) { return children[i]; }
		public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }

		/// <summary>
		/// The world position is the sum of the ancestors' local positions, and parent rotation and
		/// scale are ignored, unlike Unity: a child at local (1, 0, 0) under a parent at (5, 0, 0)
		/// turned 90° about y gives (6, 0, 0) here and (5, 0, -1) in Unity.
		/// </summary>
		public Vector3 position
		{
			get { return parentTf == null ? localPosition : parentTf.position + localPosition; }
			set { localPosition = parentTf == null ? value : value - parentTf.position; }
		}
		/// <summary>
		/// rotation, eulerAngles and forward all use the local rotation alone, so a parent's
		/// rotation never counts, unlike Unity, where these are world values.
		/// </summary>
		public Quaternion rotation { get { return localRotation; } set { localRotation = value; } }
		public Vector3 eulerAngles { get { return localRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }
		public Vector3 forward { get { return localRotation * Vector3.forward; } }
		/// <summary>
		/// Adds v to localPosition without turning it by the object's rotation, unlike Unity, whose
		/// Translate(Vector3) moves along the object's own axes.
		/// </summary>
		public void Translate(Vector3 v) { localPosition += v; }

		public Transform Find(string path)
		{
			Transform t = this;
			foreach (string part in path.Split('/'))
			{
				t = t.children.FirstOrDefault(c => c.gameObject.name == part);
				if (t == null) return null;
			}
			return t;
		}
		[Obsolete] public Transform FindChild(string name) { return Find(name); }

		internal IEnumerable<GameObject> Tree()
		{
			yield return go;
			foreach (Transform c in children.ToList()) foreach (GameObject g in c.Tree()) yield return g;
		}
		// The k-th (k > 1) of the children that share a name is NAME#k: `show`, `click` and `set` name one row of a list.
		internal string Path()
		{
			if (parentTf == null) return go.name;
			int k = parentTf.children.Where(c => c.go.name == go.name).ToList().IndexOf(this) + 1;
			return parentTf.Path() + "/" + go.name + (k > 1 ? "#" + k : "");
		}

		internal void CopyFrom(Transform t) { localPosition = t.localPosition; localRotation = t.localRotation; localScale = t.localScale; }
	}
}
