// Replacement of the PlayerPrefsX script: booleans kept as 1 or 0 in PlayerPrefs.
using UnityEngine;

public static class PlayerPrefsX {
	public static void SetBool(string name, bool value) {
		PlayerPrefs.SetInt(name, value ? 1 : 0);
	}

	public static bool GetBool(string name, bool defaultValue = false) {
		return PlayerPrefs.HasKey(name) ? PlayerPrefs.GetInt(name) == 1 : defaultValue;
	}
}
