// Stand-in for the Unity engine (UnityEngine, UnityEngine.UI, UnityEngine.EventSystems, UnityEngine.SceneManagement):
// a scene of GameObjects that a host runs frame by frame through Engine and Input. No renderer: nothing is drawn.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public class HideInInspector : Attribute {}
	public enum KeyCode { A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z }
	public static class Screen {}
	public record struct Color(float r, float g, float b, float a = 1);
	public struct Material { public Color color; }

	public struct Vector2(float x, float y) {
		public float x = x, y = y;
		public Vector2 normalized { get { var m = MathF.Sqrt(x * x + y * y); return m == 0 ? this : new(x / m, y / m); } }
	}

	public struct Vector3(float x, float y, float z) {
		public float x = x, y = y, z = z;
		public static Vector3 zero => default;
		public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator *(Vector3 a, float f) => new(a.x * f, a.y * f, a.z * f);
		public static float Distance(Vector3 a, Vector3 b) { var d = a - b; return MathF.Sqrt(d.x * d.x + d.y * d.y + d.z * d.z); }
		public static Vector3 MoveTowards(Vector3 from, Vector3 to, float maxDistance) { var d = Distance(from, to); return d <= maxDistance ? to : from + (to - from) * (maxDistance / d); }
		public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
	}

	public static class Time {
		internal static double now;
		public static float deltaTime;
		public static float time => (float)now;
	}

	public static class Debug { public static void Log(object message) => Console.WriteLine(message); }

	public static class Random {
		static readonly System.Random random = new();
		public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
		public static int Range(int min, int max) => random.Next(min, max);
	}

	public static class PlayerPrefs {
		const string path = "PlayerPrefs.txt";
		static Dictionary<string, int> Load() => File.Exists(path) ? File.ReadAllLines(path).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1])) : new();
		public static int GetInt(string key, int defaultValue) => Load().TryGetValue(key, out var v) ? v : defaultValue;
		public static void SetInt(string key, int value) { var all = Load(); all[key] = value; File.WriteAllLines(path, all.Select(p => p.Key + "=" + p.Value)); }
	}

	public static class ScreenCapture {
		public static void CaptureScreenshot(string filename) {
			File.WriteAllBytes(filename, []);
			Debug.Log("Screenshot " + filename + " saved (blank: there is no renderer)");
		}
	}

	public static class Input {
		public static Vector3 mousePosition;
		internal static bool down, held, up;
		static KeyCode? key;
		/// <summary>
		/// The button number is ignored, so every button reports the one simulated mouse, unlike
		/// Unity, which tracks each button separately.
		/// </summary>
		public static bool GetMouseButtonDown(int button) => down;
		public static bool GetMouseButton(int button) => held;
		public static bool GetMouseButtonUp(int button) => up;
		public static bool GetKeyDown(KeyCode k) => key == k;
		// The host's side: a press, a release or a key shows in the next frame only.
		public static void Press(float x, float y) { mousePosition = new(x, y, 0); down = held = true; }
		public static void Release() { held = false; up = true; }
		public static void PressKey(KeyCode k) => key = k;
		internal static void EndFrame() { down = up = false; key = null; }
	}

	public class WaitForSeconds(float seconds) { internal float seconds = seconds; }

	public class Object {
		public static void Destroy(GameObject o) => Engine.dead.Add(o);
		/// <summary>
		/// Only components are searched, so FindObjectsOfType&lt;GameObject&gt;() gives an empty
		/// array here, where Unity returns the active GameObjects.
		/// </summary>
		public static T[] FindObjectsOfType<T>() where T : Object => GameObject.all.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<T>().ToArray();

		// Copies the object with its children and components; references into the original's hierarchy point into the copy's.
		public static T Instantiate<T>(T original) where T : Object {
			var map = new Dictionary<Object, Object>();
			Copy(((original as Component)?.gameObject ?? original as GameObject).transform, map);
			foreach (var o in map.Values)
				for (var t = o.GetType(); t != typeof(Object); t = t.BaseType)
					foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (f.GetValue(o) is Object r && map.TryGetValue(r, out var copy)) f.SetValue(o, copy);
			return (T)map[original];
		}
		static Transform Copy(Transform t, Dictionary<Object, Object> map) {
			var g = (GameObject)t.gameObject.MemberwiseClone();
			map[t.gameObject] = g;
			g.components = new();
			foreach (var c in t.gameObject.components) {
				var n = (Component)c.MemberwiseClone();
				n.state = 0;
				g.components.Add(n);
				map[c] = n;
			}
			var copy = (Transform)map[t];
			copy.children = t.children.Select(child => Copy(child, map)).ToList();
			GameObject.all.Add(g);
			return copy;
		}
	}

	public class GameObject : Object {
		internal static List<GameObject> all = new();
		internal List<Component> components = new();
		bool active = true;
		public string name;
		public Transform transform;
		public GameObject(string name) { this.name = name; transform = AddComponent<Transform>(); all.Add(this); }
		public T AddComponent<T>() where T : Component, new() { var c = new T { gameObject = this }; components.Add(c); return c; }
		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
		public void SetActive(bool value) => active = value;
		public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
	}

	public class Component : Object {
		public GameObject gameObject;
		internal int state; // 0 new, 1 awoken, 2 started
		public Transform transform => gameObject.transform;
		public T GetComponent<T>() => gameObject.GetComponent<T>();
	}

	public class Transform : Component {
		Transform parentTransform;
		internal List<Transform> children = new();
		public Vector3 localPosition, eulerAngles, localScale = new(1, 1, 1);
		public Vector3 position {
			// World position here only adds the parents' positions; Unity also applies their
			// rotation and scale.
			get => parentTransform == null ? localPosition : parentTransform.position + localPosition;
			set => localPosition = parentTransform == null ? value : value - parentTransform.position;
		}
		// Keeps the world position, as Unity does.
		public Transform parent {
			get => parentTransform;
			// A null parent throws here, unlike Unity, where it moves the object to the scene
			// root.
			set { var p = position; parentTransform?.children.Remove(this); parentTransform = value; value.children.Add(this); position = p; }
		}
	}

	public class MeshRenderer : Component { public Material material; }

	public class MonoBehaviour : Component {
		static readonly Dictionary<(Type, string), MethodInfo> methods = new();
		// Unity's messages are found by name, whatever their visibility.
		internal object Send(string name) {
			if (!methods.TryGetValue((GetType(), name), out var m)) methods[(GetType(), name)] = m = GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			return m?.Invoke(this, null);
		}
		public void Invoke(string methodName, float time) => Engine.timers.Add(new(this, methodName, null, Time.now + time, Engine.frame));
		public void CancelInvoke(string methodName) => Drop(methodName, false);
		public void StartCoroutine(string methodName) => Engine.Resume(this, methodName, (IEnumerator)Send(methodName));
		public void StopCoroutine(string methodName) => Drop(methodName, true);
		void Drop(string name, bool coroutine) => Engine.timers.RemoveAll(t => t.behaviour == this && t.name == name && (t.routine != null) == coroutine);
	}

	// The host's driver: Unity's player loop, one call a frame.
	public static class Engine {
		internal record Timer(MonoBehaviour behaviour, string name, IEnumerator routine, double at, int frame);
		internal static List<Timer> timers = new();
		internal static List<GameObject> dead = new();
		internal static int frame;

		public static void Reset() {
			GameObject.all.Clear(); timers.Clear(); dead.Clear();
			Time.now = 0;
			Input.held = false; Input.EndFrame();
		}

		internal static void Resume(MonoBehaviour b, string name, IEnumerator routine) {
			// Only WaitForSeconds delays by time; any other yielded value, a nested coroutine too,
			// waits one frame, where Unity waits for the nested one to finish.
			if (routine.MoveNext()) timers.Add(new(b, name, routine, Time.now + ((routine.Current as WaitForSeconds)?.seconds ?? 0), frame));
		}

		public static void Frame(float deltaTime) {
			frame++;
			Time.deltaTime = deltaTime;
			Time.now += deltaTime;
			var live = GameObject.all.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<MonoBehaviour>().ToList();
			// Only Awake, Start and Update are sent, Awake in the first frame the object is
			// active; Unity calls Awake when an active object is created and also sends OnEnable,
			// OnDisable and LateUpdate.
			foreach (var c in live.Where(c => c.state == 0)) { c.state = 1; c.Send("Awake"); }
			foreach (var c in live.Where(c => c.state == 1)) { c.state = 2; c.Send("Start"); }
			// Every active pointer handler gets the press wherever it falls; Unity's event system
			// sends it only to the object under the pointer.
			if (Input.down)
				foreach (var h in live.OfType<EventSystems.IPointerDownHandler>().Where(h => ((Component)h).gameObject.activeInHierarchy)) h.OnPointerDown(new());
			foreach (var c in live) if (c.gameObject.activeInHierarchy) c.Send("Update");
			foreach (var t in timers.ToList())
				if (frame > t.frame && Time.now + 1e-6 >= t.at && timers.Remove(t)) {
					if (t.routine == null) t.behaviour.Send(t.name);
					else Resume(t.behaviour, t.name, t.routine);
				}
			dead.ForEach(Remove);
			dead.Clear();
			Input.EndFrame();
		}
		static void Remove(GameObject g) { GameObject.all.Remove(g); g.transform.children.ForEach(c => Remove(c.gameObject)); }
	}
}

namespace UnityEngine.UI {
	public class Text : Component { public string text; public Color color; }
}

namespace UnityEngine.EventSystems {
	public class PointerEventData {}
	public interface IPointerDownHandler { void OnPointerDown(PointerEventData eventData); }
}

namespace UnityEngine.SceneManagement {}
