/*
 * Drives one purchasable auto-producer row. It reads the row's table entry and saved counts from
 * DataManager, prices the next unit, shows a purchase popup on touch and, on buy, deducts the
 * cost, raises the count and writes it back. key comes from the parent object's name, so every
 * lookup depends on that object being named after its table key. Init waits for DataManager and
 * sets isUpdate; until then Update, LoadData, OnTouch and OnBuy all return early. OnDecoration
 * adds up to 30 stacked sprites as the owned count grows.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class AddProd : MonoBehaviour {

    DataManager DM;
    SoundManager SM;
    CommonSetting CS;
    /// <summary>
    /// Static, so it is shared by every row; whichever instance finishes Init first sets it true.
    /// </summary>
    public static bool isFirstBuy = false;
    ServerManager S;
    SpriteRenderer bgSR;
    string key;
    public String[] title;
    public String explain;
    /// <summary>
    /// Base price from table column 3; costUP (column 4) multiplies it once per unit already owned.
    /// </summary>
    public decimal costInit;
    public decimal costUP;
    public decimal prodInit;
    public decimal prodUP;
    public int autoprodStatus;
    public int autoprodNum;
    public decimal autoprodSpeed;
    public GameObject Decoration;
    public GameObject BG;
    /// <summary>
    /// Price of the next unit, recomputed in LoadData from costInit, costUP and autoprodNum.
    /// </summary>
    decimal cost;
    bool isUpdate;
    /// <summary>
    /// Decoration layout: dx is the gap between sprites in a row, dy the drop per row, dz the depth
    /// step per sprite; baseX moves left 30 for each new row.
    /// </summary>
    float baseX = 40f;
    float baseY;
    float baseZ;
    float dx = 70f;
    float dy = 5f;
    float dz = 0.1f;
    /// <summary>
    /// Number of decoration sprites already created, so OnDecoration only adds the difference.
    /// </summary>
    int cntDeco;
    /// <summary>
    /// addX is the column within the current decoration row, addY the row index.
    /// </summary>
    int addX;
    int addY;
    GameObject obj;
    bool isFirstTouch;
    String path = string.Empty;

    // Use this for initialization
    void Start () {

        key = transform.parent.gameObject.name;
        DM = SMonoBehaviour<DataManager>.Instance;
        SM = SMonoBehaviour<SoundManager>.Instance;
        S = SMonoBehaviour<ServerManager>.Instance;
        CS = gameObject.GetComponent<CommonSetting> ();
        bgSR = BG.GetComponent<SpriteRenderer> ();
        StartCoroutine(Init());
    }

    IEnumerator Init() {
        yield return StartCoroutine (DM.Inited ());
        // Must be set before LoadData, which returns immediately while isUpdate is false.
        isUpdate = true;
        cntDeco = 0;
        LoadData ();
        isFirstBuy = true;

    }
    
    // Update is called once per frame
    void Update () {

        if (!isUpdate)
            return;

        // With at least one owned, the background fades in by 0.01 alpha per frame; with none
        // owned it is hidden and its alpha reset to zero, so it fades in again after the first
        // purchase.
        if (autoprodNum > 0) {
            bgSR.enabled = true;
            Color cr = bgSR.color;
            if (cr.a < 1f)
                bgSR.color += new Color (0f, 0f, 0f, 0.01f);
            else
                bgSR.color = new Color (1f, 1f, 1f, 1f);
        } else {
            bgSR.enabled = false;
            bgSR.color = new Color (1f, 1f, 1f, 0f);
        }

        foreach (Transform child in transform) {

            GameObject obj = child.gameObject;
            if (obj.name == key) {

                // A negative status n selects the upgraded sprite, e.g. status -2 loads key +
                // "UP2".
                if (DM.autoprodStatus [key] < 0)
                    path = "PurchaseScene/TuneUpItem/TuneUpItem/" + key + "UP" + -1 * DM.autoprodStatus [key] + ".png";
                else
                    path = "PurchaseScene/TuneUpItem/TuneUpItem/" + key + ".png";

                obj.GetComponent<SpriteSetting> ().SetSprite (path, true, false);
            }

        }
    }

    public void LoadData() {

        if (!isUpdate)
            return;

        // Table columns: 1 titles separated by '|', 2 description, 3 base cost, 4 cost multiplier,
        // 6 base production; 9 and 10 are '|'-separated prerequisite keys and required counts.
        title = DM.TableProdAt (key) [1].Split ('|');
        explain = DM.TableProdAt (key) [2];
        costInit = decimal.Parse (DM.TableProdAt (key) [3]);
        costUP = decimal.Parse (DM.TableProdAt (key) [4]);
        prodInit = decimal.Parse (DM.TableProdAt (key) [6]);
        String[] tableNeedKeys = DM.TableProdAt (key) [9].Split ('|');
        String[] tableNeedNums = DM.TableProdAt (key) [10].Split ('|');
        int[] intNums = new int[tableNeedNums.Length];

        int cnt = 0;
        // When either prerequisite column is empty, intNums stays all zero and the single empty
        // key ends the check in AutoProdCondition.
        if (DM.TableProdAt (key) [9] != string.Empty && DM.TableProdAt (key) [10] != string.Empty) {   /// If the item is not first item.
            foreach (String num in tableNeedNums) {
                intNums [cnt] = int.Parse (num);
                cnt++;
            }
        }
        // A saved status of 3 is replaced by the table's column 7 value; any other saved status is
        // used as is.
        autoprodStatus = DM.autoprodStatus [key] == 3 ? int.Parse (DM.TableProdAt (key) [7]) : DM.autoprodStatus [key];
        autoprodNum = DM.autoprodNum [key];
        // A saved speed of exactly 1 is replaced by the table's column 5 speed.
        autoprodSpeed = (DM.autoprodSpeed [key] == 1) ? decimal.Parse (DM.TableProdAt (key) [5]) : DM.autoprodSpeed [key];
        prodUP = autoprodSpeed;
        // Example: costInit 100, costUP 1.15, 3 owned gives 100 × 1.15³ ≈ 152.09; the power is
        // taken in float, so precision is limited to float.
        cost = (autoprodNum == 0) ? costInit : costInit * (decimal)Mathf.Pow((float)costUP, autoprodNum);
        // May lift a locked status 2 to 1 when all prerequisites are met; the result is also
        // stored in DM.autoprodStatus.
        autoprodStatus = SMonoBehaviour<AutoProdCondition>.Instance.OnOpenCondition (key, autoprodStatus, tableNeedKeys, intNums);
        if (DM.autoprodStatus [key] >= 0)
            path = "PurchaseScene/TuneUpItem/TuneUpItem/" + key + ".png";
        else
            path = "PurchaseScene/TuneUpItem/TuneUpItem/" + key + "UP" + -1 * DM.autoprodStatus [key] + ".png";

        // Creates any missing decoration sprites up to the owned count.
        OnDecoration (autoprodNum);
    }

    void SaveData() {

        DM.autoprodStatus [key] = autoprodStatus;
        DM.autoprodNum [key] = autoprodNum;
        DM.autoprodSpeed [key] = autoprodSpeed;
        // Runs only after all three dictionaries hold this row's new values.
        DM.ResetSpeed ();
    }
    
    void OnTouch() {

        if (!isUpdate)
            return;

        // Reloads first so the popup shows the current cost, count and unlock state.
        LoadData ();


        String flag = "false";

        int type = 0;
        String[] strs = new String[4];
        // Status 0 or below is open: the title is indexed by the negated status, e.g. titles
        // "A|B|C" with status -1 show "B"; an index past the end, such as status -5, falls back to
        // "A".
        if (DM.autoprodStatus [key] <= 0 || autoprodStatus <= 0) {
            flag = "buy";
            strs [0] = (title.Length >= -1 * DM.autoprodStatus [key] + 1 && -1 * DM.autoprodStatus [key] + 1 > 0) ? title [-1 * DM.autoprodStatus [key]] : title [0];
            strs [1] = "必要コスト:" + cost.ToString ("N0") + "\n個数:" + autoprodNum.ToString ("G") + "\n" + explain;
            strs [2] = string.Empty;
            strs [3] = flag;
            type = 0;
        } else if (autoprodStatus == 1) {
            flag = "buy";
            strs [0] = "?????";
            strs [1] = "必要コスト:" + cost.ToString ("N0") + "\n" + DM.TableProdAt (key) [8];
            strs [2] = string.Empty;
            strs [3] = flag;
            type = 1;
        } else if (autoprodStatus == 2) {
            strs [0] = "?????";
            strs [1] = "必要コスト:" + cost.ToString ("N0") + "\n" + DM.TableProdAt (key) [8];
            strs [2] = string.Empty;
            strs [3] = flag;
            type = 2;
        }
        
        SMonoBehaviour<PopupInit>.Instance.OnPopupUpdate(strs, path, gameObject, type);
        SM.PlaySE (3);

        // Shows the tutorial arrow while tutorial step 4 is done and step 5 is not.
        if (SylaRiaFramework.App.isTutorial [4] && SylaRiaFramework.App.isTutorial [5] == false) {
            TutorialManager.instance.CreateArrow (new Vector2 (0f, -1.5f), false, true);
        }
        if (SylaRiaFramework.App.isTutorial [15] && SylaRiaFramework.App.isTutorial [16] == false) {
            TutorialManager.instance.CreateArrow (new Vector2 (0f, -1.5f), false, true);
        }
    }

    void OnBuy() {

        if (!isUpdate)
            return;

        // When production is short of the cost, the popup shakes and nothing changes.
        if (DM.Prod < cost) {
            SMonoBehaviour<PopupInit>.Instance.OnShake();
            return ;
        }
		
        // Marks the achievement for this key on its first purchase.
        if(DM.achievement.ContainsKey(key) && DM.achievement[key] == 0)
		    DM.achievement[key] = 1;

        // キャリワンのフラグ、ファイル生成をチェックしてなければここで生成する
        if(!System.IO.File.Exists(Application.persistentDataPath + "/is_careward_pid2_file.txt") 
                && key == SylaRiaFramework.Server.GetBind("careward_key", 1))
        {
            Debug.Log (SylaRiaFramework.Server.GetBind("careward_key", 1));
            // The marker file makes the check fail on later purchases, so NotifyPid is sent at
            // most once while the file exists.
            System.IO.File.WriteAllText(Application.persistentDataPath + "/is_careward_pid2_file.txt", "1");
            AD_CARewardCampaign.ins.NotifyPid(SylaRiaFramework.Server.GetBind("careward_pid", 1), SylaRiaFramework.Server.GetBind("careward_cpi", 1));
        }

	    // Deducts the cost from production before the count is raised.
	    DM.SetSubProd (cost, false);
        autoprodNum++;
        // The first purchase of a status-1 item opens it, stores its speed and counts it in
        // openProd.
        if (autoprodStatus == 1) {
            autoprodStatus = 0;
            DM.autoprodSpeed [key] = autoprodSpeed;
            SMonoBehaviour<StatusObject>.Instance.openProd++;
        }
        // Save must come before Load: LoadData reads autoprodNum back from DataManager, so loading
        // first would drop the increment, and the new cost depends on the saved count.
        SaveData ();
        LoadData ();

        String[] strs = new String[4];
        strs [0] = (title.Length >= -1 * DM.autoprodStatus [key] + 1 && -1 * DM.autoprodStatus [key] + 1 > 0) ? title [-1 * DM.autoprodStatus [key]] : title [0];
        strs [1] = "必要コスト:" + cost.ToString ("N0") + "\n個数:" + autoprodNum.ToString ("G") + "\n" + explain;
        strs [2] = string.Empty;
        strs [3] = "buy";

        // The status is passed as the popup type, so an item that just opened (status 0) uses the
        // open layout.
        SMonoBehaviour<PopupInit>.Instance.OnPopupUpdate (strs, path, gameObject,autoprodStatus);

        OnDecoration (autoprodNum);
        SM.PlaySE (1);

        if (SylaRiaFramework.App.isTutorial [5] && SylaRiaFramework.App.isTutorial [6] == false) {
            SMonoBehaviour<PopupInit>.Instance.OnClose (false);
            TutorialManager.instance.Tutorial (SylaRiaFramework.App.tutorial_num);
        }
        // This tutorial step advances only when the count reaches exactly 20.
        if (SylaRiaFramework.App.isTutorial [16] && SylaRiaFramework.App.isTutorial [17] == false && autoprodNum == 20) {
            SMonoBehaviour<PopupInit>.Instance.OnClose (false);
            TutorialManager.instance.Tutorial (SylaRiaFramework.App.tutorial_num);
        }
    }

    void OnDecoration(int cnt) {

        // Stops creating sprites once more than 30 exist; the loop below also never passes index
        // 29.
        if (cntDeco > 30)
            return;

        int i = cntDeco;

        // Creates sprites for indices cntDeco up to min(cnt, 30) - 1, each one column right of the
        // last and dz further back.
        for (i = cntDeco; i < cnt && i < 30; i++) {
            GameObject inst = Instantiate (Decoration);
            inst.name = Decoration.name;
            inst.transform.parent = gameObject.transform;

            baseY = CS.y + 30f;
            baseZ = gameObject.transform.position.z + 1f;

            inst.GetComponent<CommonSetting> ().x = baseX + dx * addX;
            addX++;
            inst.GetComponent<CommonSetting> ().y = baseY - dy * addY;
            inst.GetComponent<CommonSetting> ().z = baseZ + dz * i;

            if (DM.autoprodStatus [key] < 0)
                inst.GetComponent<SpriteSetting> ().SetSprite ("PurchaseScene/TuneUpItem/TuneUpItem/" + key + "UP" + -1 * DM.autoprodStatus [key] + ".png", true, false);
            else
                inst.GetComponent<SpriteSetting> ().SetSprite ("PurchaseScene/TuneUpItem/TuneUpItem/" + key + ".png", true, false);

            // Brightness is 10 / (2·row + 10): row 0 is 1, row 1 is about 0.83, row 2 is about
            // 0.71, row 3 is 0.625.
            inst.GetComponent<SpriteRenderer> ().color = new Color (10f / (2 * addY + 10), 10f / (2 * addY + 10), 10f / (2 * addY + 10), 1f);
            // A row ends after index i when i + 1 equals j(j + 11)/2, which is 6, 13, 21 or 30, so
            // the rows hold 6, 7, 8 and 9 sprites.
            for (int j = 1; j * (j + 11) / 2 <= cnt; j++) {
                if (i + 1 == j * (j + 11) / 2) {
                    addX = 0;
                    addY++;
                    baseX -= 30f;
                }
            }
            inst.SetActive (true);
        }
        
        // Records how many sprites exist, so the next call continues from here.
        cntDeco = i;
    }
}
