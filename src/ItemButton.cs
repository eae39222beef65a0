/*
 * Drives one upgrade button in the tune-up grid. It finds its row in DataManager's item table by
 * the name of its parent object, keeps its status code in step with DataManager every frame, and
 * builds or acts on a purchase popup. Start waits for DataManager to initialise, then runs
 * LoadData and sets isUpdate; Update, OnTouch and OnBuy all do nothing until that flag is set.
 * Status 0 means bought, 1 buyable, 2 locked, and 3 or 4 forced off. Each status change is written
 * both to the field and to DM.itemStatus, and ChangeColor then repaints the icon.
 */
using UnityEngine;
using System.Collections;
using SylaRiaFramework;

public class ItemButton : MonoBehaviour {
	//コンポーネント
	private DataManager DM;
    private SpriteRenderer IconSR;
    private SpriteRenderer sr;
    private SoundManager SM;

	/// <summary>
	/// Table key for this button. TuneUpItem names each instantiated button object after its table
	/// key, and this script sits on a child of that object.
	/// </summary>
	private string key;

	//アイテム情報
	public bool isUpdate;
	public string title;
	public string explain;
    public string iconPath;
	public decimal costInit;
	public int type;
	public int status;
	public int num;
	public GameObject Icon;
	public GameObject Lock;
	public GameObject Close;
	public GameObject Annotation;

	//ローカル情報
	private GameObject obj;

	void Start(){
		key = transform.parent.gameObject.name;

		DM = SMonoBehaviour<DataManager>.Instance;
        SM = SMonoBehaviour<SoundManager>.Instance;
	    sr = GetComponent<SpriteRenderer>();
		IconSR = Icon.GetComponent<SpriteRenderer>();
		isUpdate = false;
		StartCoroutine(Init());
	}

	private IEnumerator Init(){
		// The table lookups below need DataManager's data, so nothing is read until this finishes.
		yield return StartCoroutine(DM.Inited());
		
		
		LoadData();

		isUpdate = true;
	}

	private void Update(){

		if(!isUpdate)return;


		//ステータスチェック
		if(type == 1){//タッチアップデートの場合
			// Column 8 holds a prerequisite item key, or is empty. The prerequisite counts as
			// satisfied when its table column 2 is 0 or its stored status is 0. For touch upgrades
			// that moves a forced-off button (3) back to locked (2), so the touch check below can
			// unlock it in the same frame.
			if(status == 3 && DM.TableItemAt(key)[8] != string.Empty){
				if(int.Parse(DM.TableItemAt(DM.TableItemAt(key)[8])[2]) == 0 || DM.itemStatus[DM.TableItemAt(key)[8]] == 0){//前提条件が未開示、または0の場合ロックをもとに戻す処理
					status = 2;
					DM.itemStatus[key] = 2;
					ChangeColor();
				}
			}
			// Column 7 is the touch count required: with a value of 500, the button becomes
			// buyable once DM.touch reaches 500.
			if(status == 2 && DM.touch >= decimal.Parse(DM.TableItemAt(key)[7])){//ロック中に規定数コミットすると開放
				status = 1;
				DM.itemStatus[key] = 1;
				ChangeColor();
			}
		}
		if(type == 2 || type == 6){//アイテム生成ボタン
			// A locked item-creation or story button becomes buyable when its prerequisite is
			// satisfied. It also raises its own annotation badge and the global annotation flag.
			if(status == 2 && DM.TableItemAt(key)[8] != string.Empty){
				if(int.Parse(DM.TableItemAt(DM.TableItemAt(key)[8])[2]) == 0 || DM.itemStatus[DM.TableItemAt(key)[8]] == 0){//前提条件である場合ロックをもとに戻す処理
					status = 1;
					DM.itemStatus[key] = 1;
					ChangeColor();
					
					DM.itemAnnotation[key] = "true";
					Global.isAnnotation = true;
				}
			}
		}
		if(type == 3){//オートプロデューサー
			// DM.autoprodNum is keyed by this key minus its last three characters, so AutoProd0UP1
			// reads AutoProd0. Unlocking needs at least column 7 of those producers and, if column
			// 8 names one, a satisfied prerequisite.
			if(status == 2 && DM.autoprodNum[key.Substring(0, key.Length-3)] >= int.Parse(DM.TableItemAt(key)[7])){//特定の数を購入していると解放
				
				if(DM.TableItemAt(key)[8] != string.Empty){
					if(int.Parse(DM.TableItemAt(DM.TableItemAt(key)[8])[2]) == 0 || DM.itemStatus[DM.TableItemAt(key)[8]] == 0){//前提条件である場合ロックをもとに戻す処理
						status = 1;
						DM.itemStatus[key] = 1;
						ChangeColor();
					}
				}else{
					status = 1;
					DM.itemStatus[key] = 1;
					ChangeColor();
				}
				
			}
			// Owning any producer of the base key lifts the forced-off states: 4 goes straight to
			// bought (0), and 3 goes to locked (2).
			if(status == 4 && DM.autoprodNum[key.Substring(0, key.Length-3)] > 0){//強制OFFを解除
				status = 0;
				DM.itemStatus[key] = 0;
				ChangeColor();
			}
			if(status == 3 && DM.autoprodNum[key.Substring(0, key.Length-3)] > 0){//特定の数を購入していると解放
				status = 2;
				DM.itemStatus[key] = 2;
				ChangeColor();
			}
		}

		// Overlays follow the status: the Lock sprite for locked, the Close sprite for forced off,
		// and neither otherwise.
		if(status == 2){
			Lock.SetActive(true);
			Close.SetActive(false);
			
		}else if(status == 3 || status == 4){//強制オフ状態にする
			Lock.SetActive(false);
			Close.SetActive(true);
		}else{
			Lock.SetActive(false);
			Close.SetActive(false);
		}
	
		
		// The badge follows the string flag in DM.itemAnnotation; OnTouch clears it when the popup
		// opens.
		if(DM.itemAnnotation[key] == "true"){
			Annotation.SetActive(true);
		}else{
			Annotation.SetActive(false);
		}
	}
	private void LoadData(){
		title = DM.TableItemAt(key)[5];
		explain = DM.TableItemAt(key)[6];
		costInit = decimal.Parse(DM.TableItemAt(key)[3]);
		type = int.Parse(DM.TableItemAt(key)[1]);
		// A stored -1 means no saved status, so the table default in column 2 is used.
		status = DM.itemStatus[key] == -1 ? int.Parse(DM.TableItemAt(key)[2]) :  DM.itemStatus[key];
		// TuneUpItem fills this path with a per-key sprite path.
		iconPath = Icon.GetComponent<SpriteSetting>().path;
		ChangeColor();
		num = DM.itemNum[key];
	}

	private void OnTouch(){

		// The long-press tint is reset before any early return, so the button never stays
		// darkened.
		OnLongTouchEnd();
		
		if(!isUpdate)return;
		
		// Forced-off buttons open no popup.
		if(status == 3 || status == 4)return;
		
		// Reloads the data, because Update may have changed the status since the last load.
		LoadData();

        // Popup payload: title, body, an empty third slot and an action tag. The tag is false for
        // locked items, buy for purchasable ones and open for bought ones.
        string[] str = new string[4];
        switch (type) {
            case 1:
                if (status == 2) {
                    str[0] = "?????";
                    str[1] = "必要コスト:" + costInit.ToString("N0") + "\n" + "CHOPボタンを" + DM.TableItemAt(key)[7] + "回タップで\nアンロック";
                    str[2] = string.Empty;
                    str[3] = "false";
                } else {
                    str[0] = title;
                    str[1] = "必要コスト:" + costInit.ToString("N0") + "\n" + explain;
                    str[2] = string.Empty;
                    str[3] = "buy";
                }
                break;

            case 2:
                if (status == 2) {
                    str[0] = "?????";
                    // For a locked creation item, the hint names the prerequisite's title from its
                    // column 5.
                    str[1] = "必要コスト:" + costInit.ToString("N0") + "\n" + DM.TableItemAt(DM.TableItemAt(key)[8])[5] + "購入でアンロック";
                    str[2] = string.Empty;
                    str[3] = "false";
                } else {
                    str[0] = title;
                    str[1] = "必要コスト:" + costInit.ToString("N0") + "\n" + explain;
                    str[2] = string.Empty;
                    str[3] = "buy";
                }
                break;

            case 3:
                if (status == 2) {
                    str[0] = "?????";
                    // For a locked producer upgrade, the hint is column 9 followed by the count
                    // required from column 7.
                    str[1] = "必要コスト:" + costInit.ToString("N0") + "\n" + DM.TableItemAt(key)[9] + DM.TableItemAt(key)[7] + "個でアンロック";
                    str[2] = string.Empty;
                    str[3] = "false";
                } else {
                    str[0] = title;
                    str[1] = "必要コスト:" + costInit.ToString("N0") + "\n" + explain;
                    str[2] = string.Empty;
                    str[3] = "buy";
                }
                break;

            case 4:
                str[0] = title;
                str[1] = "必要コスト:" + costInit.ToString("N0") + "\n所持数:" + num.ToString("G") + "\n" + explain;
                str[2] = string.Empty;
                str[3] = "buy";
                break;

            case 5:
                str[0] = title;
                str[1] = "必要コスト:" + costInit.ToString("N0") + "\n" + explain;
                str[2] = string.Empty;
                str[3] = "buy";
                break;

            case 6:
                str[0] = title;
                str[1] = "必要コスト:" + costInit.ToString("N0") + "\n" + explain;
                str[2] = string.Empty;
                str[3] = "buy";
                break;
        }
        // Bought items replace the text. When the column 3 cost is 0 and the type is neither 1 nor
        // 6, the title, cost and description come from DM.TableProdAt(key), using only the part of
        // column 1 before the first '|', so A|B shows A. costInit is overwritten here, and
        // LoadData restores it on the next load.
        if (status == 0) {
            if (costInit == 0 && type != 1 && type != 6) {
                str[0] = DM.TableProdAt(key)[1].Split('|')[0];
                costInit = decimal.Parse(DM.TableProdAt(key)[3]);
                str[1] = "必要コスト:" + costInit.ToString("N0") + "\n解放済み\n" + DM.TableProdAt(key)[2];
            } else {
                str[0] = title;
                str[1] = "必要コスト:" + costInit.ToString("N0") + "\n解放済み";
            }
            str[2] = string.Empty;
            str[3] = "open";
        }

        // Tutorial stage gates: while a stage is open, only its target key shows the arrow and
        // popup, and any other button returns. Touching the target also clears its annotation
        // badge.
        if (App.isTutorial[10] && !App.isTutorial[11]) {
            if (key == "AutoProd0UP1") {
                TutorialManager.instance.CreateArrow(new Vector2(0, -1.75f), false);
                SMonoBehaviour<PopupInit>.Instance.OnPopupUpdate(str, iconPath, gameObject, status);
                if (DM.itemAnnotation[key] == "true") {
                    Annotation.SetActive(false);
                    DM.itemAnnotation[key] = "false";
                    Global.isAnnotation = false;
                }
            } else {
                return;
            }
        }
        if (App.isTutorial[20] && !App.isTutorial[21]) {
            if (key == "AutoProd0UP2") {
                TutorialManager.instance.CreateArrow(new Vector2(0, -1.75f), false);
                SMonoBehaviour<PopupInit>.Instance.OnPopupUpdate(str, iconPath, gameObject, status);
                if (DM.itemAnnotation[key] == "true") {
                    Annotation.SetActive(false);
                    DM.itemAnnotation[key] = "false";
                    Global.isAnnotation = false;
                }
            } else {
                return;
            }
        }
        if (App.isTutorial[29] && !App.isTutorial[30]) {
            if (key == "story1") {
                TutorialManager.instance.CreateArrow(new Vector2(0, -1.75f), false);
                SMonoBehaviour<PopupInit>.Instance.OnPopupUpdate(str, iconPath, gameObject, status);
                if (DM.itemAnnotation[key] == "true") {
                    Annotation.SetActive(false);
                    DM.itemAnnotation[key] = "false";
                    Global.isAnnotation = false;
                }
            } else {
                return;
            }
        }
        // Otherwise the ordinary popup opens only once the last tutorial flag is set.
        if(!App.isTutorial[App.MAX_TUTORIAL-1])return;

            SMonoBehaviour<PopupInit>.Instance.OnPopupUpdate(str, iconPath, gameObject, status);
            if (DM.itemAnnotation[key] == "true") {
                Annotation.SetActive(false);
                DM.itemAnnotation[key] = "false";
                Global.isAnnotation = false;
            }
        
	}

	private void ChangeColor(){
		// Any status other than 0 draws the icon as a black silhouette.
		if(status == 1 || status == 2 || status == 3 || status == 4){
			IconSR.color = new Color(0,0,0,1f);
		}else{
			IconSR.color = new Color(1,1,1,1f);
		}
	}




	private void OnLongTouch(){
		sr.color = new Color(0.5f,0.5f,0.5f,1.0f);
	}

	private void OnLongTouchEnd(){
		sr.color = new Color(1f, 1f, 1f, 1.0f);
	}


//処理部分
	private void OnBuy(){
		if(!isUpdate)return;
		
		if(status == 0){//解放済みの場合popupを閉じるのみ処理
			SMonoBehaviour<PopupInit>.Instance.OnClose(false);
			return;
		}

		// Too little production shakes the popup and changes nothing; the cost is deducted only
		// after this check.
		if(DM.Prod < costInit){
			SMonoBehaviour<PopupInit>.Instance.OnShake();
			return;
		}
		DM.SetSubProd(costInit, false);

		// The achievement entry for this key goes from 0 to 1; higher values are left as they are.
		if(DM.achievement.ContainsKey(key)) {
			if(DM.achievement[key] == 0) DM.achievement[key] = 1;
		}else {
			Debug.Log("このアイテムに対応するAchievementはないよ");
		}

		switch (type) {
			case 1://タッチアップグレード
				DM.itemStatus[key] = 0;
				DM.itemNum[key] = 1;
				// A touch upgrade becomes the current touch producer and raises touchLevel.
				DM.TouchprodName = key;
				DM.touchLevel++;
				SMonoBehaviour<PopupInit>.Instance.OnClose(false);
				break;
			case 2://アイテムの生成
				DM.itemStatus[key] = 0;
				DM.itemNum[key] = 1;
				// Column 4 becomes the holding limit stored under the key minus its last three
				// characters, which WeaponButton reads through DM.weaponLimit.
				DM.weaponLimit[key.Substring(0, key.Length-3)] = int.Parse(DM.TableItemAt(key)[4]);
				SMonoBehaviour<PopupInit>.Instance.OnClose(false);
				break;
			case 3://オートプロデューサー
				DM.itemStatus[key] = 0;
				DM.itemNum[key] = 1;
				DM.autoprodStatus[key.Substring(0, key.Length-3)] --;
				// Multiplying by column 4 divided by the current speed sets the speed to column 4.
				// For example, a current speed of 2 and a column 4 value of 5 give 2.5, and 2 ×
				// 2.5 = 5. DM.ResetSpeed then applies the new speed.
				var speedPercent = decimal.Parse(DM.TableItemAt(key)[4]) / DM.autoprodSpeed[key.Substring(0, key.Length-3)];
				DM.autoprodSpeed[key.Substring(0, key.Length-3)] *= speedPercent;
				DM.ResetSpeed();
				break;
			case 4://消費型アイテム
				// Consumables stay buyable: the count rises, LoadData reloads num, and the popup
				// is refreshed to show the new count.
				DM.itemNum[key]++;
				LoadData();
			
				string[] str = new string[4];
				str[0] = title;
				str[1] = "必要コスト:" + costInit.ToString("N0") + "\n所持数:" + num.ToString("G") + "\n" + explain;
				str[2] = string.Empty;
				str[3] = "buy";
				SMonoBehaviour<PopupInit>.Instance.OnPopupUpdate(str, iconPath, gameObject);
				break;
			case 5://チャージボタン
				// A charge adds column 4 as energy and leaves the status alone, so it can be
				// bought again.
				DM.SetAddEnergy(float.Parse(DM.TableItemAt(key)[4]));
				break;
			case 6:
				DM.itemStatus[key] = 0;
				SMonoBehaviour<PopupInit>.Instance.OnClose(false);
				// Column 9 holds the story scene index to switch to.
				SMonoBehaviour<StoryManager>.Instance.ChangeStoryScene(int.Parse(DM.TableItemAt(key)[9]));
				break;
			default:
				break;
		}
		// Reloads so the fields pick up the bought status and counts written above.
		LoadData();
		SM.PlaySE(1);

		// The grandparent TuneUpItem re-runs the grid layout after every purchase.
		transform.parent.transform.parent.GetComponent<TuneUpItem>().PutItemButton();
		
		//チュートリアル用
		SMonoBehaviour<PopupInit>.Instance.OnClose(false);
		// Finishing a purchase during tutorial stage 11 or 21 advances the tutorial.
		if (App.isTutorial[11] && !App.isTutorial[12]){
			TutorialManager.instance.Tutorial(App.tutorial_num);
		}
		if (App.isTutorial[21] && !App.isTutorial[22]){
			TutorialManager.instance.Tutorial(App.tutorial_num);
		}
	}
}
