using UnityEngine;


public class ScratchLingkaran : MonoBehaviour{
	GameObject mydecal;

	// Use this for initialization
	void Start () {
	}

	
	// Update is called once per frame
	void Update () {
	}
}
