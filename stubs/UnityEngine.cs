// Stands in for the Unity engine: its types the scripts use, and the player loop that calls them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine {

	public record struct Vector3 (float x, float y, float z);

	public record struct Vector2 (float x, float y) {
		public float magnitude { get { return MathF.Sqrt (x * x + y * y); } }
		public Vector2 normalized { get { return magnitude > 0 ? new Vector2 (x / magnitude, y / magnitude) : this; } }
	}

	public record struct Color (float r, float g, float b, float a = 1) {
		public static Color red = new Color (1, 0, 0);
		public static Color white = new Color (1, 1, 1);
	}

	public enum KeyCode { Escape }

	public static class Mathf {
		public static float Abs (float f) { return Math.Abs (f); }
	}

	public static class Random {
		static System.Random random = new System.Random ();
		public static int Range (int min, int max) { return random.Next (min, max); }
	}

	public static class AudioListener {
		public static float volume = 1;
	}

	public static class Time {
		public static float deltaTime;
		public static float timeScale = 1;
	}

	public static class Application {
		public static int targetFrameRate = 60;
		public static void Quit () { Engine.quitCalled = true; }
		public static void OpenURL (string url) { Console.WriteLine ("open " + url); }
	}

	public static class Input {
		public static bool GetKeyDown (KeyCode key) { return Engine.keys.Contains (key); }
	}

	public static class PlayerPrefs {
		const string file = "PlayerPrefs.txt";
		static Dictionary<string, int> prefs;
		static Dictionary<string, int> Prefs () {
			return prefs ??= File.Exists (file) ? File.ReadAllLines (file).Select (l => l.Split ('=')).ToDictionary (p => p[0], p => int.Parse (p[1])) : new Dictionary<string, int> ();
		}
		public static int GetInt (string key) { return Prefs ().GetValueOrDefault (key); }
		public static void SetInt (string key, int value) { Prefs ()[key] = value; }
		public static void Save () { File.WriteAllLines (file, Prefs ().Select (p => p.Key + "=" + p.Value)); }
		public static void DeleteAll () { Prefs ().Clear (); Save (); }
	}

	public class GameObject {
		public string name;
		public Transform transform;
		bool active = true;
		internal List<Component> components = new List<Component> ();

		public GameObject (string name) {
			this.name = name;
			Engine.objects.Add (this);
			transform = AddComponent<RectTransform> ();
		}

		/// <summary>
		/// Finds inactive objects too in this stub, unlike Unity, whose GameObject.Find returns
		/// only active ones.
		/// </summary>
		public static GameObject Find (string name) { return Engine.objects.Find (o => o.name == name); }
		/// <summary>
		/// Only the object's own flag counts in this stub, which has no parents; Unity also needs
		/// every parent to be active.
		/// </summary>
		public bool activeInHierarchy { get { return active; } }
		public void SetActive (bool value) { active = value; }
		public T GetComponent<T> () { return components.OfType<T> ().FirstOrDefault (); }

		public T AddComponent<T> () where T : Component, new() {
			var component = new T { gameObject = this };
			// Unity calls Awake before OnEnable and skips OnEnable on an inactive object. This
			// stub never calls Awake and calls OnEnable whatever the object's state.
			components.Add (component);
			(component as MonoBehaviour)?.Call ("OnEnable");
			return component;
		}
	}

	public class Component {
		public GameObject gameObject;
		public Transform transform { get { return gameObject.transform; } }
		public T GetComponent<T> () { return gameObject.GetComponent<T> (); }
	}

	public class Transform : Component {
		public Vector3 position;
		public Vector3 localPosition;
		public Vector3 localEulerAngles;
		public Vector3 localScale = new Vector3 (1, 1, 1);
	}

	public class RectTransform : Transform { }

	public class Camera : Component {
		public Color backgroundColor;
	}

	public class Sprite {
		public string name;
	}

	public class AudioClip {
		public string name;
	}

	public class AudioSource : Component {
		public float volume = 1;
		public static void PlayClipAtPoint (AudioClip clip, Vector3 position) {
			if (AudioListener.volume > 0) {
				Console.WriteLine ("sound " + clip.name);
			}
		}
	}

	public class MonoBehaviour : Component {
		internal bool started;

		public void Invoke (string methodName, float time) {
			Engine.invokes.Add ((Engine.time + time, this, methodName));
		}

		// Unity finds its messages by name, private ones and those of base classes too.
		internal void Call (string method) {
			for (var type = GetType (); type != null; type = type.BaseType) {
				var m = type.GetMethod (method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, Type.EmptyTypes);
				if (m != null) {
					m.Invoke (this, null);
					return;
				}
			}
		}
	}

	// The player's side: what the start and the tests drive.
	public static class Engine {
		internal static List<GameObject> objects = new List<GameObject> ();
		internal static List<(float time, MonoBehaviour target, string method)> invokes = new ();
		internal static HashSet<KeyCode> keys = new HashSet<KeyCode> ();
		internal static float time;
		public static bool quitCalled;

		public static void Press (KeyCode key) { keys.Add (key); }

		public static void Frame () {
			// Each frame advances a fixed timeScale / targetFrameRate, 1/60 s at the defaults,
			// unlike Unity, which measures the real time between frames.
			Time.deltaTime = Time.timeScale / Application.targetFrameRate;
			time += Time.deltaTime;
			var behaviours = objects.Where (o => o.activeInHierarchy).SelectMany (o => o.components).OfType<MonoBehaviour> ().ToList ();
			foreach (var b in behaviours.Where (b => !b.started)) {
				b.started = true;
				b.Call ("Start");
			}
			behaviours.ForEach (b => b.Call ("Update"));
			keys.Clear ();
			var due = invokes.Where (i => i.time <= time).OrderBy (i => i.time).ToList ();
			invokes.RemoveAll (due.Contains);
			due.ForEach (i => i.target.Call (i.method));
		}

		public static void Frames (float seconds) {
			for (int i = 0; i < seconds * Application.targetFrameRate; i++) {
				Frame ();
			}
		}

		public static void UnloadAll () {
			foreach (var b in objects.SelectMany (o => o.components).OfType<MonoBehaviour> ()) {
				b.Call ("OnDisable");
				b.Call ("OnDestroy");
			}
			objects.Clear ();
			invokes.Clear ();
			quitCalled = false;
		}
	}
}

namespace UnityEngine.UI {

	public class Graphic : Component {
		public Color color = Color.white;
		public RectTransform rectTransform { get { return (RectTransform)transform; } }
	}

	public class Image : Graphic {
		public Sprite sprite;
	}

	public class Text : Graphic {
		public string text;
	}
}
