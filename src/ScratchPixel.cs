/*
 * Creates a 300 by 300 blue texture on this UI image and makes a 20 by 20 square transparent under
 * each drag point inside the collider, like scratching off a cover.
 */
using UnityEngine;

public class ScratchPixel : MonoBehaviour {
	public UnityEngine.UI.Text stat;
	Texture2D texture;
	// Use this for initialization
	void Start () {
		// The loops fill every pixel with blue before the first Apply.
		texture = new Texture2D(300, 300);
		GetComponent<UnityEngine.UI.Image>().material.mainTexture = texture;
		for(int i =  0; i < texture.width; i++){
			for(int j =  0; j < texture.height; j++){
				texture.SetPixel(j, i, Color.blue);
			}
		}
		texture.Apply();
	}

	public void Apem(){
		this.GetComponent<UnityEngine.UI.Image>().sprite = null;
	}
	
	// Update is called once per frame
	void Update () {
		foreach (Touch touch in Input.touches)
		{
			HandleTouch(touch.fingerId, Camera.main.ScreenToWorldPoint(touch.position), touch.phase);
		}
		
		if (Input.touchCount == 0)
		{
			if (Input.GetMouseButtonDown(0))
				HandleTouch(10, Camera.main.ScreenToWorldPoint(Input.mousePosition), TouchPhase.Began);
			if (Input.GetMouseButton(0))
				HandleTouch(10, Camera.main.ScreenToWorldPoint(Input.mousePosition), TouchPhase.Moved);
			if (Input.GetMouseButtonUp(0))
				HandleTouch(10, Camera.main.ScreenToWorldPoint(Input.mousePosition), TouchPhase.Ended);
		}
	}

	void HandleTouch(int touchFingerId, Vector3 touchPosition, TouchPhase touchPhase){
		switch (touchPhase)
		{
		case TouchPhase.Began:
			print("mulai: "+touchPosition.ToString());
			break;
			
		case TouchPhase.Moved:
			// The world point is turned back into screen pixels for the collider test and for
			// pixel math.
			Vector2 pos = Camera.main.WorldToScreenPoint(touchPosition);
			if(this.GetComponent<Collider2D>().OverlapPoint(pos)){
				Color targetColor = new Color(0, 0, 0, 0);
				// This assumes the texture is centered on screen at one pixel per screen pixel. On
				// a 1280 by 720 screen, a touch at (640,360) gives posX = 640-490 = 150 and posY =
				// 360-210 = 150, which is the texture center.
				int posX = (int) pos.x-((Screen.width-texture.width)/2);
				int posY = (int) pos.y-((Screen.height-texture.height)/2);
				
				int thicknes = 10;
				// Offsets run from -10 to 9, which clears a 20 by 20 square.
				for(int j = (-1 * thicknes); j < thicknes; j++){
					for(int i = (-1 * thicknes); i < thicknes; i++){
						texture.SetPixel((posX+i), posY+j, targetColor);	
					}					
				}
	
				// One Apply after the whole square uploads all the changed pixels together.
				texture.Apply();
				stat.text = posX+"-"+posY;
			}else{
				stat.text = "y";
			}
			
			break;
			
		case TouchPhase.Ended:
			break;
		}
	}
}
