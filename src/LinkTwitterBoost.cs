/*
 * Posts a share to Twitter through Intent, but only once the last tutorial flag is set. It sets
 * App.isPostBoost and takes its text and link from server bindings; the image attached depends on
 * PopupInit.shareType.
 */
using UnityEngine;

using SylaRiaFramework;

public class LinkTwitterBoost : MonoBehaviour
{
    private void OnTouch()
    {
		if(!App.isTutorial[App.MAX_TUTORIAL-1])return;
		
        App.isPostBoost = true;
        string text = SMonoBehaviour<DataManager>.Instance.Rep(Server.GetBind("share_text"));
        string link = Server.GetBind("share_url");
        if (SMonoBehaviour<PopupInit>.Instance.shareType == "screenshot") {
			Intent.OnPostToTwitter(text, link, Application.persistentDataPath + "/Img/src.png");
        } else if (SMonoBehaviour<PopupInit>.Instance.shareType == "server") {
			Intent.OnPostToTwitter(text, link, Application.persistentDataPath + "/title.png");
        } else if (SMonoBehaviour<PopupInit>.Instance.shareType == "achievement") {
			// Achievement shares prefer a large variant, named by replacing .png with L.png
			// (a/b.png becomes a/bL.png). If Util.GetSprite returns null, the popup's own path is
			// used instead. Any other shareType posts nothing.
			string achievementPath = SMonoBehaviour<PopupInit>.Instance.path.Replace(".png", "L.png");
			Debug.Log(achievementPath);
			Sprite src = Util.GetSprite(achievementPath, new Vector2(0.5f, 0.5f));
			if(src != null) {
				Intent.OnPostToTwitter(text, link, Application.persistentDataPath + "/Img/" + achievementPath);
			}else{
				Intent.OnPostToTwitter(text, link, Application.persistentDataPath + "/Img/" + SMonoBehaviour<PopupInit>.Instance.path);
			}
		}
    }
}
