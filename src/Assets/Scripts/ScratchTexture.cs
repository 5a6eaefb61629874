/*
 * Keeps scratched overlays in ten-slot static arrays per puzzle type across scene loads; later
 * duplicate instances destroy themselves.
 */
using UnityEngine;

public class ScratchTexture : MonoBehaviour {

    public static Texture2D[] textureRegular = new Texture2D[10];
    public static Texture2D[] textureLocal = new Texture2D[10];

    private void Start() {

        DontDestroyOnLoad(gameObject);

        if (FindObjectsOfType(GetType()).Length > 1) {
            Destroy(gameObject);
        }
    }

    private void Update() {

    }

}
