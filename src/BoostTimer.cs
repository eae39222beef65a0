/*
 * Shows the remaining boost time on the attached TextMesh; Update stays idle until Init sees the
 * data manager's initialization finish.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BoostTimer : MonoBehaviour {
	private TextMesh mesh;
	
	/*    Util    */
	private DataManager DM;

	private bool isUpdate;
	
	void Start () {
		mesh = GetComponent<TextMesh>();
		
		/*    Setting Util    */
		DM = SMonoBehaviour<DataManager>.Instance;
		
		isUpdate = false;
		StartCoroutine(Init());
	}
	
	IEnumerator Init() {
		yield return StartCoroutine(DM.Inited());
		
		isUpdate = true;
	}
	
	void Update () {
		if (!isUpdate) {return;}
		
		// An empty timer string means no boost, so the label is blanked instead of showing the
		// message.
		if (DM.BoostTimer() == string.Empty) {
			mesh.text = string.Empty;
		} else {
			mesh.text ="ブースト中!残り時間:"+ DM.BoostTimer()+"!!";
		}
	}
}
