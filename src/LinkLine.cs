/*
 * Share button: a touch, with the last tutorial flag set, sends the bound share text and URL, the
 * persistent title.png path and the facebook_url binding to Intent.Share, then plays sound 1.
 */
using UnityEngine;
using SylaRiaFramework;

public class LinkLine : MonoBehaviour {
	private SpriteRenderer sr;

	// Use this for initialization
	void Start () {
		sr = GetComponent<SpriteRenderer>();
	}

	void OnTouch () {
		OnLongTouchEnd();
		if(!App.isTutorial[App.MAX_TUTORIAL - 1])
		{
			return;
		}
		string text = DataManager.Instance.Rep(Server.GetBind("share_text", 1));
		string url = Server.GetBind("share_url", 1);
		Intent.Share(text , url , Application.persistentDataPath + "/title.png", Server.GetBind("facebook_url", 1) ,"line://msg/image/"+ Application.persistentDataPath + "/title.png");

		SoundManager.Instance.PlaySE(1);
	}
	
	void OnLongTouch(){
		sr.color = new Color(0.5f,0.5f,0.5f,1f);
	}
	
	void OnLongTouchEnd(){
		sr.color = new Color(1f,1f,1f,1f);
	}
}
