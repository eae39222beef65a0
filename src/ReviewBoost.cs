/*
 * Review button: shows a popup asking for a store review, opens the server-bound review URL on
 * confirm, and two seconds later grants a one-time chip reward before syncing to the server. The
 * server binding admode controls it: with 0, the object is destroyed in Start and touches do
 * nothing.
 */
using UnityEngine;

using SylaRiaFramework;

public class ReviewBoost : MonoBehaviour {
	//コンポーネント
	private DataManager DM;
    private SpriteRenderer sr;
    private SoundManager SM;
	public GameObject Text;

	//ローカル情報
	private GameObject obj;
	private float delayPresentTime = 300f;

    void Start(){
        DM = SMonoBehaviour<DataManager>.Instance;
        SM = SMonoBehaviour<SoundManager>.Instance;
        // The icon renderer belongs to a separate object found by name, so it is disabled
        // explicitly before this object is destroyed.
        sr = GameObject.Find("ReviewIcon").GetComponent<SpriteRenderer>();

		//レビューボタン
		Text.GetComponent<TextMesh>().text = Server.GetBind("review_popup_icon_title");

		if(Server.GetBind("admode") == "0"){//広告モードが1じゃないとSNS系は使用不可
			sr.enabled = false;
			Destroy(gameObject);
		}

    }

	private void OnLongTouch(){
		GetComponent<SpriteRenderer>().color = new Color(0.5f, 0.5f, 0.5f, 1);
	}
	
	private void OnLongTouchEnd(){
		GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 1);

	}
	
	private void OnTouch(){
		if(Server.GetBind("admode") == "0")return;

		OnLongTouchEnd();

		if(!App.isTutorial[App.MAX_TUTORIAL-1])return;
		
        string path = "PurchaseScene/Share/Review/ReviewIcon.png";
        // While a boost is running, the popup gets the action tag false instead of ok.
        if (DM.boost > 0) {
            string[] str = {
                Server.GetBind("review_popup_title"),
                Server.GetBind("review_popup_disc"),
                string.Empty,
                "false"
            };
            SMonoBehaviour<PopupInit>.Instance.OnPopupUpdate(str, path, gameObject);
        } else {
            string[] str = {
                Server.GetBind("review_popup_title"),
                Server.GetBind("review_popup_disc"),
                string.Empty,
                "ok"
            };
            SMonoBehaviour<PopupInit>.Instance.OnPopupUpdate(str, path, gameObject);
        }
	}
	
	private void OnBuy(){
		//リンクを開く
		Application.OpenURL(Server.GetBind("review_url"));
		// The reward runs two seconds after the URL opens, through Invoke by method name.
		Invoke("DelayPresent", 2f);
		SMonoBehaviour<PopupInit>.Instance.OnClose(false);
	}

	private void DelayPresent() {
        // The PlayerPrefs key is_review limits the reward to one per install. It is set before the
        // amount is checked, so a zero or unparsable reviewPoint still uses up the reward.
        if (!PlayerPrefs.HasKey("is_review")) {
            PlayerPrefs.SetInt("is_review", 1);
        }else{
			return;
		}
		
		int addPoint = 0;
		int.TryParse(Server.GetBind("reviewPoint"), out addPoint);
		
		// TryParse leaves 0 on failure, so nothing is granted.
		if(addPoint <= 0)return;
        
        User.chip += addPoint;
        SM.PlaySE(1);
        // Pushes the new chip total to the server.
        StartCoroutine(SMonoBehaviour<ServerManager>.Instance.LocalToServer(true));
    }
}
