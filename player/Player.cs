// Does the Unity player's part: builds each scene in code, as its .unity file would, runs frames and
// turns typed commands into input. dotnet run --project player [-- lab]
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static partial class Player {
	/// <summary>
	/// Scene 3 is the Lab when the first argument is "lab"; otherwise scene 0, the Cover, loads.
	/// Each stdin line goes through Do and its output is printed. The loop stops at end of input or
	/// once the game sets Engine.quit.
	/// </summary>
	public static void Main(string[] args) {
		string home = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
		Start(args.Length > 0 && args[0] == "lab" ? 3 : 0, Path.Combine(home, ".config/unity3d/quizstudio/animequiz2"));
		for (string line; !Engine.quit && (line = Console.ReadLine()) != null;) Console.Write(Do(line));
	}

	/// <summary>
	/// The array index is the number that Engine.Load and Application.LoadLevel take: 0 Cover, 1
	/// Menu, 2 Game, 3 Lab. The data path is set before Load so that the scene it builds already
	/// uses that folder.
	/// </summary>
	public static void Start(int scene, string persistentDataPath) {
		Engine.Reset();
		Application.persistentDataPath = persistentDataPath;
		Engine.scenes = new Action[] { Cover, Menu, Game, Lab };
		Engine.Load(scene);
	}

	// Runs one command, then a frame; returns what "show" prints after its frame.
	public static string Do(string line) {
		var word = line.Split(' ');
		// rest is everything after the first space. For example, "type nama Ayu Dewi" gives rest
		// "nama Ayu Dewi". Because NAME is word[1], a name or label with a space cannot be clicked
		// or typed into.
		string rest = word.Length > 1 ? line.Substring(word[0].Length + 1) : "", shown = "";
		switch (word[0]) {
			case "click":
				// Disabled or non-interactable buttons are skipped. The optional N counts the
				// remaining matches from 1, so "click OK 2" takes the second. Too few matches
				// gives null, which is reported as "no button".
				var button = Shown().Select(g => g.GetComponent<Button>())
					.Where(b => b != null && b.enabled && b.interactable && (b.gameObject.name == word[1] || Label(b.gameObject) == word[1]))
					.ElementAtOrDefault(word.Length > 2 ? int.Parse(word[2]) - 1 : 0);
				if (button == null) shown = "no button " + word[1] + "\n";
				else button.onClick.Invoke();
				break;
			case "type":
				// For "nama Ayu Dewi", skipping "nama" and trimming leaves "Ayu Dewi". First
				// throws if no shown object has that name.
				Shown().First(g => g.name == word[1]).GetComponent<InputField>().text = rest.Substring(word[1].Length).TrimStart();
				break;
			case "toggle":
				// The whole rest is the name, so "toggle Local Game" matches the label. It only
				// turns a toggle on; the Toggle setter turns the others in its group off.
				Shown().Select(g => g.GetComponent<Toggle>()).First(t => t != null && (t.gameObject.name == rest || Label(t.gameObject) == rest)).isOn = true;
				break;
			case "key":
				// Any argument gives Escape.
				Input.keyDown = KeyCode.Escape;
				break;
			case "drag":
				var p = word.Skip(1).Select(float.Parse).ToArray();
				// One step per 10 units of distance, at least 1. Example: "drag 0 0 30 40" is 50
				// long, so 5 steps and 6 frames, at (0,0), (6,8) and so on up to (30,40).
				int steps = Math.Max(1, (int)(Math.Sqrt((p[2] - p[0]) * (p[2] - p[0]) + (p[3] - p[1]) * (p[3] - p[1])) / 10));
				Input.mousePosition = new Vector2(p[0], p[1]);
				Input.mouseDown = Input.mouseHeld = true;
				for (int i = 0; i <= steps; i++) {
					if (i > 0) Input.mousePosition = new Vector2(p[0] + (p[2] - p[0]) * i / steps, p[1] + (p[3] - p[1]) * i / steps);
					Engine.Frame();
				}
				Input.mouseHeld = false;
				// The mouseUp edge is seen by the frame that every command runs below.
				Input.mouseUp = true;
				break;
			case "wait":
				// Time.time is wall-clock time, so the number of frames depends on how long each
				// frame takes plus the 10 ms sleep.
				for (float end = Time.time + float.Parse(rest); Time.time < end && !Engine.quit; Thread.Sleep(10)) Engine.Frame();
				break;
			case "show":
				break;
			default:
				shown = "commands: click NAME [N], type NAME TEXT, toggle NAME, key escape, drag X1 Y1 X2 Y2, wait SECONDS, show\n";
				break;
		}
		// Every command, including show and unknown ones, ends with this frame, so show prints the
		// state after it.
		Engine.Frame();
		if (word[0] == "show") {
			foreach (var g in Shown()) {
				// An enabled Text wins, then a TextMesh, then an InputField; a disabled Text falls
				// through.
				var text = g.GetComponent<Text>() is { enabled: true } t ? t.text : g.GetComponent<TextMesh>()?.text ?? g.GetComponent<InputField>()?.text;
				// A slider of 0.5 prints "0.5" and one of 1/3 prints "0.33"; a Toggle prints True
				// or False.
				var value = g.GetComponent<Slider>()?.value.ToString("0.##") ?? g.GetComponent<Toggle>()?.isOn.ToString();
				var b = g.GetComponent<Button>();
				if (text != null || value != null || b != null) {
					// Newlines are escaped so each object stays on one line, for example "Next
					// [button]" or "Progress = 0.5". A disabled or non-interactable button shows
					// "[off]".
					shown += g.name + (text != null ? ": " + text.Replace("\n", "\\n") : "") + (value != null ? " = " + value : "")
						+ (b == null ? "" : b.enabled && b.interactable ? " [button]" : " [off]") + "\n";
				}
			}
		}
		return shown;
	}

	// The active objects, roots in order and each one's children depth first.
	static IEnumerable<GameObject> Shown() {
		return Object.FindObjectsOfType(typeof(Transform)).Cast<Transform>().Where(t => t.parent == null).SelectMany(t => Tree(t.gameObject));
	}

	static IEnumerable<GameObject> Tree(GameObject g) {
		// An inactive object yields nothing, and neither do its active children, because the check
		// is repeated at every level.
		return g.activeSelf ? new[] { g }.Concat(g.transform.Cast<Transform>().SelectMany(t => Tree(t.gameObject))) : new GameObject[0];
	}

	static string Label(GameObject g) {
		// The first Text in the object or its children, else the first TextMesh; null if there is
		// neither.
		return g.GetComponentInChildren<Text>()?.text ?? g.GetComponentInChildren<TextMesh>()?.text;
	}

	static GameObject Obj(string name, GameObject parent = null, string text = null, bool active = true) {
		var g = new GameObject(name);
		g.transform.SetParent(parent?.transform);
		if (text != null) g.AddComponent<Text>().text = text;
		// It is parented and given its text before being deactivated, so a hidden object is fully
		// built.
		g.SetActive(active);
		return g;
	}

	static GameObject Btn(string name, GameObject parent, Object target, string method, object arg = null, string label = null) {
		var g = Obj(name, parent);
		// The call is stored as a persistent call with its argument, and Instantiate copies keep
		// persistent calls.
		g.AddComponent<Button>().onClick.AddPersistentListener(target, method, arg);
		// The child is named "Text", so click matches either the button name or this label.
		if (label != null) Obj("Text", g, label);
		return g;
	}

	static GameObject Mesh(string name, GameObject parent, string text = "") {
		var g = Obj(name, parent);
		g.AddComponent<TextMesh>().text = text;
		return g;
	}

	// Sets a field, private [SerializeField] ones too, as the scene loader does.
	static void Set(object target, string field, object value) {
		// GetField returns null for a missing name, and SetValue then throws. Private fields
		// declared on a base class are not found this way.
		target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
	}
}
