/*
 * Shows commit speed on the attached TextMesh once the data manager initializes, scaled by the
 * boost factor during a boost.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SpeedText : MonoBehaviour {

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
		
		// A non-positive speed leaves the previous text unchanged.
		if (DM.Speed <= 0) {return;}
		
		if (DM.boost > 0) {
			// Speed 2 with boostX 3 shows 6.0.
			mesh.text = "コミット力 " + (DM.Speed * DM.boostX).ToString("N1") + "コミット/秒";
		} else {
			mesh.text = "コミット力 " + DM.Speed.ToString("N1") + " /秒";
		}
	}
}
