/*
 * Polls every 0.1 seconds until the data manager reports everything loaded, then destroys its own
 * object, so it exists only while loading.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class OnAppIndicator : MonoBehaviour {
	private DataManager DM;

	void Start () {
		/*    Setting Util    */
		DM = SMonoBehaviour<DataManager>.Instance;

		StartCoroutine(Init ());
	}

	IEnumerator Init() {
		while (!DM.isLoadedAll) {
			yield return new WaitForSeconds(0.1f);
		}
		Debug.Log ("AAAAAAAAAAAAAisLoaded");

		Destroy (gameObject);
	}

	void Update () {
	}
}
