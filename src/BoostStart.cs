/*
 * Opens the boost popup and shows whether a boost runs: once DataManager has loaded, Update
 * darkens the sprite while DataManager.boost is above zero. A touch with no boost running and the
 * last tutorial flag set starts a server-to-local sync without waiting, spawns the popup and names
 * it BoostPopup so BoostBuy can find it, then sends it OnPopupUpdate.
 */
using UnityEngine;
using System.Collections;

public class BoostStart : MonoBehaviour {
	SpriteRenderer SR;
	DebugButton DB;
	bool isUpdate;
	DataManager DM;
	
	// Use this for initialization
	void Start () {
		DM = DataManager.Instance;
		SR = GetComponent<SpriteRenderer>();
		DB = DebugButton.Instance;
		isUpdate = false;
		StartCoroutine(this.Init());
	}

	IEnumerator Init(){
		// Polls every 0.1 s; until it finishes, Update and OnTouch do nothing.
		while(!DM.isLoadedAll){
			yield return new WaitForSeconds(.1f);
		}
		isUpdate = true;
	}
	
	// Update is called once per frame
	void Update () {
		if(!isUpdate){
			return;
		}
		if(DataManager.Instance.boost > 0){
			SR.color = new Color(0.1f,0.1f,0.1f,0.5f);
		}else{
			SR.color = Color.white;
		}
	
	}

	void OnTouch(){
		OnLongTouchEnd();
		if(!isUpdate){
			return;
		}
		if(DataManager.Instance.boost > 0){
			return;
		}
		if(!SylaRiaFramework.App.isTutorial[SylaRiaFramework.App.MAX_TUTORIAL - 1]){
			return;
		}
		StartCoroutine(ServerManager.Instance.ServerToLocal());
		GameObject popup = Instantiate(Resources.Load("PurchaseScene/BoostStart/BoostPopup")) as GameObject;
		popup.name = "BoostPopup";
		popup.SetActive(true);
		popup.SendMessage("OnPopupUpdate", this.gameObject);
	}
	
	void OnBuy(){
		Debug.Log(SylaRiaFramework.User.chip);
		if (SylaRiaFramework.User.chip < 20) {
			return;
		}
	}
	
	void OnLongTouch(){
		GetComponent<SpriteRenderer>().color = new Color(0.5f,0.5f,0.5f,1f);
	}
	
	void OnLongTouchEnd(){
		GetComponent<SpriteRenderer>().color = new Color(1f,1f,1f,1f);
	}
}
