/*
 * Sets the secondary camera to draw before the main one, on black at BottomZ, then removes this
 * component.
 */
using UnityEngine;

public class SubCameraSetting : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
		Camera cam2 = GetComponent<Camera>();
		cam2.depth = -1;
		cam2.backgroundColor = new Color(0, 0, 0);
		transform.position = new Vector3(0, 0, Global.BottomZ);
		Destroy (this);
	}
}
