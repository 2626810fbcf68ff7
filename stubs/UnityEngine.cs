// Stand-in for the Unity engine (UnityEngine), which can't be had here: only the members that the game's
// scripts call, and a small Engine class that plays the engine's part (Start, OnEnable, Update, coroutines,
// taps and what is on screen). No rendering, physics or audio: a sound played is only recorded.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		public string name;

		// Copies a GameObject with its position and components (clones are never parented).
		public static T Instantiate<T>(T original) where T : Object
		{
			// Only the root's components are copied; Unity also copies the children.
			GameObject source = original as GameObject;
			GameObject copy = new GameObject(source.name + "(Clone)");
			copy.transform.position = source.transform.position;
			foreach (Component c in source.components.Where(c => !(c is Transform))) {
				Component clone = c.Clone();
				clone.gameObject = copy;
				copy.components.Add(clone);
			}
			return copy as T;
		}

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			T copy = Instantiate(original);
			(copy as GameObject).transform.position = position;
			return copy;
		}

		/// <summary>
		/// Removal is immediate, and passing a component removes nothing; Unity destroys at the end
		/// of the frame and can destroy a single component.
		/// </summary>
		public static void Destroy(Object obj)
		{
			Engine.objects.Remove(obj as GameObject);
		}
	}

	public class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		public Transform transform;
		public bool activeSelf = true;

		public GameObject(string name)
		{
			this.name = name;
			transform = AddComponent<Transform>();
			Engine.objects.Add(this);
		}

		public bool activeInHierarchy {
			get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public T GetComponent<T>()
		{
			return components.OfType<T>().FirstOrDefault();
		}

		public T AddComponent<T>() where T : Component, new()
		{
			// No Awake or OnEnable runs here; Unity calls both when a component is added to an
			// active object.
			T component = new T();
			component.gameObject = this;
			components.Add(component);
			return component;
		}

		// OnEnable runs on this object and its children that become active by it.
		public void SetActive(bool value)
		{
			// Deactivating calls no OnDisable here, while Unity would call it.
			bool wasActive = activeInHierarchy;
			activeSelf = value;
			if (!wasActive && activeInHierarchy) {
				foreach (GameObject go in Engine.objects.ToList().Where(o => o.IsUnder(this) && o.activeInHierarchy)) {
					foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>()) Engine.Call(b, "OnEnable");
				}
			}
		}

		internal bool IsUnder(GameObject ancestor)
		{
			return this == ancestor || (transform.parent != null && transform.parent.gameObject.IsUnder(ancestor));
		}

		// A method with no parameters is called with the value ignored.
		public void SendMessage(string methodName, object value = null)
		{
			foreach (MonoBehaviour b in components.OfType<MonoBehaviour>()) Engine.Call(b, methodName, value);
		}
	}

	public class Component : Object
	{
		public GameObject gameObject;

		public Transform transform {
			get { return gameObject.transform; }
		}

		public T GetComponent<T>()
		{
			return gameObject.GetComponent<T>();
		}

		internal Component Clone()
		{
			return (Component)MemberwiseClone();
		}
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			Coroutine coroutine = new Coroutine { routine = routine };
			// Coroutines here keep running after their object is deactivated or destroyed; Unity
			// stops them.
			Engine.coroutines.Add(coroutine);
			coroutine.Step();
			return coroutine;
		}
	}

	// Positions are world positions; the parent only hides children with it.
	public class Transform : Component
	{
		public Vector3 position;
		public Transform parent;

		public void Translate(float x, float y, float z)
		{
			position = position + new Vector3(x, y, z);
		}

		/// <summary>
		/// relativeTo is ignored and the translation is applied in world space; Unity applies it
		/// along relativeTo's local axes.
		/// </summary>
		public void Translate(Vector3 translation, Transform relativeTo)
		{
			position = position + translation;
		}
	}

	public class SpriteRenderer : Behaviour
	{
		public Sprite sprite;
		public Color color = Color.white;
		public int sortingOrder;
	}

	public class Sprite : Object
	{
		public Sprite(string name)
		{
			this.name = name;
		}
	}

	public class BoxCollider2D : Behaviour
	{
	}

	public class AudioSource : Behaviour
	{
		public void Play()
		{
			Engine.Sounds.Add(gameObject.name);
		}
	}

	public class Camera : Behaviour
	{
		/// <summary>
		/// A settable field here; Unity's Camera.main is a read-only property that finds the
		/// enabled camera tagged MainCamera.
		/// </summary>
		public static Camera main;
	}

	public struct Vector2
	{
		public float x, y;

		public Vector2(float x, float y)
		{
			this.x = x;
			this.y = y;
		}

		public static Vector2 left {
			get { return new Vector2(-1f, 0f); }
		}

		public static Vector2 operator *(Vector2 v, float d)
		{
			return new Vector2(v.x * d, v.y * d);
		}

		public static implicit operator Vector3(Vector2 v)
		{
			return new Vector3(v.x, v.y, 0f);
		}
	}

	public struct Vector3
	{
		public float x, y, z;

		public Vector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 zero {
			get { return new Vector3(0f, 0f, 0f); }
		}

		public static Vector3 operator +(Vector3 a, Vector3 b)
		{
			return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		}

		public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
		{
			t = Math.Clamp(t, 0f, 1f);
			return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
		}
	}

	public struct Quaternion
	{
		public static Quaternion identity {
			get { return new Quaternion(); }
		}
	}

	public struct Color
	{
		public float r, g, b, a;

		public Color(float r, float g, float b, float a)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public static Color white {
			get { return new Color(1f, 1f, 1f, 1f); }
		}

		public static Color gray {
			get { return new Color(0.5f, 0.5f, 0.5f, 1f); }
		}
	}

	public static class Mathf
	{
		public static int CeilToInt(float f)
		{
			return (int)Math.Ceiling(f);
		}
	}

	public static class Random
	{
		static System.Random generator = new System.Random();

		public static void InitState(int seed)
		{
			generator = new System.Random(seed);
		}

		// max is excluded, as Unity's int Range.
		public static int Range(int min, int max)
		{
			return generator.Next(min, max);
		}
	}

	public static class Time
	{
		/// <summary>
		/// A fixed 0.02 s per frame here; Unity's deltaTime is read-only and measured each frame.
		/// </summary>
		public static float deltaTime = 0.02f;
		internal static float time;
	}

	public class WaitForSeconds
	{
		internal float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	// Waits for null (a frame), WaitForSeconds (game time) or another Coroutine (its end).
	public class Coroutine
	{
		internal IEnumerator routine;
		internal bool done;
		object waitFor;
		float resumeAt;

		internal bool IsReady()
		{
			Coroutine other = waitFor as Coroutine;
			return other != null ? other.done : Time.time >= resumeAt;
		}

		internal void Step()
		{
			if (!routine.MoveNext()) {
				done = true;
				return;
			}
			waitFor = routine.Current;
			WaitForSeconds wait = waitFor as WaitForSeconds;
			resumeAt = Time.time + (wait != null ? wait.seconds : 0f);
		}
	}

	// Kept in a plain key=value file in the current folder.
	public static class PlayerPrefs
	{
		const string FILE = "PlayerPrefs.txt";
		static Dictionary<string, int> values;

		static Dictionary<string, int> Values {
			get {
				if (values == null) {
					values = File.Exists(FILE)
						? File.ReadAllLines(FILE).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1]))
						: new Dictionary<string, int>();
				}
				return values;
			}
		}

		static void Save()
		{
			File.WriteAllLines(FILE, Values.Select(p => p.Key + "=" + p.Value));
		}

		public static bool HasKey(string key)
		{
			return Values.ContainsKey(key);
		}

		public static int GetInt(string key, int defaultValue = 0)
		{
			return HasKey(key) ? Values[key] : defaultValue;
		}

		public static void SetInt(string key, int value)
		{
			Values[key] = value;
			Save();
		}

		public static void DeleteAll()
		{
			Values.Clear();
			Save();
		}
	}

	public static class Application
	{
		public static void OpenURL(string url)
		{
			Console.WriteLine("URL opened: " + url);
		}
	}

	// Not Unity's: the engine's part, for the start program and the tests.
	public static class Engine
	{
		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<Coroutine> coroutines = new List<Coroutine>();
		static HashSet<MonoBehaviour> started = new HashSet<MonoBehaviour>();
		public static List<string> Sounds = new List<string>();

		public static void Reset()
		{
			objects.Clear();
			coroutines.Clear();
			started.Clear();
			Sounds.Clear();
		}

		internal static void Call(MonoBehaviour target, string method, object value = null)
		{
			MethodInfo m = target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (m == null) return;
			try {
				m.Invoke(target, m.GetParameters().Length == 0 ? null : new object[] { value });
			} catch (TargetInvocationException e) {
				System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
			}
		}

		static IEnumerable<MonoBehaviour> ActiveBehaviours()
		{
			return objects.ToList().Where(o => o.activeInHierarchy)
				.SelectMany(o => o.components.OfType<MonoBehaviour>()).Where(b => b.enabled);
		}

		// Start once on each active behaviour, in the order their objects were made.
		static void StartNew()
		{
			foreach (MonoBehaviour b in ActiveBehaviours().Where(b => started.Add(b)).ToList()) Call(b, "Start");
		}

		public static void Frame()
		{
			StartNew();
			Time.time += Time.deltaTime;
			foreach (MonoBehaviour b in ActiveBehaviours()) Call(b, "Update");
			foreach (Coroutine c in coroutines.ToList()) {
				if (c.IsReady()) c.Step();
			}
			coroutines.RemoveAll(c => c.done);
		}

		// Frames until no coroutine is left.
		public static void Run()
		{
			StartNew();
			while (coroutines.Count > 0) Frame();
		}

		public static GameObject Find(string name)
		{
			return objects.FirstOrDefault(o => o.name == name);
		}

		static bool InView(GameObject go)
		{
			return go.activeInHierarchy && Math.Abs(go.transform.position.x - Camera.main.transform.position.x) < 7f;
		}

		// OnMouseDown on an active object in view whose BoxCollider2D is enabled.
		public static bool Tap(string name)
		{
			GameObject go = Find(name);
			BoxCollider2D collider = go == null ? null : go.GetComponent<BoxCollider2D>();
			if (collider == null || !collider.enabled || !InView(go)) return false;
			foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().ToList()) Call(b, "OnMouseDown");
			return true;
		}

		// Visible sprites and enabled, non-empty texts in the camera's view, top to bottom.
		public static List<string> Screen()
		{
			List<string> lines = new List<string>();
			foreach (GameObject go in objects.Where(InView).OrderByDescending(o => o.transform.position.y).ThenBy(o => o.transform.position.x)) {
				SpriteRenderer sr = go.GetComponent<SpriteRenderer>();
				if (sr != null && sr.enabled && sr.sprite != null && sr.color.a > 0f) lines.Add(go.name + " [" + sr.sprite.name + "]");
				UI.Text text = go.GetComponent<UI.Text>();
				if (text != null && text.enabled && text.text != string.Empty && text.color.a > 0f) lines.Add(go.name + ": " + text.text.Replace("\n", " "));
			}
			return lines;
		}
	}
}
