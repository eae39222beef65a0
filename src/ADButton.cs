/*
 * Dims its sprite on a long press, restores it on touch, and plays sound effect 0 only when the
 * last App.isTutorial entry is true.
 */
using UnityEngine;

public class ADButton : MonoBehaviour {
	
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
		SoundManager.Instance.PlaySE(0);
	}
}
