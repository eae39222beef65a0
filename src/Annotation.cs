using UnityEngine;

/// <summary>
/// Shows its renderer only while the global annotation flag is set, checked every frame.
/// </summary>
public class Annotation : MonoBehaviour {

	// Update is called once per frame
	void Update () {
		if(Global.isAnnotation){
			this.GetComponent<Renderer>().enabled = true;
		}else{
			this.GetComponent<Renderer>().enabled = false;
		}
	}
}
