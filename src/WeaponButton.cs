/*
 * Weapon purchase button. It reads its row from DataManager's weapon table by the parent object's
 * name, shows the owned count and limit every frame, and sells units at a price that grows
 * geometrically with the count owned. Init waits for DataManager, loads the data, and only then
 * sets isUpdate, which gates Update, OnTouch and OnBuy. Purchases write count, status and limit
 * back to DataManager through SaveData.
 */
using UnityEngine;
using System.Collections;

using SylaRiaFramework;

public class WeaponButton : MonoBehaviour {

	//コンポーネント
	private DataManager DM;
	private SoundManager SM;
	private SpriteRenderer SR;

	public string key;
	public string title;
	public string explain;
	public GameObject weapon;
	public GameObject[] weaponText;
	
	//変数
	private string iconPath;
	
	public decimal costInit;
	public decimal costUP;
	public int weaponStatus;
	public int weaponNum;
	public int weaponLimit;

	//ローカル情報
	private bool isUpdate;
	/// <summary>
	/// Price of the next unit, as of the last LoadData.
	/// </summary>
	private decimal cost;
	private string[] mes;
	private TextMesh[] TM;
	private GameObject obj;

	void Start(){
		key = transform.parent.gameObject.name;

		DM = SMonoBehaviour<DataManager>.Instance;
		SM = SMonoBehaviour<SoundManager>.Instance;
		SR = GetComponent<SpriteRenderer>();

		StartCoroutine(Init());
		mes = new string[2];
		TM = new TextMesh[]{weaponText[0].GetComponent<TextMesh>(), weaponText[1].GetComponent<TextMesh>()};
	}

	private void Update(){
		if(!isUpdate)return;

		mes[0] = "×" + DM.weaponNum[key].ToString("G") + "\n";
		// A stored limit of 0 means none is set, so the table value in column 5 is shown instead.
		// ItemButton's type-2 purchases write DM.weaponLimit entries.
		mes[1] = "最大:" + (DM.weaponLimit[key] == 0 ? int.Parse(DM.TableWeaponAt(key)[5]) : DM.weaponLimit[key]).ToString("G") + "個\n";
		TM[0].text = mes[0];
		TM[1].text = mes[1];
		
	}

	private IEnumerator Init(){
		yield return StartCoroutine(DM.Inited());
		iconPath = weapon.GetComponent<SpriteSetting>().path;

		LoadData();

		isUpdate = true;
	}

	private void LoadData(){
		title = DM.TableWeaponAt(key)[1];
		explain = DM.TableWeaponAt(key)[2];
		costInit = decimal.Parse(DM.TableWeaponAt(key)[3]);
		costUP = decimal.Parse(DM.TableWeaponAt(key)[4]);
		weaponStatus = DM.weaponStatus[key];
		weaponNum = DM.weaponNum[key];
		weaponLimit = DM.weaponLimit[key] == 0 ? int.Parse(DM.TableWeaponAt(key)[5]): DM.weaponLimit[key];
		// Price is costInit × costUP^weaponNum, computed in float and cast back. For example, 100
		// with costUP 1.15 and 2 owned gives 132.25, subject to float rounding.
		cost = costInit * (decimal)Mathf.Pow((float)costUP, weaponNum);
	}

	private void SaveData(){
		// Writing weaponLimit back stores the resolved limit, so after the first purchase the
		// table default replaces a stored 0.
		DM.weaponStatus[key] = weaponStatus;
		DM.weaponNum[key] = weaponNum;
		DM.weaponLimit[key] = weaponLimit;
	}



	private void OnLongTouch(){
		SR.color = new Color(0.5f,0.5f,0.5f,1.0f);
	
	}
	
	private void OnLongTouchEnd(){
		SR.color = new Color(1f,1f,1f,1.0f);
	
	}
	
	private void OnTouch(){
		OnLongTouchEnd();

		if(!isUpdate)return;
		
//			チュートリアル
		if(!App.isTutorial[46])return;
		if(App.isTutorial[46] && !App.isTutorial[47]){
			if(key == "WeaponAA"){
				TutorialManager.instance.CreateArrow(new Vector2(0, -1.69f), false);
			}else{
				return;
			}
			
		}

		LoadData();

        string mes = string.Empty;
        mes += "必要コスト:" + cost.ToString("N0") + "\n";
        mes += "個数:" + weaponNum.ToString("G") + "\n";
        mes += "所持制限:" + weaponLimit.ToString("G") + "\n";
        mes += explain;

		string[] str = new string[4];
		str[0] = title;
        str[1] = mes;
		str[2] = string.Empty;
		str[3] = "buy";
		SMonoBehaviour<PopupInit>.Instance.OnPopupUpdate(str, iconPath, gameObject);
	}

	private void OnBuy(){
		if(!isUpdate)return;

		string mes = string.Empty;
		// At the limit the popup shakes and nothing is charged.
		if(weaponNum >= weaponLimit){
			Debug.Log("保持制限に引っ掛かっています");
			mes = "制限に引っ掛かっています";
			SMonoBehaviour<PopupInit>.Instance.OnShake();
			return;
		}

		// cost comes from the LoadData that OnTouch ran before the popup opened. LoadData below
		// then prices the next unit for the refreshed popup.
		if(DM.Prod>= cost){
		    DM.SetSubProd(cost, false);
			weaponNum++;
			SaveData();
		}else if(DM.Prod < cost){
            SMonoBehaviour<PopupInit>.Instance.OnShake();
			return;
		}
		LoadData();

        string text = string.Empty;
        text += "必要コスト:" + cost.ToString("N0") + "\n";
        text += "個数:" + weaponNum.ToString("G") + "\n";
        text += "保持制限:" + weaponLimit.ToString("G") + "\n";
        text += explain;

		string[] str = new string[4];
		str[0] = title;
        str[1] = text;
		str[2] = mes;
		str[3] = "buy";
		SM.PlaySE(1);
		SMonoBehaviour<PopupInit>.Instance.OnPopupUpdate(str, iconPath, gameObject);

		// Buying WeaponAA during tutorial stage 47 closes the popup, marks flag 48, saves it under
		// isTutorial plus the current number, and advances tutorial_num.
		if (App.isTutorial[47] && !App.isTutorial[48]){
			if(key == "WeaponAA"){
				SMonoBehaviour<PopupInit>.Instance.OnClose(false);
				App.isTutorial[48] = true;
				Memorizer.SetString("isTutorial" + App.tutorial_num, "true");
				Debug.Log("チュートリアル" + App.tutorial_num + "完了");
				App.tutorial_num++;
			}else{
				return;
			}
		}
	}
}
