/*
 * Keeps this renderer hidden from Start until the producer named by the parent object is owned;
 * once enabled, nothing hides it again.
 */
using UnityEngine;

public class ProdFilter : MonoBehaviour {

	string key;
	DataManager DM;

	// Use this for initialization
	void Start () {

		key = transform.parent.gameObject.name;
		DM = SMonoBehaviour<DataManager>.Instance;
		this.GetComponent<Renderer> ().enabled = false;
	}
	
	// Update is called once per frame
	void Update () {

		if (DM == null)
			return;

		if (DM.autoprodNum == null)
			return;
		
		if (!DM.autoprodNum.ContainsKey (key))
			return;
		
		if (DM.autoprodNum [key] > 0) {
			GetComponent<Renderer> ().enabled = true;
		}

	}
}
