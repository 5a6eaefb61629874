// Replacement of the Android Native plug-in (SA_Singleton, AndroidCamera, AndroidImagePickResult, AndroidSocialGate).
// There is no phone here: the gallery is the PNG file named by the setting GALLERY_IMAGE, and sharing prints what it would share.
using System;
using System.IO;
using UnityEngine;

public class SA_Singleton<T> : MonoBehaviour where T : MonoBehaviour, new() {
	static T kept;

	public static T instance {
		get {
			if (kept == null) {
				var holder = new GameObject(typeof(T).Name);
				DontDestroyOnLoad(holder);
				kept = holder.AddComponent<T>();
			}
			return kept;
		}
	}
}

public class AndroidCamera : SA_Singleton<AndroidCamera> {
	public event Action<AndroidImagePickResult> OnImagePicked;

	public void GetImageFromGallery() {
		string path = Environment.GetEnvironmentVariable("GALLERY_IMAGE");
		var image = new Texture2D(1, 1);
		bool picked = File.Exists(path) && image.LoadImage(File.ReadAllBytes(path));
		OnImagePicked?.Invoke(new AndroidImagePickResult { IsSucceeded = picked, image = picked ? image : null });
	}
}

public class AndroidImagePickResult {
	public bool IsSucceeded;
	public Texture2D image;
}

public static class AndroidSocialGate {
	public static void StartShareIntent(string caption, string message, Texture2D texture, string packageNamePattern) {
		Console.WriteLine("Share: " + caption + " | " + message + " | picture " + texture.width + "x" + texture.height);
	}
}
