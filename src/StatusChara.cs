/*
 * Levels a status character with total production. Once loaded, it lists the tableCharaStatus keys
 * in enumeration order and uses DM.charaLevel as an index into that list, naming the object after
 * the current key. Each frame, reaching the level's threshold (column 3) advances the level,
 * capped at the last entry, and swaps the sprite; below the threshold the character scales with
 * progress toward it. OnTouch shows the level's columns 1 and 2 in a popup, and ReSet returns to
 * level 0.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class StatusChara : SMonoBehaviour<StatusChara> {

	DataManager DM;
	ServerManager S;
    BoxCollider2D BC2D;

    public bool isUpdate;
    public List<string> key;
    public float diffSize;
    public string path;

	// Use this for initialization
	void Start () {

		DM = SMonoBehaviour<DataManager>.Instance;
		S = SMonoBehaviour<ServerManager>.Instance;
        StartCoroutine(Init());

    }

    IEnumerator Init() {

        while (!DM.isLoadedAll) {
            yield return new WaitForSeconds(0.1f);
        }

        key = new List<string>();
        foreach (KeyValuePair<string, string[]> data in DM.tableCharaStatus) {
            key.Add(data.Key);
        }
        isUpdate = true;
        gameObject.name = key[DM.charaLevel];
    }
	
	// Update is called once per frame
	void Update () {

        if (!isUpdate)
            return;

        if (!DM.isLoadedAll)
            return;

        Vector3 v = transform.localScale;
        decimal defaultprod = decimal.Parse(DM.tableCharaStatus[key[DM.charaLevel]][3]);

        if (DM.Prod >= defaultprod) {
            // At the last level the name and sprite are set again every frame while production
            // stays at or above the threshold.
            if (DM.charaLevel < DM.tableCharaStatus.Count - 1)
                DM.charaLevel++;

            gameObject.name = key[DM.charaLevel];
            path = "ProdScene/StatusChara/" + gameObject.name + ".png";
            gameObject.GetComponent<SpriteSetting>().SetSprite(path, true, true);
        }
        else {
            // Level 0 keeps its current scale.
            if (DM.charaLevel == 0)
                return;

            v = transform.localScale;
            // Scale = 1 + diffSize × Prod / threshold, capped at 2; e.g. diffSize 0.5 at 60% of
            // the threshold gives 1.3.
            v.x = (diffSize * (float)(DM.Prod / defaultprod) + 1) > 2f ? 2f : (diffSize * (float)(DM.Prod / defaultprod) + 1);
            v.y = (diffSize * (float)(DM.Prod / defaultprod) + 1) > 2f ? 2f : (diffSize * (float)(DM.Prod / defaultprod) + 1);

            transform.localScale = v;
        }


    }

	public void OnTouch(){

        // The final "false" is the same flag AddProd uses for a popup without a purchase, and no
        // object is passed.
        string[] strs = { DM.tableCharaStatus[key[DM.charaLevel]][1], "\n" + DM.tableCharaStatus[key[DM.charaLevel]][2], string.Empty, "false" };
        string path = gameObject.GetComponent<SpriteSetting>().path;
        SMonoBehaviour<PopupInit>.Instance.OnPopupUpdate(strs, path, null, 0);
                
        return;
	}

    public void ReSet() {

        DM.charaLevel = 0;

        gameObject.name = key[DM.charaLevel];
        path = "ProdScene/StatusChara/" + gameObject.name + ".png";
        gameObject.GetComponent<SpriteSetting>().SetSprite(path, true, true);

    }
}
