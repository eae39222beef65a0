/*
 * A sprite button that hands itself to the screenshot manager, captures a screenshot on tap once
 * the final tutorial flag is set, and shares text and an image when OnBuy is invoked. OnBuy can
 * arrive through PopupBuy's SendMessage when this object is the popup's buy target; the image path
 * it shares depends on PopupInit's shareType and path. The colour goes grey on a long touch and
 * back to white on release or tap.
 */
using UnityEngine;
using SylaRiaFramework;

public class CaptureScreenShotButton : MonoBehaviour {
    CaptureScreenShotManager CM;
    DataManager DM;
    SpriteRenderer SR;
    SoundManager SM;
    bool isChangeActive;

    void Start () {
        CM = SMonoBehaviour<CaptureScreenShotManager>.Instance;
        // Hands this object to the screenshot manager through its CSButton field.
        CM.CSButton = this.gameObject;
        SR = this.GetComponent<SpriteRenderer>();
        DM = SMonoBehaviour<DataManager>.Instance;
        SM = SMonoBehaviour<SoundManager>.Instance;
    }
    void Update () {
        ChangeActive();
        ChangeNotActive();
    }

    void ChangeActive()
    {
        // The isChangeActive guard makes the colour reset run only on the first Update; after that
        // every Update call does nothing.
        if (isChangeActive) return;

        isChangeActive = true;
        SR.color = new Color(1f, 1f, 1f, 1f);
    }

    void ChangeNotActive()
    {
    }

    void OnTouch()
    {
        // The colour is restored before the tutorial check, so the button never stays grey when
        // the tap is ignored.
        OnLongTouchEnd();
        if(!App.isTutorial[App.MAX_TUTORIAL - 1]) return;

        CM.CaptureScreenShot();
    }

    void OnLongTouch()
    {
        SR.color = new Color(0.5f, 0.5f, 0.5f, 1f);
    }

    void OnLongTouchEnd()
    {
        SR.color = new Color(1f, 1f, 1f, 1f);
    }

    void OnBuy(){
        App.isPostBoost = true;

        string text = SMonoBehaviour<DataManager>.Instance.Rep(Server.GetBind("share_text", 1));
        string url = Server.GetBind("share_url", 1);

        // Only the three share types "screenshot", "server" and "achievement" share anything; any
        // other value skips sharing but still plays the sound.
        if(SMonoBehaviour<PopupInit>.Instance.shareType == "screenshot")
        {
            Intent.Share(text, url, Application.persistentDataPath + "/Img/src.png", Server.GetBind("facebook_url", 1), "line://msg/image/" + Application.persistentDataPath + "/Img/src.png");

        }else if(SMonoBehaviour<PopupInit>.Instance.shareType == "server"){
            Intent.Share(text, url, Application.persistentDataPath + "/title.png", Server.GetBind("facebook_url", 1), "line://msg/image/" + Application.persistentDataPath + "/title.png");
        }else if (SMonoBehaviour<PopupInit>.Instance.shareType == "achievement")
        {
            // Prefers the large variant of the icon, for example "medal.png" becomes "medalL.png";
            // every ".png" in the path is replaced.
            string path = SMonoBehaviour<PopupInit>.Instance.path.Replace(".png", "L.png");
            Debug.Log(path);
            Sprite sprite = SylaRiaFramework.Util.GetSprite(path, new Vector2(0.5f, 0.5f));
            // The loaded sprite only serves as an existence test; when it is null the unmodified
            // path is shared instead.
            if (sprite != null)
            {
                Intent.Share(text, url, Application.persistentDataPath + "/Img/" + path, Server.GetBind("facebook_url", 1), "line://msg/image/" + Application.persistentDataPath + "/Img/" + path);
            }
            else
            {
                Intent.Share(text, url, Application.persistentDataPath + "/Img/" + SMonoBehaviour<PopupInit>.Instance.path, Server.GetBind("facebook_url", 1), "line://msg/image/" + Application.persistentDataPath + "/Img/" + SMonoBehaviour<PopupInit>.Instance.path);
            }

        }

        SM.PlaySE(1);
    }
}
