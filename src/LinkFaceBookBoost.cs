/*
 * Posts to Facebook with an image chosen by PopupInit.shareType: the saved screenshot, the title
 * image, or for achievements a long variant, where path "x.png" tries "xL.png" first and falls
 * back when Util.GetSprite finds nothing. App.isPostBoost is set before the tutorial check, so it
 * is set even when nothing is posted.
 */
using UnityEngine;
using SylaRiaFramework;

public class LinkFaceBookBoost : MonoBehaviour {
	
	void OnTouch () {
		App.isPostBoost = true;
		if(!App.isTutorial[App.MAX_TUTORIAL - 1])
		{
			return;
		}
		string text = DataManager.Instance.Rep(Server.GetBind("share_text", 1));
		string url = Server.GetBind("share_url", 1);
		if(PopupInit.Instance.shareType == "screenshot"){
			Intent.OnPostToFacebook(text, url, Application.persistentDataPath +  "/Img/src.png");
		}else if(PopupInit.Instance.shareType == "server") {
			Intent.OnPostToFacebook(text, url, Application.persistentDataPath + "/title.png");
		}else if(PopupInit.Instance.shareType == "achievement") {
			string longShare = PopupInit.Instance.path.Replace(".png","L.png");
			Debug.Log(longShare);
			Sprite sp = Util.GetSprite(longShare, new Vector2(0.5f, 0.5f));
			if(sp != null)
			{
				Intent.OnPostToFacebook(text, url, Application.persistentDataPath + "/Img/" + longShare);
			}else{
				Intent.OnPostToFacebook(text, url, Application.persistentDataPath + "/Img/" + PopupInit.Instance.path);
			}
		}
	}
}
