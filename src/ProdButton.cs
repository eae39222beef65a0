/*
 * A button that opens "ProdScene" and sets the camera's bottom limit from the production table
 * count. It starts dim and half transparent and turns fully white on its first Update. A tap is
 * ignored while a "ProdScene" object exists. During the tutorial it only acts at steps 13, 23 and
 * 40, where it also advances the tutorial; otherwise it needs the final tutorial flag.
 */
using UnityEngine;
using SylaRiaFramework;

public class ProdButton : MonoBehaviour {
    SpriteRenderer SR;
    bool isChangeActive;
    string nextScene = "ProdScene";

    void Start () {
        SR = this.GetComponent<SpriteRenderer>();
        SR.color = new Color(0.2f, 0.2f, 0.2f, 0.5f);
    }
    void Update () {
        ChangeActive();
        ChangeNotActive();
    }

    void ChangeActive()
    {
        if (isChangeActive) return;

        isChangeActive = true;
        SR.color = new Color(1f, 1f, 1f, 1f);
    }

    void ChangeNotActive()
    {
    }

    void OnTouch()
    {
        OnLongTouchEnd();
        if(!isChangeActive)return;
        // Finding an existing ProdScene object stops the scene being created twice.
        if(GameObject.Find(nextScene))return;
        // Each gate returns when an earlier step is unreached, so a tap between tutorial windows
        // does nothing.
        if(!App.isTutorial[13])return;

        if(App.isTutorial[13] && !App.isTutorial[14]){
            TutorialManager.instance.Tutorial(App.tutorial_num);
            SMonoBehaviour<SceneCreator>.Instance.CreateDirectories(nextScene, 1);
            // The bottom limit falls 150 units per table entry, for example tableProdNum 3 gives
            // -150*3+160 = -290.
            SMonoBehaviour<MainCameraSetting>.Instance.ChangeLimitBottom(-150*SMonoBehaviour<DataManager>.Instance.tableProdNum+160f,0f);
            return;
        }
        if(!App.isTutorial[23])return;
        if(App.isTutorial[23] && !App.isTutorial[24]){
            TutorialManager.instance.Tutorial(App.tutorial_num);
            SMonoBehaviour<SceneCreator>.Instance.CreateDirectories(nextScene, 1);
            SMonoBehaviour<MainCameraSetting>.Instance.ChangeLimitBottom(-150*SMonoBehaviour<DataManager>.Instance.tableProdNum+160f,0f);
            return;
        }
        if(!App.isTutorial[40])return;
        if(App.isTutorial[40] && !App.isTutorial[41]){
            TutorialManager.instance.Tutorial(App.tutorial_num);
            SMonoBehaviour<SceneCreator>.Instance.CreateDirectories(nextScene, 1);
            SMonoBehaviour<MainCameraSetting>.Instance.ChangeLimitBottom(-150*SMonoBehaviour<DataManager>.Instance.tableProdNum+160f,0f);
            return;
        }
        if (!App.isTutorial[App.MAX_TUTORIAL - 1]) return;
        SMonoBehaviour<SceneCreator>.Instance.CreateDirectories(nextScene, 1);
        SMonoBehaviour<MainCameraSetting>.Instance.ChangeLimitBottom(-150*SMonoBehaviour<DataManager>.Instance.tableProdNum+160f,0f);
    }

    void OnLongTouch()
    {
        SR.color = new Color(0.5f, 0.5f, 0.5f, 1f);
    }

    void OnLongTouchEnd()
    {
        SR.color = new Color(1f, 1f, 1f, 1f);
    }
}
