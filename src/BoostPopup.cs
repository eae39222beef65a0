/*
 * Drives the boost purchase popup, which BoostStart spawns and then sends OnPopupUpdate. The first
 * update moves it to the camera's height, plays the open animation and sound, and each update
 * shows the filter and collects the child objects by name. OnClose hides the filter and destroys
 * the popup, first pushing local data to the server after a purchase. While isAnim is set, closing
 * and shaking are ignored; OnAnimation clears it along with the open and shake flags.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SylaRiaFramework;

public class BoostPopup : MonoBehaviour {
	ServerManager S;
	SoundManager SM;
	//追加されるゲームオブジェクト
	public GameObject Popup;
	public GameObject Title;
	public GameObject Desc;
	public GameObject[] bt_buy;
	public GameObject bt_close;
	Animator animator;
	public bool isAnim;
	public bool isFirstOpen;

	int state;

	// Use this for initialization
	void Start () {
		S = ServerManager.Instance;
		SM = SoundManager.Instance;
		animator = GetComponent<Animator>();
		isFirstOpen = false;
	}

	public void OnPopupUpdate(GameObject targetBuy){
		if(animator == null){
			animator = GetComponent<Animator>();
		}
		// isFirstOpen limits the opening effects to once per instance; OnClose resets it.
		if(!isFirstOpen){
			OnCameraFollow();
			isAnim = true;
			bt_buy = new GameObject[4];
			
			animator.SetBool("open", true);
			isFirstOpen = true;

			SoundManager.Instance.PlaySE(3);
		}
		
		FilterManager.Instance.ShowFilter(-79);
		
		// Popup ends up as the last child of this transform.
		foreach(Transform child in transform){
			Popup = child.gameObject;
		}
		Popup.SetActive(true);
		foreach(Transform child in Popup.transform){
			GameObject Obj = child.gameObject;
			switch(Obj.name){
			case "Title":
				Title = Obj;
				break;
			case "Explain":
				Desc = Obj;
				break;
			case "bt_buy1":
				bt_buy[0] = Obj;
				break;
			case "bt_buy2":
				bt_buy[1] = Obj;
				break;
			case "bt_buy3":
				bt_buy[2] = Obj;
				break;
			case "bt_buy4":
				bt_buy[3] = Obj;
				break;
			case "bt_close":
				bt_close = Obj;
				break;
			}
		}
	}

	public void OnClose(bool isBuy = false){
		if(isAnim){return;}
		isFirstOpen = false;
		if(isBuy){
			StartCoroutine(Renew());
		}else{
			FilterManager.Instance.HideFilter();
			Destroy(gameObject);
		}
	}

	IEnumerator Renew(){
		yield return StartCoroutine(S.LocalToServer(false));
		FilterManager.Instance.HideFilter();
		Destroy(gameObject);
	}

	public void OnShake(){
		if(isAnim){return;}
		animator.SetBool("shake", true);
		isAnim = true;
		SM.PlaySE(2);
		state = Animator.StringToHash("Base Layer.CantBuy");
		StartCoroutine(CheckState());
	}

	public void OnAnimation(){
		animator.SetBool("open", false);
		animator.SetBool("shake", false);
		isAnim = false;
	}

	public void OnCameraFollow(){
		transform.position =  new Vector3(transform.position.x, Camera.main.transform.position.y, transform.position.z);
	}

	IEnumerator CheckState(){
		// Loops only while the Animator's current state is CantBuy, clearing shake and isAnim
		// every 0.1 s; if that state isn't current when the coroutine starts, it exits at once.
		while(animator.GetCurrentAnimatorStateInfo(0).nameHash == state){
			animator.SetBool("shake", false);
			isAnim = false;
			yield return new WaitForSeconds(.1f);
		}
	}
}
