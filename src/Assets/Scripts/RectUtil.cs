/*
 * Runs the scratch-off overlay that hides the picture: Start picks the overlay from
 * ScratchTexture's static cache, from the PNG saved by GameManager.Back, or from the default
 * resource. It then scales the overlay to a square and sets the scratch allowance from its size.
 * Dragging a touch or the mouse over the collider clears a square of pixels and counts how many
 * were still visible, which drives the reveal bar and the coin reward.
 */
using UnityEngine;

public class RectUtil : MonoBehaviour {

	public UnityEngine.UI.Slider revealBar;

    public TextAsset[] tekstureRegular;
    public TextAsset[] textureLokal;

    private Texture2D texture;

    private void Start() {

        texture = new Texture2D(Screen.width*512/800, Screen.width * 512 / 80);

        if (GameManager.typeSoal == "regular" && ScratchTexture.textureRegular[GameManager.pack] != null) {
            texture = ScratchTexture.textureRegular[GameManager.pack];
            GetComponent<UnityEngine.UI.RawImage>().texture = texture;
        } else if (GameManager.typeSoal == "local" && ScratchTexture.textureLocal[GameManager.pack] != null) {
            texture = ScratchTexture.textureLocal[GameManager.pack];
            GetComponent<UnityEngine.UI.RawImage>().texture = texture;
        } else if (!PlayerPrefsX.GetBool("lastOpenTilei" + GameManager.typeSoal + GameManager.pack, true)) {
            string t = Application.persistentDataPath + "//ScrathedPic" + GameManager.typeSoal + GameManager.pack + ".png.bytes";

            if (!System.IO.File.Exists(t)) {
                LoadDefault();
            } else {
                texture.LoadImage(System.IO.File.ReadAllBytes(t));
            }
            GetComponent<UnityEngine.UI.RawImage>().texture = texture;
        } else {
            LoadDefault();
        }

        //scale the texture
        TextureScale.Bilinear(texture, Screen.width * 512/ 800, Screen.width * 512 / 800);

        // Allowance is 30 percent of the pixels, e.g. 691 by 691 gives 143244, and each extra
        // purchase is worth 5 percent, 23874.
        DataManager.maxReveal = texture.width * texture.height*30/100;
        DataManager.aditionalReveal = texture.width * texture.height * 5 / 100;
    }

    public void LoadDefault() {
        TextAsset newTex = Resources.Load("scratch.png") as TextAsset;

        texture.LoadImage(newTex.bytes);
        GetComponent<UnityEngine.UI.RawImage>().texture = texture;
    }

	void Update () {
        
        // Bar runs from full down to empty, e.g. 71622 scratched out of 143244 gives 0.5.
        revealBar.value = 1f-(float)DataManager.currentReveal / DataManager.maxReveal;

		foreach (Touch touch in Input.touches) {
			HandleTouch(touch.fingerId, Camera.main.ScreenToWorldPoint(touch.position), touch.phase);
		}

		// The mouse stands in for a finger, with id 10, only while no real touches are present.
		if (Input.touchCount == 0) {
			if (Input.GetMouseButtonDown(0)) {
				HandleTouch (10, Camera.main.ScreenToWorldPoint(Input.mousePosition), TouchPhase.Began);
			}
			if (Input.GetMouseButton(0)) {
				HandleTouch(10, Camera.main.ScreenToWorldPoint(Input.mousePosition), TouchPhase.Moved);
			}
			if (Input.GetMouseButtonUp(0)) {
				HandleTouch(10, Camera.main.ScreenToWorldPoint(Input.mousePosition), TouchPhase.Ended);
			}
		}
    }

    /// <summary>
    /// Only Moved erases anything; the world point is turned back into screen coordinates for the
    /// collider test and the pixel maths.
    /// </summary>
    private void HandleTouch(int touchFingerId, Vector3 touchPosition, TouchPhase touchPhase) {

		switch (touchPhase) {
            case TouchPhase.Began:
                break;

            case TouchPhase.Moved:
                Vector2 posTouch = Camera.main.WorldToScreenPoint(touchPosition);
                if (GetComponent<Collider2D>().OverlapPoint(posTouch) &&DataManager.currentReveal<DataManager.maxReveal) {

                    Color col = new Color(0, 0, 0, 0);  // to destroy the image

                    // Converts the screen point into texture coordinates, assuming the texture is
                    // centred horizontally and shifted up by Screen.height*152/1280 from centre,
                    // e.g. 228 on a 1920-high screen.
                    int posX = (int)posTouch.x - (Screen.width - texture.width) / 2;   //tengah
                    int posY = (int)posTouch.y - ((Screen.height - texture.height) / 2 +(Screen.height*152/1280));      //tengah+
                    // Half-width of the brush, e.g. 26 for a 691-wide texture, which clears a 52
                    // by 52 square.
                    int size = texture.width *20/512;

                    for (int x = size * -1; x < size; x++) {
                        for (int y = -1 * size; y < size; y++) {
                            //check if currently blank or not
                            Color pixel = texture.GetPixel(posX + y, posY + x);
                            // Only pixels that are not already fully transparent count toward
                            // currentReveal, so scratching the same spot again costs nothing.
                            if (pixel != col) {
                                DataManager.currentReveal++;
                            }
                            
                            texture.SetPixel(posX + y, posY + x, col);
                        }
                    }
                    // Apply uploads all pixel changes to the GPU once per stroke.
                    texture.Apply();
                }
                break;

            case TouchPhase.Ended:
                break;
            default:
                break;
        }
    }

}
