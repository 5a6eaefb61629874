// Stand-in for the Unity engine (UnityEngine.dll): objects, components, scenes, frames and coroutines.
// Written from what the game's scripts, the plug-in replacements and the player call; no Unity code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine {
	public class Object {
		public string name;

		public static Object Instantiate(Object original) {
			var map = new Dictionary<object, object>();
			// Unity also clones components; here a component argument throws on this cast.
			var copy = Copy((GameObject)original, map);
			foreach (var c in map.Values.OfType<Component>()) {
				for (var t = c.GetType(); t != null; t = t.BaseType) {
					foreach (var f in t.GetFields(Engine.Flags | BindingFlags.DeclaredOnly)) {
						var v = f.GetValue(c);
						if (v is UnityEvent e) f.SetValue(c, e.Copy(map));
						else if (v != null && map.TryGetValue(v, out var m)) f.SetValue(c, m);
					}
				}
				if (c is MonoBehaviour b) b.awoken = b.started = false;
			}
			copy.name += "(Clone)";
			copy.transform.parent = null;
			Engine.Wake();
			return copy;
		}

		static GameObject Copy(GameObject g, Dictionary<object, object> map) {
			var copy = (GameObject)g.MemberwiseClone();
			map[g] = copy;
			copy.components = g.components.Select(c => (Component)(map[c] = c.MemberwiseClone())).ToList();
			copy.transform = (Transform)map[g.transform];
			copy.transform.children = g.transform.children.Select(t => Copy(t.gameObject, map).transform).ToList();
			Engine.objects.Add(copy);
			return copy;
		}

		/// <summary>
		/// Unity destroys components too and defers removal to the frame's end; here only
		/// GameObjects, at once.
		/// </summary>
		public static void Destroy(Object obj) {
			if (obj is GameObject g) {
				Engine.objects.Remove(g);
				foreach (Transform t in g.transform) Destroy(t.gameObject);
			}
		}

		/// <summary>
		/// Unity keeps a component's GameObject; this cast throws for components.
		/// </summary>
		public static void DontDestroyOnLoad(Object target) {
			((GameObject)target).keep = true;
		}

		/// <summary>
		/// Unlike Unity, components of inactive GameObjects are returned too.
		/// </summary>
		public static Object[] FindObjectsOfType(Type type) {
			return Engine.objects.SelectMany(g => g.components).Where(type.IsInstanceOfType).ToArray();
		}
	}

	public class GameObject : Object {
		internal List<Component> components = new List<Component>();
		internal bool keep;
		bool active = true;
		public Transform transform;

		public GameObject(string name) {
			this.name = name;
			// Unity gives a new GameObject a plain Transform, not a RectTransform.
			transform = AddComponent<RectTransform>();
			Engine.objects.Add(this);
		}

		public bool activeSelf => active;
		internal bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
		internal bool kept => keep || transform.parent != null && transform.parent.gameObject.kept;

		/// <summary>
		/// No OnEnable or OnDisable is sent, unlike Unity.
		/// </summary>
		public void SetActive(bool value) {
			active = value;
		}

		public T AddComponent<T>() where T : Component, new() {
			// Unity runs Awake at once on an active object; here it waits for Engine.Wake.
			var c = new T { gameObject = this };
			components.Add(c);
			return c;
		}

		public T GetComponent<T>() {
			return components.OfType<T>().FirstOrDefault();
		}

		public T GetComponentInChildren<T>() {
			if (!active) return default(T);
			var found = GetComponent<T>();
			foreach (Transform t in transform) {
				if (found == null) found = t.gameObject.GetComponentInChildren<T>();
			}
			return found;
		}

		/// <summary>
		/// A message with no receiver is silently ignored, while Unity logs an error by default.
		/// </summary>
		public void SendMessage(string methodName) {
			foreach (var c in components.ToList()) Engine.Call(c, methodName);
		}
	}

	public class Component : Object {
		public GameObject gameObject;
		public Transform transform => gameObject.transform;

		public T GetComponent<T>() {
			return gameObject.GetComponent<T>();
		}

		public T GetComponentInChildren<T>() {
			return gameObject.GetComponentInChildren<T>();
		}
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {
		internal bool awoken, started;

		public void StartCoroutine(IEnumerator routine) {
			Engine.Start(this, routine);
		}

		public void StopAllCoroutines() {
			Engine.routines.RemoveAll(r => r.owner == this);
		}

		public static void print(object message) {
			Console.WriteLine(message);
		}
	}

	public class Transform : Component, IEnumerable {
		internal List<Transform> children = new List<Transform>();
		public Transform parent { get; internal set; }
		public Vector3 position;
		public Vector3 localScale;

		public Transform GetChild(int index) {
			return children[index];
		}

		public Transform FindChild(string name) {
			return children.Find(c => c.gameObject.name == name);
		}

		public void SetParent(Transform p) {
			parent?.children.Remove(this);
			parent = p;
			p?.children.Add(this);
		}

		public IEnumerator GetEnumerator() {
			return children.ToList().GetEnumerator();
		}
	}

	public class RectTransform : Transform {
		public Vector2 sizeDelta;
	}

	// The player's side of the engine: it registers the scene builders, loads a scene and runs frames.
	public static class Engine {
		internal const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<(MonoBehaviour owner, IEnumerator routine, int frame)> routines = new List<(MonoBehaviour, IEnumerator, int)>();
		static int frame;
		internal static int? pending;
		public static Action[] scenes;
		public static bool quit;

		public static void Reset() {
			objects.Clear();
			routines.Clear();
			pending = null;
			quit = false;
		}

		public static void Load(int index) {
			objects.RemoveAll(g => !g.kept);
			scenes[index]();
			Application.loadedLevel = index;
			Wake();
		}

		public static void Frame() {
			frame++;
			Wake();
			foreach (var b in Behaviours()) {
				if (!b.started && Live(b)) {
					b.started = true;
					Call(b, "Start");
				}
			}
			foreach (var b in Behaviours()) {
				if (b.enabled && Live(b)) Call(b, "Update");
			}
			Step(false);
			Step(true);
			Input.mouseDown = Input.mouseUp = false;
			Input.keyDown = null;
			if (pending != null) {
				int index = pending.Value;
				pending = null;
				Load(index);
			}
		}

		internal static void Wake() {
			foreach (var b in Behaviours()) {
				if (!b.awoken && Live(b)) {
					b.awoken = true;
					Call(b, "Awake");
				}
			}
		}

		static List<MonoBehaviour> Behaviours() {
			return objects.SelectMany(g => g.components).OfType<MonoBehaviour>().ToList();
		}

		static bool Live(MonoBehaviour b) {
			return objects.Contains(b.gameObject) && b.gameObject.activeInHierarchy;
		}

		internal static void Start(MonoBehaviour owner, IEnumerator routine) {
			if (Guard(routine.MoveNext)) routines.Add((owner, routine, frame));
		}

		static void Step(bool endOfFrame) {
			foreach (var r in routines.ToList()) {
				var y = r.routine.Current;
				bool ready = y is WaitForEndOfFrame ? endOfFrame : !endOfFrame
					&& (y is WaitForSeconds w ? Time.time >= w.until : y is WWW www ? www.isDone : r.frame < frame);
				if (!Live(r.owner)) routines.Remove(r);
				else if (ready) {
					routines.Remove(r);
					if (Guard(r.routine.MoveNext)) routines.Add((r.owner, r.routine, frame));
				}
			}
		}

		// Calls a method by name, as a scene's event or the engine's messages do.
		internal static void Call(object target, string method, object arg = null) {
			var m = target.GetType().GetMethod(method, Flags, null, arg == null ? Type.EmptyTypes : new[] { arg.GetType() }, null);
			Guard(() => {
				m?.Invoke(target, arg == null ? null : new[] { arg });
				return true;
			});
		}

		// Runs a script's step; its error is printed, as Unity logs it, and the player goes on.
		internal static bool Guard(Func<bool> step) {
			try {
				return step();
			} catch (Exception e) {
				Console.WriteLine((e as TargetInvocationException)?.InnerException ?? e);
				return false;
			}
		}
	}
}
