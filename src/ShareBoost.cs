using UnityEngine;
using System.IO;

using SylaRiaFramework;

public class ShareBoost : MonoBehaviour {
	//コンポーネント
	private DataManager DM;
    private SpriteRenderer sr;
    private SoundManager SM;
	public GameObject Text;

	//ローカル情報
	private GameObject obj;
	/// <summary>
	/// Seconds between the share and the reward.
	/// </summary>
	private float delayPresentTime = 6f;

	void Start () {
        DM = SMonoBehaviour<DataManager>.Instance;
        SM = SMonoBehaviour<SoundManager>.Instance;
        sr = GetComponent<SpriteRenderer>();
		Text.GetComponent<TextMesh>().text = "シェアして\n高タンパク餌GET!";
    }

	private void OnLongTouch(){
		sr.color = new Color(0.5f,0.5f,0.5f,1.0f);
	}
	
	private void OnLongTouchEnd(){
		sr.color = new Color(1f,1f,1f,1.0f);
	}
	
	private void OnTouch(){
		OnLongTouchEnd();
		
		if(!App.isTutorial[App.MAX_TUTORIAL-1])return;

        string path = "PurchaseScene/Share/Share/TwitterIcon.png";
        // While a boost is active, the action tag is false; otherwise it is server.
        if (DM.boost > 0) {
            string[] str = {
                "コミットブースト中",
                "SNSにシェアすると\n" +
                    "1分間コミットスピードが\n" +
                    "2倍にアップできる\n" +
                    "高タンパク餌がもらえる！",
                string.Empty,
                "false"
            };
            SMonoBehaviour<PopupInit>.Instance.OnPopupUpdate(str, path, gameObject);
        } else {
            string[] str = {
                "シェアしてコミットブースト！",
                "SNSにシェアすると\n" +
                    "1分間コミットスピードが\n" +
                    "2倍にアップできる\n" +
                    "高タンパク餌がもらえる！",
                string.Empty,
                "server"
            };
            SMonoBehaviour<PopupInit>.Instance.OnPopupUpdate(str, path, gameObject);
        }
	}

	private void OnBuy(){

        // The flag is set before the share, whatever shareType turns out to be.
        App.isPostBoost = true;

        //シェア項目
        string text = SMonoBehaviour<DataManager>.Instance.Rep(Server.GetBind("share_text"));
        string link = Server.GetBind("share_url");

        if (SMonoBehaviour<PopupInit>.Instance.shareType == "screenshot") {
            // Screenshot shares attach /Img/src.png; server shares attach /title.png.
            Intent.Share(text, link, Application.persistentDataPath + "/Img/src.png", Server.GetBind("facebook_url"), "line://msg/image/"+Application.persistentDataPath + "/Img/src.png");  
        } else if (SMonoBehaviour<PopupInit>.Instance.shareType == "server") {
            Intent.Share(text, link, Application.persistentDataPath + "/title.png", Server.GetBind("facebook_url"), "line://msg/image/"+Application.persistentDataPath + "/title.png");  
        } else if (SMonoBehaviour<PopupInit>.Instance.shareType == "achievement") {
			// Achievement shares try the L.png large variant first and fall back to the popup's
			// path when the sprite is not found.
			string achievementPath = SMonoBehaviour<PopupInit>.Instance.path.Replace(".png", "L.png");
			Debug.Log(achievementPath);
			Sprite src = Util.GetSprite(achievementPath, new Vector2(0.5f, 0.5f));
			if(src != null) {
				Intent.Share(text, link, Application.persistentDataPath + "/Img/" + achievementPath, Server.GetBind("facebook_url"), "line://msg/image/"+Application.persistentDataPath + "/Img/" + achievementPath);  
			}else{
				Intent.Share(text, link, Application.persistentDataPath + "/Img/" + SMonoBehaviour<PopupInit>.Instance.path, Server.GetBind("facebook_url"), "line://msg/image/"+Application.persistentDataPath + "/Img/" + SMonoBehaviour<PopupInit>.Instance.path);  
			}
		}
		// The reward timer starts even when no shareType matched.
		Invoke("DelayPresent", delayPresentTime);
		SM.PlaySE(1);
	}
	
	private void DelayPresent() {
        // The marker file is written before the reward is granted. If the file already exists, the
        // method returns and nothing is added.
        if(!File.Exists(Application.persistentDataPath + "/" + Server.GetBind("is_share_file"))){
            File.WriteAllText(Application.persistentDataPath + "/" + Server.GetBind("is_share_file"), "1");
        }else{
		    return;
        }
		// Grants a fixed 20 chips, plays the sound, then syncs local data to the server.
		User.chip += 20;
        SM.PlaySE(1);
        StartCoroutine(SMonoBehaviour<ServerManager>.Instance.LocalToServer(true));
    }
}
