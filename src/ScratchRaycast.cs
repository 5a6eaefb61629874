/*
 * Paints the pixel under the mouse blue on the texture of a mesh hit by a raycast.
 */
using UnityEngine;

public class ScratchRaycast : MonoBehaviour {
	public Camera cam;

	// Use this for initialization
	void Start () {
		cam = GetComponent<Camera>();
	}
	
	// Update is called once per frame
	void Update () {
		if(Input.GetMouseButton(0))
		{
			RaycastHit hit;

			if(Physics.Raycast(cam.ScreenPointToRay(Input.mousePosition), out hit))
			{
				Renderer rend = hit.transform.GetComponent<Renderer>();
				MeshCollider meshCollider = hit.collider as MeshCollider;

				// textureCoord holds UVs only for a MeshCollider hit, so other colliders are
				// skipped.
				if(rend == null || rend.sharedMaterial == null || rend.sharedMaterial.mainTexture == null || meshCollider == null)
					return;

				Texture2D tex = rend.material.mainTexture as Texture2D;
				Vector2 pixelUV = hit.textureCoord;
				// UVs run from 0 to 1, so scaling by the texture size gives pixel indices.
				pixelUV.x *= tex.width;
				pixelUV.y *= tex.height;

				tex.SetPixel((int)pixelUV.x, (int)pixelUV.y, Color.blue);
				tex.Apply();
			}
		}
	}
}
