/*
 * Moves a thumb object with a touch or mouse drag and snaps it back to its start position on
 * release.
 */
using UnityEngine;

public class ScratchGridManager : MonoBehaviour {
	public GameObject thumb;
	private Vector2 thumbStart;

	// Use this for initialization
	void Awake () {
		// Remembered so that Ended can return the thumb here.
		thumbStart = thumb.transform.position;
	}
	
	// Update is called once per frame
	void Update () {
		foreach (Touch touch in Input.touches)
		{
			HandleTouch(touch.fingerId, Camera.main.ScreenToWorldPoint(touch.position), touch.phase);
		}
		
		// Mouse in use
		
		if (Input.touchCount == 0)
		{
			// The mouse is used only when there are no touches, under a fixed finger id of 10.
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
			// The world point is turned back into screen coordinates, so the thumb is placed in
			// screen pixels.
			thumb.transform.position = Camera.main.WorldToScreenPoint(touchPosition);
			break;
			
		case TouchPhase.Ended:
			thumb.transform.position = thumbStart;
			print("end: "+touchPosition.ToString());
			break;
		}
	}
}
