/*
 * Builds the purchase list at runtime. Once DataManager is ready it clones the AutoProd template
 * for each tableProd entry, in the dictionary's enumeration order, and places the clone beside
 * this object. Each clone and its Add, BG, Meter and Name children are shifted 150 in y per row.
 * The clone and its AutoProd child take the table key as their name, and Add and BG get the key
 * appended; the row scripts that read their key from their parent's name depend on this.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class AutoProdManager : MonoBehaviour {

	DataManager DM;
	public GameObject AutoProd;

	// Use this for initialization
	void Start () {

		DM = SMonoBehaviour<DataManager>.Instance;
        StartCoroutine(Init());
	}

    IEnumerator Init() {
        yield return StartCoroutine (DM.Inited ());
        int cnt = 0;
        foreach(KeyValuePair<String, String[]> data in DM.tableProd) {
			GameObject autoprod = Instantiate (AutoProd);
            // Row n is offset by 150·n, so the third entry (cnt 2) is 300 away from the template
            // position.
            autoprod.GetComponent<CommonSetting> ().y = autoprod.GetComponent<CommonSetting>().y + 150*cnt;
			autoprod.name = data.Key;
			autoprod.transform.parent = this.transform.parent;
			autoprod.SetActive (true);
            foreach (Transform child_transform in autoprod.transform) {
                GameObject child = child_transform.gameObject;
                switch(child.name){
                    case("Add"):
                        child.GetComponent<CommonSetting> ().y = child.GetComponent<CommonSetting> ().y + 150*cnt;
                        child.name = child.name + data.Key;
                        break;
                    case ("AutoProd"):
                        child.name = data.Key;
                        // The sprite path is set before the child's own scripts load it; a
                        // negative status picks the numbered "UP" image.
                        if(DM.autoprodStatus[data.Key] >= 0)
                            child.GetComponent<SpriteSetting> ().path = "PurchaseScene/TuneUpItem/TuneUpItem/" + data.Key + ".png";
                        else
                            child.GetComponent<SpriteSetting> ().path = "PurchaseScene/TuneUpItem/TuneUpItem/" + data.Key + "UP" + -1 * DM.autoprodStatus[data.Key] + ".png";
                        break;
                    case ("BG"):
                        child.GetComponent<CommonSetting> ().y = child.GetComponent<CommonSetting> ().y + 150*cnt;
                        child.name = "BG" + data.Key;
                        break;
                    case ("Meter"):
                        child.GetComponent<CommonSetting> ().y = child.GetComponent<CommonSetting> ().y + 150*cnt;
                        break;
                    case ("Name"):
                        child.GetComponent<CommonSetting> ().y = child.GetComponent<CommonSetting> ().y + 150*cnt;
                        break;
                    default:
                        break;
                }
            }

			++cnt;
		}
    }
	
	// Update is called once per frame
	void Update () {
	}
}
