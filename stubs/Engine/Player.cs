// The stand-in Unity player (no Unity can be had here): the program's Main. Loads the scenes of Scenes.cs, runs the
// frame loop in Unity's order (Start, Update, Invoke, coroutines, end-of-frame Destroy and LoadLevel), reads typed
// commands on standard input and prints every Manager.Message text as it shows.
// Settings: GAME_SERVER (server base URL, default http://127.0.0.1:5080), GAME_PREFS (PlayerPrefs file),
// GAME_GOOGLE_ACCOUNT (the account the Google sign-in stand-in signs in; unset means sign-in fails).
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
	// Marks the NGUI and engine stand-in types whose null inspector fields the player fills with child objects.
	public interface IEngineWidget { }

	public static class Player
	{
		public const int DefaultArrayLength = 12;
		static readonly List<GameObject> live = new List<GameObject>();
		static readonly List<Coroutine> routines = new List<Coroutine>();
		static readonly List<Timer> timers = new List<Timer>();
		static readonly List<Action> endOfFrame = new List<Action>();
		static readonly ConcurrentQueue<Action> posted = new ConcurrentQueue<Action>();
		static readonly ConcurrentQueue<string> commands = new ConcurrentQueue<string>();
		static readonly Dictionary<GameObject, string> shownMessages = new Dictionary<GameObject, string>();
		static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		static readonly System.Diagnostics.Stopwatch watch = System.Diagnostics.Stopwatch.StartNew();
		static readonly object printLock = new object();
		static string pendingScene;
		static float waitUntil;
		static bool quitting;
		static int frameThread = -1;

		class Timer { public float at; public Action act; public object owner; public string name; }

		public static string SceneName { get; private set; }
		public static float Clock { get; private set; }
		public static float Delta { get; private set; }
		public static int Frame { get; private set; }
		internal static bool OnFrameThread { get { return Thread.CurrentThread.ManagedThreadId == frameThread; } }
		public static string ServerUrl { get { return (Environment.GetEnvironmentVariable("GAME_SERVER") ?? "http://127.0.0.1:5080").TrimEnd('/'); } }

		public static void Main(string[] args)
		{
			Console.OutputEncoding = System.Text.Encoding.UTF8;
			CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
			Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
			var reader = new Thread(() => { string line; while ((line = Console.ReadLine()) != null) commands.Enqueue(line); }) { IsBackground = true };
			reader.Start();
			frameThread = Thread.CurrentThread.ManagedThreadId;
			LoadNow(args.Length > 0 ? args[0] : "Login");
			while (!quitting)
			{
				float start = (float)watch.Elapsed.TotalSeconds;
				RunFrame();
				// Each frame is padded with sleep to about 33 ms, which is some 30 frames a
				// second; Unity paces frames by vSync or Application.targetFrameRate instead.
				int rest = 33 - (int)(((float)watch.Elapsed.TotalSeconds - start) * 1000);
				if (rest > 0) Thread.Sleep(rest);
			}
			Print("quit");
		}

		public static void Print(string line) { lock (printLock) { Console.WriteLine(line); Console.Out.Flush(); } }

		static void RunFrame()
		{
			float now = (float)watch.Elapsed.TotalSeconds;
			Delta = Frame == 0 ? 0.033f : now - Clock;
			Clock = now;
			Frame++;
			while (posted.TryDequeue(out Action a)) Guard(a);
			foreach (MonoBehaviour b in Behaviours()) if (!b.started && b.Running) { b.started = true; Call(b, "Start"); }
			foreach (MonoBehaviour b in Behaviours()) if (b.started && b.Running) Call(b, "Update");
			foreach (Timer t in timers.Where(t => t.at <= Clock).ToList()) { timers.Remove(t); Guard(t.act); }
			foreach (Coroutine c in routines.ToList()) if (!c.done && Ready(c)) Step(c);
			routines.RemoveAll(c => c.done);
			Physics();
			Commands();
			ShowMessages();
			foreach (Action a in endOfFrame.ToList()) { endOfFrame.Remove(a); Guard(a); }
			live.RemoveAll(g => g.destroyed);
			if (pendingScene != null) { string s = pendingScene; pendingScene = null; LoadNow(s); }
		}

		static List<MonoBehaviour> Behaviours() { return live.ToList().SelectMany(g => g.Behaviours(false)).ToList(); }

		internal static IEnumerable<GameObject> Live() { return live.Where(g => !g.destroyed).ToList(); }
		internal static void Register(GameObject g) { if (!live.Contains(g)) live.Add(g); }

		public static void Post(Action a) { posted.Enqueue(a); }

		public static void Broadcast(string method, params object[] args)
		{
			foreach (MonoBehaviour b in Behaviours()) if (b.Running && Method(b.GetType(), method, args.Length) != null) Call(b, method, args);
		}

		public static GameObject InstantiatePrefab(string name, Vector3 position, Quaternion rotation)
		{
			GameObject prefab = Scenes.Prefab(name);
			return prefab == null ? null : (GameObject)Object.Instantiate(prefab, position, rotation);
		}

		internal static void Later(float t, Action a, object owner = null, string name = null) { timers.Add(new Timer { at = Clock + t, act = a, owner = owner, name = name }); }
		internal static void EndOfFrame(Action a) { endOfFrame.Add(a); }
		internal static void Cancel(object owner, string name) { timers.RemoveAll(t => t.owner == owner && (name == null || t.name == name)); }
		internal static bool Pending(object owner, string name) { return timers.Any(t => t.owner == owner && t.name == name); }
		/// <summary>
		/// No key ever counts as pressed here, unlike Unity's input, which reports real key
		/// presses.
		/// </summary>
		internal static bool KeyDown(KeyCode key) { return false; }

		internal static void LoadScene(string name) { pendingScene = name; }
		internal static void Quit()
		{
			Broadcast("OnApplicationQuit");
			quitting = true;
		}

		static void LoadNow(string name)
		{
			foreach (GameObject g in live.ToList()) if (g.transform.parent == null && !g.keep && !g.destroyed) g.DestroyNow();
			live.RemoveAll(g => g.destroyed);
			SceneName = name;
			List<GameObject> roots = Scenes.Load(name);
			foreach (GameObject g in roots) g.Enter();
			// The level argument is always 0 here, whereas Unity passes the build index of the
			// scene that was loaded.
			Broadcast("OnLevelWasLoaded", 0);
			Print("scene: " + name);
		}

		// ---- calls, coroutines ----

		internal static MethodInfo Method(Type type, string name, int argc)
		{
			string key = type.FullName + "." + name + "/" + argc;
			lock (methods)
			{
				if (methods.TryGetValue(key, out MethodInfo m)) return m;
				for (Type t = type; t != null && m == null; t = t.BaseType)
					m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.FirstOrDefault(x => x.Name == name && x.GetParameters().Length == argc);
				return methods[key] = m;
			}
		}

		// Calls a Unity message or callback by name; a parameterless one also takes a call with arguments (as PUN does).
		internal static void Call(MonoBehaviour b, string name, params object[] args)
		{
			MethodInfo m = Method(b.GetType(), name, args.Length) ?? (args.Length > 0 ? Method(b.GetType(), name, 0) : null);
			if (m == null) return;
			Guard(() =>
			{
				object r = m.Invoke(b, m.GetParameters().Length == 0 ? null : args);
				if (r is IEnumerator e && b.go.activeInHierarchy) b.StartCoroutine(e);
			});
		}

		static void Guard(Action a)
		{
			try { a(); }
			catch (Exception e)
			{
				while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
				Print("error: " + e.GetType().Name + ": " + e.Message + " " + (e.StackTrace ?? "").Split('\n').FirstOrDefault()?.Trim());
			}
		}

		internal static string RoutineName(IEnumerator r)
		{
			string n = r.GetType().Name;
			return n.StartsWith("<") ? n.Substring(1, n.IndexOf('>') - 1) : n;
		}

		static bool Ready(Coroutine c)
		{
			switch (c.waitFor)
			{
				case null: return c.frame < Frame;
				case WaitForSeconds _: return Clock >= c.wakeAt;
				case WWW w: return w.isDone;
				case Coroutine inner: return inner.done;
				// Any other yield value, such as WaitForEndOfFrame, resumes on the next frame
				// here; Unity resumes WaitForEndOfFrame at the end of the same frame.
				default: return c.frame < Frame;
			}
		}

		internal static void Step(Coroutine c)
		{
			if (c.done) return;
			bool more = false;
			try { more = c.routine.MoveNext(); }
			catch (Exception e) { Guard(() => throw e); }
			if (!more || c.owner.destroyed) { c.done = true; c.owner.routines.Remove(c); return; }
			object y = c.routine.Current;
			if (y is IEnumerator nested) y = c.owner.StartCoroutine(nested);
			c.waitFor = y;
			c.frame = Frame;
			if (y is WaitForSeconds w) c.wakeAt = Clock + w.seconds;
			if (!routines.Contains(c)) routines.Add(c);
		}

		// ---- inspector fields ----

		static bool Fillable(Type t)
		{
			return t == typeof(GameObject) || (typeof(Component).IsAssignableFrom(t) && (t.Namespace == "UnityEngine" || typeof(IEngineWidget).IsAssignableFrom(t)));
		}

		// Public fields that a scene file would hold: strings are "", lists and arrays exist, and engine or NGUI
		// objects left unset are child objects named after the field ("input_login[0]").
		internal static void Fill(Component c)
		{
			for (Type t = c.GetType(); t != null && t.Assembly == typeof(Player).Assembly && t.Namespace != "UnityEngine"; t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
				{
					Type ft = f.FieldType;
					if (f.IsInitOnly) continue;
					if (ft.IsArray && ft.GetArrayRank() == 1)
					{
						// The scene's length wins over the code's initializer, as the inspector's does.
						Type et = ft.GetElementType();
						var old = (Array)f.GetValue(c);
						int n = Scenes.Length(t, f.Name);
						// Unity keeps an array at its serialized length and never creates objects
						// for it. When the scene table gives no length, this code builds an array
						// of DefaultArrayLength (12) elements. For example, Vote.targetBtn then
						// gets twelve child objects, targetBtn[0] to targetBtn[11], each carrying
						// a UISprite.
						Array a = old != null && (n < 0 || n == old.Length) ? old : Array.CreateInstance(et, n < 0 ? DefaultArrayLength : n);
						for (int i = 0; i < a.Length; i++)
						{
							if (a.GetValue(i) != null) continue;
							if (Fillable(et)) a.SetValue(Child(c, f.Name + "[" + i + "]", et), i);
							else if (et == typeof(string)) a.SetValue("", i);
							else if (typeof(Object).IsAssignableFrom(et) && !typeof(Component).IsAssignableFrom(et)) a.SetValue(Activator.CreateInstance(et), i);
						}
						f.SetValue(c, a);
					}
					if (f.GetValue(c) != null) continue;
					if (ft == typeof(string)) f.SetValue(c, "");
					else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(c, Activator.CreateInstance(ft));
					else if (Fillable(ft)) f.SetValue(c, Child(c, f.Name, ft));
					else if (typeof(Object).IsAssignableFrom(ft) && !typeof(Component).IsAssignableFrom(ft)) f.SetValue(c, Activator.CreateInstance(ft));
				}
		}

		static object Child(Component owner, string name, Type type)
		{
			var g = new GameObject(name, true);
			g.transform.SetParentRaw(owner.transform);
			if (owner.gameObject.entered) g.Enter();
			if (type == typeof(GameObject)) return g;
			if (type == typeof(Transform)) return g.transform;
			return g.AddComponent(type);
		}

		// ---- physics ----

		static void Physics()
		{
			// Only gravity and a floor at y = 0 are simulated here, once per frame and scaled by
			// that frame's Delta. Unity runs its physics on a fixed timestep with colliders and
			// FixedUpdate. For example, a falling body with velocity y of −2 and Delta 0.033 gains
			// about −0.32 in y velocity. If its new position would drop below 0, it is set on y =
			// 0 and its downward speed is zeroed.
			foreach (GameObject g in Live())
			{
				Rigidbody r = g.GetComponent<Rigidbody>();
				if (r == null || r.isKinematic || !g.activeInHierarchy) continue;
				if (r.useGravity) r.velocity = r.velocity + new Vector3(0, -9.81f * Delta, 0);
				Vector3 p = g.transform.position + r.velocity * Delta;
				if (p.y < 0)
				{
					p.y = 0;
					if (r.velocity.y < 0) r.velocity = new Vector3(r.velocity.x, 0, r.velocity.z);
				}
				Collisions.Move(g, p);
			}
		}

		// ---- typed commands ----

		static void ShowMessages()
		{
			foreach (GameObject g in live.ToList())
			{
				if (g.destroyed || g.tag != "Message" || !g.activeInHierarchy) { shownMessages.Remove(g); continue; }
				string text = string.Join(" ", g.GetComponentsInChildren<UILabel>().Where(l => l.gameObject.activeInHierarchy).Select(l => l.text));
				if (!shownMessages.TryGetValue(g, out string old) || old != text) { shownMessages[g] = text; Print("Message: " + text); }
			}
		}

		static void Commands()
		{
			while (Clock >= waitUntil && commands.TryDequeue(out string line))
			{
				line = line.Trim();
				if (line.Length == 0) continue;
				string[] p = line.Split(new[] { ' ' }, 2);
				string rest = p.Length > 1 ? p[1].Trim() : "";
				Guard(() => Command(p[0], rest));
			}
		}

		static void Command(string verb, string rest)
		{
			switch (verb)
			{
				case "show":
					foreach (GameObject g in Live().Where(g => g.activeInHierarchy))
					{
						string path = g.transform.Path();
						if (!path.Contains(rest)) continue;
						foreach (Component c in g.components)
						{
							if (c is UIInput i) Print("show: " + path + " [input] " + i.value);
							else if (c is UILabel l) Print("show: " + path + " [label] " + l.text);
							else if (c is UISprite s) Print("show: " + path + " [sprite] " + s.spriteName);
							else if (c is UIPanel) Print("show: " + path + " [panel]");
							else if (c is Rigidbody rb) Print("show: " + path + " [rigidbody] " + g.transform.position + " v " + rb.velocity);
							else if (c is Animator an) Print("show: " + path + " [animator] " + an.Shown());
						}
					}
					Print("show: end");
					break;
				case "set":
					string[] sv = rest.Split(new[] { ' ' }, 2);
					UIProgressBar bar = Find(sv[0], Live().Where(g => g.activeInHierarchy).ToList())?.GetComponent<UIProgressBar>();
					if (bar != null && sv.Length > 1) { bar.value = float.Parse(sv[1], CultureInfo.InvariantCulture); break; } // a slider
					UIInput input = Find(sv[0], Live().Where(g => g.activeInHierarchy).ToList())?.GetComponent<UIInput>();
					if (input == null) { Print("no input " + sv[0]); break; }
					input.value = sv.Length > 1 ? sv[1] : "";
					break;
				case "click":
					Click(rest);
					break;
				case "wait":
					waitUntil = Clock + float.Parse(rest, CultureInfo.InvariantCulture);
					break;
				case "scene":
					Print("scene: " + SceneName);
					break;
				case "drop":
					PhotonNetwork.LoseConnection();
					break;
				case "quit":
					Quit();
					break;
				default:
					Print("unknown command " + verb);
					break;
			}
		}

		// An active object first; a button may also name a hidden panel.
		static GameObject Find(string path)
		{
			return Find(path, Live().Where(g => g.activeInHierarchy).ToList()) ?? Find(path, Live().ToList());
		}

		static GameObject Find(string path, List<GameObject> all)
		{
			return all.FirstOrDefault(g => g.transform.Path() == path) ?? all.FirstOrDefault(g => g.transform.Path().EndsWith("/" + path))
				?? all.FirstOrDefault(g => g.transform.Path().Contains(path));
		}

		// click Type.method [ARG]: presses a button: calls the public method on the live component.
		static void Click(string rest)
		{
			string[] p = rest.Split(new[] { ' ' }, 2);
			int dot = p[0].LastIndexOf('.');
			string typeName = p[0].Substring(0, dot), methodName = p[0].Substring(dot + 1);
			// PATH/Type.method: the component on the object at PATH (one row of a list); else the first live one.
			int slash = typeName.LastIndexOf('/');
			GameObject on = slash < 0 ? null : Find(typeName.Substring(0, slash));
			if (slash >= 0) typeName = typeName.Substring(slash + 1);
			MonoBehaviour b = Behaviours().FirstOrDefault(x => x.Running && x.GetType().Name == typeName && (slash < 0 || x.gameObject == on));
			if (b == null) { Print("no live " + typeName); return; }
			MethodInfo m = b.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public).FirstOrDefault(x => x.Name == methodName && x.GetParameters().Length == (p.Length > 1 ? 1 : 0));
			if (m == null) { Print("no method " + p[0]); return; }
			object[] args = null;
			if (p.Length > 1)
			{
				Type pt = m.GetParameters()[0].ParameterType;
				if (pt == typeof(string)) args = new object[] { p[1] };
				else if (pt == typeof(GameObject)) args = new object[] { Find(p[1]) };
				else if (typeof(Component).IsAssignableFrom(pt)) args = new object[] { Find(p[1])?.GetComponent(pt) };
				else args = new object[] { Convert.ChangeType(p[1], pt, CultureInfo.InvariantCulture) };
			}
			object r = m.Invoke(b, args);
			if (r is IEnumerator e) b.StartCoroutine(e);
		}
	}
}
