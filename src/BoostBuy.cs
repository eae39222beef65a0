/*
 * Sells one boost tier: on touch it compares User.chip with the tier's cost, syncs server state to
 * local, deducts, pushes back, then stores the boost duration and multiplier in DataManager and
 * closes the BoostPopup, or makes that popup shake when chips are short.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SylaRiaFramework;

public class BoostBuy : MonoBehaviour {
	SoundManager SM;
	public int id;
	int[] cost = {20,40,80,160};
	decimal[] gain = {1,2,3,4};
	// Use this for initialization
	void Start () {
		SM = SoundManager.Instance;
		id = 0;
		int.TryParse(gameObject.name.Replace("bt_buy",string.Empty), out id);
		// The name "bt_buy3" parses to 3, becomes index 2 with cost 80 and gain 3; a name that
		// doesn't parse leaves 0 and the button is destroyed.
		if(id == 0|| id > cost.Length){
			Destroy(gameObject);
			return;
		}
		id = id -1;//配列に直す
	}
	
	void OnTouch () {
		OnLongTouchEnd();
		StartCoroutine(LateBuy());
		return;
	}

	IEnumerator LateBuy(){
		/* ブースト全般 */
		decimal boosttime;
		// A missing or unparsable bound value leaves the local at 0.
		decimal.TryParse(Server.GetBind("boosttime", 1), out boosttime);
		decimal boostx;
		decimal.TryParse(Server.GetBind("boostx", 1), out boostx);
		//購入金額が足りているか確認
		if(User.chip >= cost[id]){
			yield return StartCoroutine(ServerManager.Instance.ServerToLocal());
			User.chip -= cost[id];
			yield return StartCoroutine(ServerManager.Instance.LocalToServer(false));
			SM.PlaySE(7);
		}else{
			GameObject.Find("BoostPopup").SendMessage("OnShake");
			//お金が足りない
			yield break;
		}
		/* ブースト全般 */
		DataManager.Instance.boost = boosttime;
		// With a bound boostx of 2 at index 2, the multiplier is 2 × 3 = 6.
		DataManager.Instance.boostX = boostx * gain[id];
		
		Debug.Log("a:" + User.chip + "-b:"+cost[id]);

		GameObject.Find("BoostPopup").SendMessage("OnClose", true);
	}
	
	void OnLongTouch(){
		GetComponent<SpriteRenderer>().color = new Color(0.5f,0.5f,0.5f,1f);
	}
	
	void OnLongTouchEnd(){
		GetComponent<SpriteRenderer>().color = new Color(1f,1f,1f,1f);
	}
}
