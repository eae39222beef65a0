/*
 * Decides whether a locked producer becomes buyable: status 2 turns into 1 when every listed
 * prerequisite key owns at least its required count, and the result is stored in DataManager.
 * Before DataManager finishes initialising, the given status is returned unchanged.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class AutoProdCondition : SMonoBehaviour<AutoProdCondition> {

	DataManager DM;

    bool isUpdate;

	public AutoProdCondition () {}

	// Use this for initialization
	void Start () {

		DM = SMonoBehaviour<DataManager>.Instance;
        StartCoroutine(Init());
	}

    IEnumerator Init() {
        yield return StartCoroutine (DM.Inited ());
        isUpdate = true;
    }

    public int OnOpenCondition(String key, int status, String[] keys, int[] nums) {

        if (!isUpdate)
            return status;

        // if already open
        if (status == 0)
            return 0;
		
        // 1つのキーにつき複数の条件が付く。
        if (status == 2) {
            int cnt = 0;
            int ok = 0;
            // An empty key ends the list, so an item with no prerequisites has cnt 0 and never
            // unlocks here; e.g. needs A 5 and B 10 with A 6 and B 9 owned gives ok 1 of 2, so the
            // item stays locked.
            foreach (String tmp in keys) {
                if (tmp == string.Empty)
                    break;
                if (DM.autoprodNum [tmp] >= nums [cnt])
                    ok++;
                cnt++;
            }

            if (cnt == ok && cnt != 0)
                status = 1;
        }
		
        DM.autoprodStatus[key] = status;
        return status;
    }
}
