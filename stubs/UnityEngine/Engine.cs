// Stand-in for Unity's player loop and its static services (UnityEngine): Time, Input, PlayerPrefs, Application
// and Debug. Engine is the stand-in's own: the host runs one frame a call.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine {
	public static class Engine {
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Object> destroying = new List<Object>();
		static bool loading;

		internal static List<T> Live<T>() => objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<T>()).ToList();

		// Awake, once, for what is active; a scene being loaded wakes all at once when it is built.
		internal static void Awaken(GameObject go) {
			if (loading || !go.activeInHierarchy) return;
			foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().ToArray()) {
				if (!b.awoken) {
					b.awoken = true;
					b.Call("Awake");
				}
			}
			foreach (Transform child in go.transform) Awaken(child.gameObject);
		}

		/// <summary>
		/// One frame: Start for what is new, Update, the engine components, LateUpdate, the trigger pass, then
		/// the ends of Destroy and LoadLevel.
		/// </summary>
		public static void Frame(float seconds) {
			Time.unscaledDeltaTime = seconds;
			Time.deltaTime = seconds * Time.timeScale;
			Time.time += Time.deltaTime;
			Input.NextFrame();
			while (Send("Start", false) > 0) { }
			Send("Update", true);
			foreach (Behaviour b in Live<Behaviour>()) {
				if (b.enabled) b.Tick();
			}
			Send("LateUpdate", true);
			Physics.TriggerPass();
			foreach (Object o in destroying.ToArray()) Remove(o);
			destroying.Clear();
			if (Application.loadingLevel != null) Load();
		}

		static int Send(string message, bool started) {
			int count = 0;
			foreach (MonoBehaviour b in Live<MonoBehaviour>()) {
				if (b.awoken && b.started == started && b.enabled && !b.destroyed && b.gameObject.activeInHierarchy) {
					b.started = true;
					b.Call(message);
					count++;
				}
			}
			return count;
		}

		static void Remove(Object o) {
			o.destroyed = true;
			if (o is Component c) {
				c.gameObject.components.Remove(c);
				return;
			}
			GameObject go = (GameObject)o;
			foreach (Transform child in go.transform) Remove(child.gameObject);
			foreach (Component part in go.components) part.destroyed = true;
			objects.Remove(go);
			go.transform.Attach(null);
		}

		// Every object of the old scene goes, then the host's builder makes the new one.
		static void Load() {
			Action build = Application.loadingLevel;
			Application.loadingLevel = null;
			foreach (GameObject go in objects.ToArray()) Remove(go);
			loading = true;
			try {
				build();
			} finally {
				loading = false;
			}
			foreach (GameObject go in objects.ToArray()) Awaken(go);
		}
	}

	public static class Time {
		public static float deltaTime, unscaledDeltaTime, time, timeScale = 1f;
	}

	public enum KeyCode { None, Space, Escape, Home, Menu, Mouse0 }

	public static class Input {
		/// <summary>
		/// Set by the host: the keys held now, the axes and the pointer.
		/// </summary>
		public static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
		public static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		public static Vector3 mousePosition;
		static HashSet<KeyCode> last = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();

		internal static void NextFrame() {
			down = new HashSet<KeyCode>(held.Except(last));
			last = new HashSet<KeyCode>(held);
		}

		public static bool GetKey(KeyCode key) => held.Contains(key);
		// The first frame a key is held only.
		public static bool GetKeyDown(KeyCode key) => down.Contains(key);
		public static bool anyKeyDown => down.Count > 0;
		public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out float v) ? v : 0f;
	}

	public static class PlayerPrefs {
		static string file = Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt");
		static Dictionary<string, string> values;

		/// <summary>
		/// The file Save writes and the next run reads.
		/// </summary>
		public static string path { get => file; set { file = value; values = null; } }

		static Dictionary<string, string> Values => values ??= File.Exists(file)
			? File.ReadAllLines(file).Select(l => l.Split('\t', 2)).ToDictionary(p => p[0], p => p[1])
			: new Dictionary<string, string>();

		static string Get(string key) => Values.TryGetValue(key, out string v) ? v : null;
		public static int GetInt(string key, int defaultValue = 0) => Get(key) is string v ? int.Parse(v, CultureInfo.InvariantCulture) : defaultValue;
		public static float GetFloat(string key, float defaultValue = 0f) => Get(key) is string v ? float.Parse(v, CultureInfo.InvariantCulture) : defaultValue;
		public static string GetString(string key, string defaultValue = "") => Get(key) ?? defaultValue;
		public static void SetInt(string key, int value) { Values[key] = value.ToString(CultureInfo.InvariantCulture); }
		public static void SetFloat(string key, float value) { Values[key] = value.ToString(CultureInfo.InvariantCulture); }
		public static void SetString(string key, string value) { Values[key] = value; }
		public static void Save() { File.WriteAllLines(file, Values.Select(p => p.Key + "\t" + p.Value)); }
	}

	public static class Application {
		public static int targetFrameRate;
		public static bool quitting;
		internal static Action loadingLevel;

		/// <summary>
		/// The host's scene builders, by level index, as the build settings list them.
		/// </summary>
		public static readonly List<(string name, Action build)> levels = new List<(string, Action)>();

		// A load takes effect at the end of the frame.
		public static void LoadLevel(int index) { loadingLevel = levels[index].build; }
		public static void LoadLevel(string name) { loadingLevel = levels.Find(l => l.name == name).build; }

		// Saves the preferences, as Unity does on quitting.
		public static void Quit() {
			PlayerPrefs.Save();
			quitting = true;
		}
	}

	public static class Debug {
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogError(object message) { Console.Error.WriteLine(message); }
	}
}
