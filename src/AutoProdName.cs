/*
 * Labels a producer with its current title and owned count, such as "B:4", and stays empty until
 * one is owned.
 */
using UnityEngine;
using System.Collections;

public class AutoProdName : MonoBehaviour {

	string key;
	string[] title;
	DataManager DM;
	TextMesh TM;
    bool isUpdate;

	// Use this for initialization
	void Start () {

		key = transform.parent.gameObject.name;
		DM = SMonoBehaviour<DataManager>.Instance;
		TM = this.GetComponent<TextMesh> ();
		this.GetComponent<CommonSetting> ().y = transform.parent.GetComponent<CommonSetting> ().y + 3;
        // Titles are read in Start, before Init waits, so the table must already be loaded when
        // this object starts.
        title = DM.TableProdAt (key) [1].Split ('|');
        StartCoroutine(Init());
	}

    IEnumerator Init() {
        yield return StartCoroutine (DM.Inited ());
        isUpdate = true;
    }

	// Update is called once per frame
	void Update () {

        if (!isUpdate)
            return;

		if (DM == null)
			return;
		
		if (!DM.autoprodNum.ContainsKey (key))
			return;

        if (DM.autoprodNum [key] > 0) {
            // Same title rule as AddProd: status -1 with titles A|B|C shows B; status 0 or an
            // index past the end uses the first title.
            TM.text = (title.Length >= -1 * DM.autoprodStatus [key] + 1 && -1 * DM.autoprodStatus [key] + 1 > 0) ? title [-1 * DM.autoprodStatus [key]] + ":" + DM.autoprodNum [key].ToString ("G") : title [0] + ":" + DM.autoprodNum [key].ToString ("G");
        } else
            TM.text = string.Empty;
    }
}
