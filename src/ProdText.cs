/*
 * Shows the production value to one decimal on the attached TextMesh after the data manager
 * initializes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ProdText : MonoBehaviour {
	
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
		
		// Entries 1 and 2 of the ProdText row supply the prefix and suffix around the value.
		mesh.text =DM.tableSomething["ProdText"][1]+ ": " + DM.Prod.ToString("N1")+DM.tableSomething["ProdText"][2];

	}
}
