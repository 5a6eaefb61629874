// Stand-in for Unity's UI (UnityEngine.UI), events (UnityEngine.Events) and Unity Ads (UnityEngine.Advertisements):
// plain holders, no layout, no drawing; the ad is a test ad that plays to its end. No Unity code.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.Events {
	public class UnityEvent {
		List<(Object target, string method, object arg)> calls = new List<(Object, string, object)>();
		List<Action> listeners = new List<Action>();

		// A call as a scene stores it: a target, a method name and its argument.
		public void AddPersistentListener(Object target, string method, object arg = null) => calls.Add((target, method, arg));
		public void AddListener(Action call) => listeners.Add(call);

		public void Invoke() {
			foreach (var c in calls.ToList()) Engine.Call(c.target, c.method, c.arg);
			foreach (var l in listeners.ToList()) Engine.Guard(() => { l(); return true; });
		}

		// An Instantiate copy keeps the scene's calls, retargeted to the copies, and drops those added at run time.
		internal UnityEvent Copy(Dictionary<object, object> map) {
			return new UnityEvent { calls = calls.Select(c => (map.TryGetValue(c.target, out var t) ? (Object)t : c.target, c.method, c.arg)).ToList() };
		}
	}
}

namespace UnityEngine.UI {
	public class Text : Behaviour {
		public string text = "";
	}

	public class Image : Behaviour {
		public Color color;
		public Sprite sprite;
		public Material material = new Material(null);
	}

	public class RawImage : Behaviour {
		public Texture texture;
	}

	public class Slider : Behaviour {
		public float value;
	}

	public class Button : Behaviour {
		public bool interactable = true;
		public UnityEvent onClick = new UnityEvent();
	}

	public class InputField : Behaviour {
		public string text = "";
	}

	public class Toggle : Behaviour {
		public ToggleGroup group;
		public UnityEvent onValueChanged = new UnityEvent();
		bool on;

		// Turning one on turns the others of its group off; each change is told.
		public bool isOn {
			get => on;
			set {
				if (on == value) return;
				on = value;
				if (value && group != null) {
					foreach (var t in group.ActiveToggles().Where(t => t != this).ToList()) t.isOn = false;
				}
				onValueChanged.Invoke();
			}
		}
	}

	public class ToggleGroup : Behaviour {
		public IEnumerable<Toggle> ActiveToggles() => Object.FindObjectsOfType(typeof(Toggle)).Cast<Toggle>().Where(t => t.group == this && t.isOn);
	}

	public class GridLayoutGroup : Behaviour {
		public enum Constraint { Flexible, FixedRowCount }
		public Vector2 cellSize;
		public TextAnchor childAlignment;
		public Constraint constraint;
	}
}

namespace UnityEngine.Advertisements {
	public enum ShowResult { Finished }

	public class ShowOptions {
		public Action<ShowResult> resultCallback;
	}

	public static class Advertisement {
		static bool initialized;

		public static void Initialize(string appId, bool testMode) => initialized = !string.IsNullOrEmpty(appId);
		public static bool isReady() => initialized;

		public static void Show(string zoneId, ShowOptions options) {
			Console.WriteLine("Advertisement: test ad played to its end");
			options?.resultCallback?.Invoke(ShowResult.Finished);
		}
	}
}
