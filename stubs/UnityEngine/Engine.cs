// Stand-in of the Unity engine (not Unity's code): the frame loop, scenes, time, input, saves and
// resources. Engine is the host's side: it builds scenes through the builders the host registers,
// steps frames, sets the pointer and prints the screen.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class Engine
	{
		internal class Pending
		{
			public readonly Component owner;
			public readonly Action action;
			public readonly double due;

			public Pending (Component owner, Action action, double due)
			{
				this.owner = owner;
				this.action = action;
				this.due = due;
			}
		}

		internal static readonly List<GameObject> objects = new List<GameObject> ();
		internal static readonly List<Object> destroyQueue = new List<Object> ();
		internal static readonly List<Pending> invokes = new List<Pending> ();
		internal static double time;
		private static double fixedTime;
		private static bool building;
		private static string pendingLoad;

		/// <summary>Builds a scene by name; filled by the host.</summary>
		public static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action> ();

		/// <summary>Where sounds, bridge calls and prints go.</summary>
		public static TextWriter Output = Console.Out;

		public static string SceneName { get; private set; }

		public static void Log (string line) => Output.WriteLine (line);

		/// <summary>Takes a built object and its children out of the scene as a template.</summary>
		public static GameObject Prefab (GameObject template)
		{
			template.ForEach (g => {
				g.isPrefab = true;
				objects.Remove (g);
			});
			return template;
		}

		/// <summary>Forgets every object, kept ones too, and the clock: a fresh start of the program.</summary>
		public static void Reset ()
		{
			objects.Clear ();
			destroyQueue.Clear ();
			invokes.Clear ();
			time = fixedTime = 0;
			pendingLoad = null;
			Input.Release ();
			Input.EndFrame ();
		}

		/// <summary>Unloads the current scene (kept objects stay) and builds the named one.</summary>
		public static void Load (string scene)
		{
			if (!Scenes.TryGetValue (scene, out Action build)) {
				throw new InvalidOperationException ("Scene '" + scene + "' is not built by this host");
			}
			foreach (GameObject go in objects.Where (g => !g.kept).ToList ()) {
				Remove (go);
			}
			SceneName = scene;
			building = true;
			int first = objects.Count;
			try {
				build ();
			} finally {
				building = false;
			}
			foreach (GameObject go in objects.Skip (first).ToList ()) {
				go.awake = true;
			}
			foreach (GameObject go in objects.Skip (first).ToList ()) {
				if (go.Live && go.activeInHierarchy) {
					WakeObject (go);
				}
			}
		}

		/// <summary>Runs frames for the given game time.</summary>
		public static void Wait (float seconds)
		{
			int frames = (int)Math.Round (seconds / Time.deltaTime);
			for (int i = 0; i < frames; i++) {
				Frame ();
			}
		}

		/// <summary>One frame: starts, fixed steps, updates, due invokes, destroys, a scene load.</summary>
		public static void Frame ()
		{
			time += Time.deltaTime;
			StartPending ();
			while (fixedTime + Time.fixedDeltaTime <= time + 1e-6) {
				fixedTime += Time.fixedDeltaTime;
				foreach (MonoBehaviour behaviour in Behaviours (true)) {
					behaviour.Call ("FixedUpdate");
				}
			}
			StartPending ();
			foreach (MonoBehaviour behaviour in Behaviours (true)) {
				behaviour.Call ("Update");
			}
			List<Pending> due;
			while ((due = invokes.Where (p => p.due <= time + 1e-6).OrderBy (p => p.due).ToList ()).Count > 0) {
				foreach (Pending pending in due) {
					invokes.Remove (pending);
					if (!pending.owner.destroyed) {
						pending.action ();
					}
				}
			}
			foreach (Object target in destroyQueue.ToList ()) {
				if (target is GameObject go) {
					Remove (go);
				} else if (target is Component c && !c.destroyed) {
					Sleep (c);
					c.destroyed = true;
					c.gameObject.components.Remove (c);
				}
			}
			destroyQueue.Clear ();
			Input.EndFrame ();
			if (pendingLoad != null) {
				string scene = pendingLoad;
				pendingLoad = null;
				Load (scene);
			}
		}

		/// <summary>Starts what woke since the last start; a frame does it before its fixed steps and its updates, the host before it hands on input.</summary>
		public static void StartPending ()
		{
			foreach (MonoBehaviour behaviour in Behaviours (false)) {
				behaviour.started = true;
				behaviour.Call ("Start");
			}
		}

		/// <summary>Closes the game: OnDisable for every object.</summary>
		public static void Quit ()
		{
			foreach (GameObject go in objects.ToList ()) {
				if (go.Live && go.activeInHierarchy) {
					go.components.ForEach (Sleep);
				}
			}
		}

		/// <summary>The screen: one line per visible thing, after the scene's name.</summary>
		public static string Show ()
		{
			List<string> lines = new List<string> { "scene " + SceneName };
			foreach (GameObject go in objects.Where (g => g.Live && g.activeInHierarchy)) {
				List<string> parts = go.components.Select (c => c.Describe ()).Where (d => d != null).ToList ();
				if (parts.Count > 0) {
					Vector3 p = go.transform.position;
					string rotation = go.transform.eulerAngles.z != 0 ? string.Format (CultureInfo.InvariantCulture, " rot {0:0.#}", go.transform.eulerAngles.z) : "";
					lines.Add (string.Format (CultureInfo.InvariantCulture, "{0} ({1:0.##}, {2:0.##}){3} {4}", go.name, Math.Round (p.x, 2) + 0.0, Math.Round (p.y, 2) + 0.0, rotation, string.Join (" ", parts)));
				}
			}
			return string.Join (Environment.NewLine, lines);
		}

		internal static void Schedule (Component owner, Action action, float seconds)
		{
			invokes.Add (new Pending (owner, action, time + seconds));
		}

		internal static void RequestLoad (string scene) => pendingLoad = scene;

		internal static void Created (GameObject go) => objects.Add (go);

		internal static void Join (GameObject clone)
		{
			clone.ForEach (g => {
				objects.Add (g);
				g.awake = !building;
			});
			if (!building) {
				clone.ForEach (g => {
					if (g.activeInHierarchy) {
						WakeObject (g);
					}
				});
			}
		}

		internal static void Wake (Component component)
		{
			if (component is MonoBehaviour behaviour) {
				if (!behaviour.awakened) {
					behaviour.awakened = true;
					behaviour.Call ("Awake");
				}
				if (behaviour.enabled) {
					behaviour.Call ("OnEnable");
				}
			}
			component.Activated ();
		}

		internal static void ActiveChanged (GameObject go, bool active)
		{
			if (active) {
				WakeObject (go);
			} else {
				go.components.ForEach (Sleep);
			}
			foreach (Transform child in go.transform.children.ToList ()) {
				if (child.gameObject.activeSelf) {
					ActiveChanged (child.gameObject, active);
				}
			}
		}

		private static void WakeObject (GameObject go) => go.components.ToList ().ForEach (Wake);

		private static void Sleep (Component component)
		{
			if (component is MonoBehaviour behaviour && behaviour.awakened && behaviour.enabled) {
				behaviour.Call ("OnDisable");
			}
		}

		private static void Remove (GameObject go)
		{
			if (go.destroyed) {
				return;
			}
			go.ForEach (g => {
				if (g.activeInHierarchy) {
					g.components.ForEach (Sleep);
				}
				g.destroyed = true;
				g.components.ForEach (c => c.destroyed = true);
				objects.Remove (g);
			});
			go.transform.parent?.children.Remove (go.transform);
		}

		private static List<MonoBehaviour> Behaviours (bool started)
		{
			return objects.Where (g => g.Live && g.activeInHierarchy)
				.SelectMany (g => g.components.OfType<MonoBehaviour> ())
				.Where (b => b.enabled && b.awakened && b.started == started).ToList ();
		}
	}

	public static class Time
	{
		public static float time => (float)Engine.time;

		public static float deltaTime => 1f / (Application.targetFrameRate > 0 ? Application.targetFrameRate : 60);

		public static float fixedDeltaTime => 0.02f;
	}

	public static class Input
	{
		private static bool held, down, up;

		public static bool multiTouchEnabled = true;

		public static Vector3 mousePosition { get; private set; }

		public static bool GetMouseButton (int button) => button == 0 && held;

		public static bool GetMouseButtonDown (int button) => button == 0 && down;

		public static bool GetMouseButtonUp (int button) => button == 0 && up;

		/// <summary>The host presses the screen at a point, or moves a held press there.</summary>
		public static void Press (Vector3 point)
		{
			mousePosition = point;
			down |= !held;
			held = true;
		}

		/// <summary>The host lifts the press.</summary>
		public static void Release ()
		{
			up |= held;
			held = false;
		}

		internal static void EndFrame ()
		{
			down = up = false;
		}
	}

	public class Camera
	{
		public static Camera main = new Camera ();

		// The screen is measured in world units.
		public Vector3 ScreenToWorldPoint (Vector3 position) => position;
	}

	public static class Application
	{
		public static int targetFrameRate = 60;

		public static void LoadLevel (string name) => Engine.RequestLoad (name);
	}

	// Saved values in a plain text file, one key=value a line, written on each Set.
	public static class PlayerPrefs
	{
		private static string Path => Environment.GetEnvironmentVariable ("PLAYERPREFS") is string path && path != "" ? path : "PlayerPrefs.txt";

		private static Dictionary<string, string> Read ()
		{
			Dictionary<string, string> values = new Dictionary<string, string> ();
			if (File.Exists (Path)) {
				foreach (string line in File.ReadAllLines (Path)) {
					int split = line.IndexOf ('=');
					if (split > 0) {
						values [line.Substring (0, split).Trim ()] = line.Substring (split + 1).Trim ();
					}
				}
			}
			return values;
		}

		private static void Set (string key, string value)
		{
			Dictionary<string, string> values = Read ();
			values [key] = value;
			File.WriteAllLines (Path, values.Select (v => v.Key + "=" + v.Value));
		}

		public static int GetInt (string key, int defaultValue) => Read ().TryGetValue (key, out string v) && int.TryParse (v, NumberStyles.Integer, CultureInfo.InvariantCulture, out int i) ? i : defaultValue;

		public static float GetFloat (string key, float defaultValue) => Read ().TryGetValue (key, out string v) && float.TryParse (v, NumberStyles.Float, CultureInfo.InvariantCulture, out float f) ? f : defaultValue;

		public static void SetInt (string key, int value) => Set (key, value.ToString (CultureInfo.InvariantCulture));

		public static void SetFloat (string key, float value) => Set (key, value.ToString ("R", CultureInfo.InvariantCulture));
	}

	public static class Resources
	{
		// Every file in Resources/<path>/ beside the program, sorted by name.
		public static T[] LoadAll<T> (string path) where T : Object, new()
		{
			string folder = System.IO.Path.Combine (AppContext.BaseDirectory, "Resources", path);
			if (!Directory.Exists (folder)) {
				return new T[0];
			}
			return Directory.GetFiles (folder).OrderBy (f => f, StringComparer.Ordinal)
				.Select (f => new T { name = System.IO.Path.GetFileNameWithoutExtension (f) }).ToArray ();
		}
	}
}
