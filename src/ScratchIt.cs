/*
 * Draws a drag path as a line renderer by writing one vertex per move event, up to a fixed vertex
 * count.
 */
using UnityEngine;

public class ScratchIt : MonoBehaviour {
	public Color c1 = Color.yellow;
	public Color c2 = Color.red;
	public int lengthOfLineRenderer = 20;
	/// <summary>
	/// Index of the next vertex to set. It is never reset, so drawing stops after
	/// lengthOfLineRenderer move events.
	/// </summary>
	int i;
	
	void Start() {
		LineRenderer lineRenderer = gameObject.GetComponent<LineRenderer>();
		lineRenderer.material = new Material (Shader.Find("Particles/Additive"));
		lineRenderer.SetColors(c1, c2);
		lineRenderer.SetWidth(0.2F, 0.2F);
		// All vertices exist from the start; any not yet set stay at their default position.
		lineRenderer.SetVertexCount(lengthOfLineRenderer);
	}
	
	void Update () {
		foreach (Touch touch in Input.touches)
		{
			HandleTouch(touch.fingerId, Camera.main.ScreenToWorldPoint(touch.position), touch.phase);
		}
		
		// Mouse in use
		
		if (Input.touchCount == 0)
		{
			// The mouse is used only when there are no touches and acts as finger id 10.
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
			LineRenderer lineRenderer = GetComponent<LineRenderer>();
			print("move: "+touchPosition.ToString());
			// With 20 vertices, the first 20 move events fill indices 0 to 19 and later moves are
			// ignored.
			if(i<lengthOfLineRenderer){
				lineRenderer.SetPosition(i, touchPosition); 
				i = i+1;
			}
			break;
			
		case TouchPhase.Ended:
			print("end: "+touchPosition.ToString());
			break;
		}
	}
}
