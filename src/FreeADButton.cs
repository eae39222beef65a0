/*
 * Offers free chips from other apps: Start hides the parent object when the admode binding is "0",
 * and a touch, once the last tutorial flag is set, opens the shared PopupInit popup with texts
 * chosen by whether a boost is running. OnBuy shows the TapjoyLib offers, closes that popup and
 * plays sound 1.
 */
using UnityEngine;
using SylaRiaFramework;

public class FreeADButton : MonoBehaviour {

	private DataManager DM;
	private SoundManager SM;
	public GameObject Text;
	private bool isUpdate;
	GameObject obj;
	// Use this for initialization
	void Start () {
		if (Server.GetBind("admode", 1) == "0")
		{
			this.transform.parent.gameObject.SetActive(false);
		}
		DM = DataManager.Instance;
		SM = SoundManager.Instance;
		Text.GetComponent<TextMesh>().text = "他のアプリで\n高タンパク餌GET!";
	}
	
	void OnLongTouch(){
		GetComponent<SpriteRenderer>().color = new Color(0.5f,0.5f,0.5f,1f);
	}
	
	void OnLongTouchEnd(){
		GetComponent<SpriteRenderer>().color = new Color(1f,1f,1f,1f);
	}
	
	void OnTouch () {
		OnLongTouchEnd();
		if(!SylaRiaFramework.App.isTutorial[SylaRiaFramework.App.MAX_TUTORIAL - 1]){
			return;
		}
		string path = "PurchaseScene/Ad/FreeAD/FreeADIcon.png";

		// The two arrays differ only in title and last entry: "false" while a boost runs, "ok"
		// otherwise.
		if(DM.boost > 0){
			
			string[] desc = {
				"コミットブースト中",
				"他のアプリをダウンロードして\nたくさんの高タンパク餌をゲットしよう！\nゲットした高タンパク餌を使って\nコミットの増加数を増やせるよ！",
				string.Empty,
				"false"
			};
			PopupInit.Instance.OnPopupUpdate(desc, path, gameObject, 0);
		}else{
			
			string[] desc = {
				"ほかのアプリでコミットブースト!",
				"他のアプリをダウンロードして\nたくさんの高タンパク餌をゲットしよう！\nゲットした高タンパク餌を使って\nコミットの増加数を増やせるよ！",
				string.Empty,
				"ok"
			};
			PopupInit.Instance.OnPopupUpdate(desc, path, gameObject, 0);
		}
		
	}
	
	void OnBuy(){
		TapjoyLib.instance.GetShowOffers();
		PopupInit.Instance.OnClose(false);
		SM.PlaySE(1);
	}
}
