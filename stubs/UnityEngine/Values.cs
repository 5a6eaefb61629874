// Stand-in for the Unity engine (UnityEngine.dll): values, textures, resources, settings, input, web requests.
// Written from what the game's scripts, the plug-in replacements and the player call; no Unity code.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using BigGustave;

namespace UnityEngine {
	public record struct Vector2(float x, float y) {
		public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y);
	}

	public record struct Vector3(float x, float y, float z = 0) {
		public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
		public override string ToString() => $"({x:F1}, {y:F1}, {z:F1})";
	}

	public record struct Rect(float x, float y, float width, float height);

	public record struct Color(float r, float g, float b, float a) {
		public Color(float r, float g, float b) : this(r, g, b, 1) { }
		public static Color yellow => new Color(1, 0.92f, 0.016f);
		public static Color red => new Color(1, 0, 0);
		public static Color blue => new Color(0, 0, 1);
		public static Color Lerp(Color a, Color b, float t) => new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
	}

	public enum TextAnchor { UpperCenter, MiddleCenter }
	public enum TextureFormat { RGB24 }
	public enum KeyCode { Escape }
	public enum TouchPhase { Began, Moved, Ended }

	public class SerializeField : Attribute { }

	public class Texture : Object {
		public int width, height;
	}

	// Pixels as Color values, row 0 at the bottom; PNG through BigGustave.
	public class Texture2D : Texture {
		Color[] pixels;

		public Texture2D(int width, int height) {
			Resize(width, height);
		}

		public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }

		public bool Resize(int width, int height) {
			this.width = width;
			this.height = height;
			pixels = new Color[width * height];
			return true;
		}

		public Color GetPixel(int x, int y) => pixels[Index(x, y)];
		public void SetPixel(int x, int y, Color color) => pixels[Index(x, y)] = color;
		int Index(int x, int y) => Math.Clamp(y, 0, height - 1) * width + Math.Clamp(x, 0, width - 1);
		public Color[] GetPixels() => (Color[])pixels.Clone();
		public void SetPixels(Color[] colors) => colors.CopyTo(pixels, 0);
		public void Apply() { }
		/// <summary>
		/// This does nothing here, while Unity copies pixels from the active render target into the
		/// texture.
		/// </summary>
		public void ReadPixels(Rect source, int destX, int destY) { }

		public bool LoadImage(byte[] data) {
			Png png;
			try {
				png = Png.Open(data);
			} catch (Exception) {
				return false;
			}
			Resize(png.Width, png.Height);
			for (int y = 0; y < height; y++) {
				for (int x = 0; x < width; x++) {
					var p = png.GetPixel(x, height - 1 - y);
					SetPixel(x, y, new Color(p.R / 255f, p.G / 255f, p.B / 255f, p.A / 255f));
				}
			}
			return true;
		}

		public byte[] EncodeToPNG() {
			var png = PngBuilder.Create(width, height, true);
			for (int y = 0; y < height; y++) {
				for (int x = 0; x < width; x++) {
					var c = GetPixel(x, y);
					png.SetPixel(new Pixel(Byte(c.r), Byte(c.g), Byte(c.b), Byte(c.a), false), x, height - 1 - y);
				}
			}
			return png.Save();
		}

		static byte Byte(float f) => (byte)Math.Round(Math.Clamp(f, 0, 1) * 255);
	}

	public class Sprite : Object {
		public Texture2D texture;
		/// <summary>
		/// This ignores rect, pivot and pixelsPerUnit, which Unity uses to cut and scale the
		/// sprite.
		/// </summary>
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) => new Sprite { texture = texture };
	}

	public class Shader : Object {
		/// <summary>
		/// This always returns a shader, while Unity returns null for a name it cannot find.
		/// </summary>
		public static Shader Find(string name) => new Shader { name = name };
	}

	public class Material : Object {
		public Shader shader;
		public Texture mainTexture;
		public Material(Shader shader) { this.shader = shader; }
	}

	public class TextAsset : Object {
		public byte[] bytes;
		public string text => Encoding.UTF8.GetString(bytes);
	}

	public class AudioClip : Object { }

	public class AudioSource : Behaviour {
		public AudioClip clip;
		/// <summary>
		/// These are empty here, so no sound plays, unlike Unity.
		/// </summary>
		public void Play() { }
		public void Stop() { }
	}

	public class TextMesh : Component {
		public string text = "";
	}

	public class Renderer : Component {
		public Material material, sharedMaterial;
	}

	public class LineRenderer : Renderer {
		public Color startColor, endColor;
		public float startWidth, endWidth;
		public Vector3[] positions = new Vector3[0];
		public void SetColors(Color start, Color end) { startColor = start; endColor = end; }
		public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
		public void SetVertexCount(int count) => positions = new Vector3[count];
		public void SetPosition(int index, Vector3 position) => positions[index] = position;
	}

	// An orthographic camera, one unit a pixel: screen and world points are the same.
	public class Camera : Behaviour {
		public static Camera main => (Camera)Object.FindObjectsOfType(typeof(Camera)).FirstOrDefault();
		public Vector3 ScreenToWorldPoint(Vector3 position) => position;
		public Vector3 WorldToScreenPoint(Vector3 position) => position;
		/// <summary>
		/// This returns an empty Ray, while Unity builds one from the camera through the point.
		/// </summary>
		public Ray ScreenPointToRay(Vector3 position) => new Ray();
	}

	public struct Ray { }

	public struct RaycastHit {
		public Transform transform;
		public Collider collider;
		public Vector2 textureCoord;
	}

	// There is no physics world here: a ray never hits.
	public static class Physics {
		/// <summary>
		/// Here a raycast always misses, while Unity tests the ray against colliders in the scene.
		/// </summary>
		public static bool Raycast(Ray ray, out RaycastHit hit) {
			hit = default(RaycastHit);
			return false;
		}
	}

	public class Collider : Component { }
	public class MeshCollider : Collider { }

	public abstract class Collider2D : Behaviour {
		public abstract bool OverlapPoint(Vector2 point);
	}

	public class BoxCollider2D : Collider2D {
		public Vector2 size;
		public override bool OverlapPoint(Vector2 p) => Math.Abs(p.x - transform.position.x) <= size.x / 2 && Math.Abs(p.y - transform.position.y) <= size.y / 2;
	}

	public struct Touch {
		public int fingerId;
		public Vector2 position;
		public TouchPhase phase;
	}

	// Fed by the player; an edge (down, up, key) lasts one frame.
	public static class Input {
		public static Vector3 mousePosition;
		public static bool mouseDown, mouseHeld, mouseUp;
		public static KeyCode? keyDown;
		public static Touch[] touches = new Touch[0];
		public static int touchCount => touches.Length;
		public static bool GetKeyDown(KeyCode key) => keyDown == key;
		public static bool GetMouseButtonDown(int button) => mouseDown;
		public static bool GetMouseButton(int button) => mouseHeld;
		public static bool GetMouseButtonUp(int button) => mouseUp;
	}

	public static class Screen {
		/// <summary>
		/// This is fixed at 800 by 1280, while Unity reports the real screen size.
		/// </summary>
		public static int width => 800;
		public static int height => 1280;
	}

	public static class Time {
		static Stopwatch clock = Stopwatch.StartNew();
		/// <summary>
		/// This is wall-clock time that keeps changing within a frame, while Unity's Time.time
		/// stays fixed for the whole frame.
		/// </summary>
		public static float time => (float)clock.Elapsed.TotalSeconds;
	}

	public static class Random {
		static System.Random random = new System.Random();
		public static int Range(int min, int max) => random.Next(min, max);
	}

	public static class Application {
		public static int loadedLevel;
		public static string dataPath = Path.Combine(AppContext.BaseDirectory, "Assets");
		public static string persistentDataPath;
		public static void LoadLevel(int index) => Engine.pending = index;
		public static void Quit() => Engine.quit = true;
		/// <summary>
		/// This prints the URL instead of opening it as Unity does.
		/// </summary>
		public static void OpenURL(string url) => Console.WriteLine("OpenURL " + url);
	}

	public static class Resources {
		public static Object Load(string path) {
			var dir = Path.Combine(Application.dataPath, "Resources", Path.GetDirectoryName(path));
			var file = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault() : null;
			if (file == null) return null;
			var bytes = File.ReadAllBytes(file);
			if (Path.GetExtension(file) != ".png") return new TextAsset { bytes = bytes };
			var tex = new Texture2D(1, 1);
			tex.LoadImage(bytes);
			return tex;
		}
	}

	// Kept in the file "prefs" in persistentDataPath, a key and its value a line; read once for each folder.
	public static class PlayerPrefs {
		static string file => Path.Combine(Application.persistentDataPath, "prefs");
		static string readFrom;
		static Dictionary<string, string> prefs;

		static Dictionary<string, string> Read() {
			if (readFrom != file) {
				prefs = File.Exists(file) ? File.ReadLines(file).Select(l => l.Split('\t')).ToDictionary(a => a[0], a => a[1]) : new Dictionary<string, string>();
				readFrom = file;
			}
			return prefs;
		}

		static void Write(string key, object value) {
			var prefs = Read();
			prefs[key] = value.ToString();
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllLines(file, prefs.Select(p => p.Key + "\t" + p.Value));
		}

		public static int GetInt(string key, int defaultValue = 0) => Read().TryGetValue(key, out var v) ? int.Parse(v) : defaultValue;
		public static string GetString(string key, string defaultValue = "") => Read().TryGetValue(key, out var v) ? v : defaultValue;
		public static void SetInt(string key, int value) => Write(key, value);
		public static void SetString(string key, string value) => Write(key, value);
		public static bool HasKey(string key) => Read().ContainsKey(key);
	}

	public class WaitForEndOfFrame { }

	public class WaitForSeconds {
		internal float until;
		public WaitForSeconds(float seconds) { until = Time.time + seconds; }
	}

	public class WWWForm {
		internal List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
		public void AddField(string fieldName, string value) => fields.Add(new KeyValuePair<string, string>(fieldName, value));
	}

	// GET, or a form POST, through HttpClient (which honours http_proxy).
	public class WWW {
		Task request;
		public string error;
		public byte[] bytes;

		public WWW(string url, WWWForm form = null) {
			request = Send(url, form);
		}

		async Task Send(string url, WWWForm form) {
			try {
				var client = new HttpClient();
				var response = form == null ? await client.GetAsync(url) : await client.PostAsync(url, new FormUrlEncodedContent(form.fields));
				bytes = await response.Content.ReadAsByteArrayAsync();
				if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
			} catch (Exception e) {
				error = e.Message;
			}
		}

		public bool isDone => request.IsCompleted;
		/// <summary>
		/// This is only 0 or 1, while Unity reports fractional progress.
		/// </summary>
		public float progress => isDone ? 1 : 0;
		public string text => Encoding.UTF8.GetString(bytes);
	}
}
