/*
 * Keeps a single music object alive across scene loads and destroys any later duplicate.
 */
using UnityEngine;

public class BGM : MonoBehaviour {

	void Awake ()
	{
		DontDestroyOnLoad (gameObject);

		if (FindObjectsOfType (GetType ()).Length > 1) {
			Destroy (gameObject);
		}
	}
}
