/*
 * Shows a producer's total rate per second as text once at least one is owned, and clears it
 * otherwise. It polls DataManager every frame after Init confirms it is ready.
 */
using UnityEngine;
using System.Collections;

public class AutoProdMeter : MonoBehaviour {

	string key;
	DataManager DM;
	TextMesh TM;
    bool isUpdate;

	// Use this for initialization
	void Start () {

		key = transform.parent.gameObject.name;
		DM = SMonoBehaviour<DataManager>.Instance;
		TM = this.GetComponent<TextMesh> ();

        this.GetComponent<CommonSetting> ().y = transform.parent.GetComponent<CommonSetting> ().y + 3;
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

            decimal ext = 1;
            int buy_num = 0;
            // If debug_<key>_buy_cnt parses and the owned count reaches it, ext becomes
            // debug_<key>_ex_speed_rate; when that value fails to parse, ext stays 1.
            if(int.TryParse(SylaRiaFramework.Server.GetBind("debug_" + key + "_buy_cnt", 0), out buy_num)) {
                if(DM.autoprodNum[key] >= buy_num) {
                    if(!decimal.TryParse(SylaRiaFramework.Server.GetBind("debug_" + key + "_ex_speed_rate", 0), out ext)) ext = 1;
                }
            }
			// Rate = column 6 base production × speed × count × ext, e.g. 2 × 1.5 × 4 × 1 shows
			// "12.0/秒".
			TM.text = (decimal.Parse(DM.TableProdAt (key) [6]) * DM.autoprodSpeed [key] * DM.autoprodNum [key] * ext).ToString ("N1") + "/秒";
        } 
        else 
			TM.text = string.Empty;

    }
}
