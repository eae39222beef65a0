/*
 * A button that opens "PurchaseScene" and sets the camera's bottom limit from the item count. It
 * starts dim and half transparent and turns fully white on its first Update. A tap is ignored
 * while a "PurchaseScene" object exists. During the tutorial it only acts at steps 8, 18, 27 and
 * 44, where it also advances the tutorial after creating the scene; outside those windows it needs
 * the final tutorial flag. Here the camera limit is set before the scene is created.
 */
using UnityEngine;
using SylaRiaFramework;

public class PurchaseButton : MonoBehaviour
{
    SpriteRenderer SR;
    bool isChangeActive;
    string nextScene = "PurchaseScene";

    void Start()
    {
        SR = this.GetComponent<SpriteRenderer>();
        SR.color = new Color(0.2f, 0.2f, 0.2f, 0.5f);
    }
    void Update()
    {
        ChangeActive();
    }

    void ChangeActive()
    {
        if (isChangeActive) return;

        isChangeActive = true;
        SR.color = new Color(1f, 1f, 1f, 1f);
    }

    void OnTouch()
    {
        OnLongTouchEnd();
        if(!isChangeActive)return;
        // Finding an existing PurchaseScene object stops the scene being created twice.
        if(GameObject.Find(nextScene))return;
        // Each gate returns when an earlier step is unreached, so a tap between tutorial windows
        // does nothing.
        if(!App.isTutorial[8])return;

        if(App.isTutorial[8] && !App.isTutorial[9]){
            // Items are counted in groups of four, rounded up, at 110 units each; for example
            // tableItemNum 10 gives ceil(2.5) = 3, so -330+115 = -215.
            SMonoBehaviour<MainCameraSetting>.Instance.ChangeLimitBottom(-Mathf.CeilToInt(SMonoBehaviour<DataManager>.Instance.tableItemNum/4f)*110f+115f, 0f);
            SMonoBehaviour<SceneCreator>.Instance.CreateDirectories(nextScene, 1);
            TutorialManager.instance.Tutorial(App.tutorial_num);
            return;
        }
        if(!App.isTutorial[18])return;
        if(App.isTutorial[18] && !App.isTutorial[19]){
            SMonoBehaviour<MainCameraSetting>.Instance.ChangeLimitBottom(-Mathf.CeilToInt(SMonoBehaviour<DataManager>.Instance.tableItemNum/4f)*110f+115f, 0f);
            SMonoBehaviour<SceneCreator>.Instance.CreateDirectories(nextScene, 1);
            TutorialManager.instance.Tutorial(App.tutorial_num);
            return;
        }
        if(!App.isTutorial[27])return;
        if(App.isTutorial[27] && !App.isTutorial[28]){
            SMonoBehaviour<MainCameraSetting>.Instance.ChangeLimitBottom(-Mathf.CeilToInt(SMonoBehaviour<DataManager>.Instance.tableItemNum/4f)*110f+115f, 0f);
            SMonoBehaviour<SceneCreator>.Instance.CreateDirectories(nextScene, 1);
            TutorialManager.instance.Tutorial(App.tutorial_num);
            return;
        }
        if(!App.isTutorial[44])return;
        if(App.isTutorial[44] && !App.isTutorial[45]){
            SMonoBehaviour<MainCameraSetting>.Instance.ChangeLimitBottom(-Mathf.CeilToInt(SMonoBehaviour<DataManager>.Instance.tableItemNum/4f)*110f+115f, 0f);
            SMonoBehaviour<SceneCreator>.Instance.CreateDirectories(nextScene, 1);
            TutorialManager.instance.Tutorial(App.tutorial_num);
            return;
        }
        // Outside the tutorial windows, a tap only works once the last tutorial flag is set.
        if (!App.isTutorial[App.MAX_TUTORIAL - 1]) return;
        SMonoBehaviour<MainCameraSetting>.Instance.ChangeLimitBottom(-Mathf.CeilToInt(SMonoBehaviour<DataManager>.Instance.tableItemNum/4f)*110f+115f, 0f);
        SMonoBehaviour<SceneCreator>.Instance.CreateDirectories(nextScene, 1);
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
