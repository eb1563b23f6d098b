// Stand-in for the rest of the UnityEngine runtime that src/ calls: Time, Input, Application, PlayerPrefs (kept in a
// file), Debug, WWW/WWWForm (real HTTP), yield instructions, audio (no sound), and plain physics/animation/render parts.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public static class Time
	{
		public static float time { get { return Player.Clock; } }
		public static float deltaTime { get { return Player.Delta; } }
		public static float realtimeSinceStartup { get { return Player.Clock; } }
		public static int frameCount { get { return Player.Frame; } }
	}

	public enum KeyCode { None, Escape }

	public static class Input
	{
		public static bool GetKeyDown(KeyCode key) { return Player.KeyDown(key); }
	}

	public static class Application
	{
		public static string loadedLevelName { get { return Player.SceneName; } }
		[Obsolete] public static void LoadLevel(string name) { Player.LoadScene(name); }
		public static void Quit() { Player.Quit(); }
		/// <summary>
		/// Only logs the address, whereas Unity opens it with the system's browser or URL handler.
		/// </summary>
		public static void OpenURL(string url) { Debug.Log("OpenURL " + url); }
	}

	// Kept in the file named by the GAME_PREFS setting (default "player.prefs" in the working folder).
	public static class PlayerPrefs
	{
		static Dictionary<string, string> values;
		static string File { get { return Environment.GetEnvironmentVariable("GAME_PREFS") ?? "player.prefs"; } }

		static Dictionary<string, string> Values
		{
			get
			{
				if (values == null)
				{
					values = new Dictionary<string, string>();
					if (System.IO.File.Exists(File))
						foreach (string line in System.IO.File.ReadAllLines(File))
						{
							int tab = line.IndexOf('\t');
							if (tab > 0) values[line.Substring(0, tab)] = Uri.UnescapeDataString(line.Substring(tab + 1));
						}
				}
				return values;
			}
		}

		static void Save() { System.IO.File.WriteAllLines(File, Values.Select(p => p.Key + "\t" + Uri.EscapeDataString(p.Value))); }

		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { return Values.TryGetValue(key, out string v) ? v : defaultValue; }
		/// <summary>
		/// Every set rewrites the whole prefs file at once, unlike Unity, which keeps changes in
		/// memory until PlayerPrefs.Save or a normal quit writes them out.
		/// </summary>
		public static void SetString(string key, string value) { Values[key] = value; Save(); }
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { return Values.TryGetValue(key, out string v) && int.TryParse(v, out int i) ? i : defaultValue; }
		public static void SetInt(string key, int value) { SetString(key, value.ToString()); }
		public static bool HasKey(string key) { return Values.ContainsKey(key); }
	}

	public static class Debug
	{
		public static void Log(object message) { Player.Print("log: " + message); }
		public static void LogError(object message) { Player.Print("error: " + message); }
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class WWWForm
	{
		internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
		public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }
		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
	}

	// A real HTTP request: GET without a form, POST (x-www-form-urlencoded) with one.
	public class WWW : IDisposable
	{
		static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
		readonly Task task;
		string body, failure;

		public WWW(string url) : this(url, null) { }
		public WWW(string url, WWWForm form)
		{
			this.url = url;
			task = Fetch(url, form);
		}

		async Task Fetch(string url, WWWForm form)
		{
			try
			{
				HttpResponseMessage r = form == null ? await http.GetAsync(url) : await http.PostAsync(url, new FormUrlEncodedContent(form.fields));
				body = await r.Content.ReadAsStringAsync();
				if (!r.IsSuccessStatusCode) failure = (int)r.StatusCode + " " + r.ReasonPhrase;
			}
			catch (Exception e) { failure = e.Message; body = ""; }
		}

		public string url { get; private set; }
		public bool isDone { get { return task.IsCompleted; } }
		public string error { get { return isDone ? failure : null; } }
		public string text { get { return isDone ? body ?? "" : ""; } }
		/// <summary>
		/// Encodes the decoded text back to UTF-8, so binary or non-UTF-8 responses do not come
		/// back as their raw bytes as they do in Unity.
		/// </summary>
		public byte[] bytes { get { return Encoding.UTF8.GetBytes(text); } }
		/// <summary>
		/// Does nothing here, while Unity's Dispose aborts a download still in progress.
		/// </summary>
		public void Dispose() { }
	}

	public class AudioClip : Object { }

	// No sound is played here; the source keeps its state.
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float time, volume = 1;
		public bool loop, isPlaying;
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
		public void PlayOneShot(AudioClip c) { }
		public void PlayOneShot(AudioClip c, float volumeScale) { }
	}

	public class Texture : Object { }
	public class Material { public Texture mainTexture; }
	public class Renderer : Component
	{
		public Material material = new Material();
		// A copy (Instantiate) draws with its own material, as Unity's renderer.material is per renderer.
		internal override Component CloneComponent() { var r = (Renderer)base.CloneComponent(); r.material = new Material { mainTexture = material.mainTexture }; return r; }
	}
	public class Camera : Behaviour { }
	public class Collider : Behaviour { }
	public class BoxCollider : Collider { public Vector3 center; public Vector3 size = Vector3.one; }
	public class Collision { public GameObject gameObject; public Transform transform { get { return gameObject.transform; } } }

	// Plain physics stand-in for the plaza: velocity, gravity and a ground plane at y = 0, stepped by the player.
	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public bool useGravity = true;
		public bool isKinematic;
	}

	public class RuntimeAnimatorController : Object { }
	public struct AnimatorStateInfo { public int nameHash; }
	public class Animator : Behaviour
	{
		public RuntimeAnimatorController runtimeAnimatorController;
		Dictionary<string, float> parameters = new Dictionary<string, float>();
		internal override Component CloneComponent() { var a = (Animator)base.CloneComponent(); a.parameters = new Dictionary<string, float>(parameters); return a; }
		public void SetInteger(string name, int value) { parameters[name] = value; }
		public void SetFloat(string name, float value) { parameters[name] = value; }
		/// <summary>
		/// Always reports no transition, and the two state queries give a default state with
		/// nameHash 0, whereas Unity reports the layer's actual animator state.
		/// </summary>
		public bool IsInTransition(int layer) { return false; }
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) { return new AnimatorStateInfo(); }
		public AnimatorStateInfo GetNextAnimatorStateInfo(int layer) { return new AnimatorStateInfo(); }
		internal string Shown() { return string.Join(" ", parameters.Select(p => p.Key + "=" + p.Value)); }
	}
}
