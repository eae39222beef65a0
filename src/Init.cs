/*
 * A boot object that survives scene loads, turns vsync off and caps the frame rate at 30, then
 * waits until data and tutorial loading finish. It loads "Story" when the first tutorial flag is
 * unset and "Main" otherwise, and one second after that transition it starts the first story or
 * the background music and ProdScene directories before destroying itself.
 */
using UnityEngine;
using SylaRiaFramework;
using System.IO;

public class Init : MonoBehaviour {
    private FilterManager FM;
    private SceneCreator SC;
    private ServerManager S;
    private float timer = 0f;
    public GameObject Splash;//スプラッシュ突破したい親オブジェクト

    private bool isTransMain = false;
    private bool isTransStory = false;

    string startScene = "ProdScene";

    void Start ()
    {
        timer = 0f;
        // Keeps this object alive across LoadLevel, so Update can finish the post-load steps in
        // the new scene.
        DontDestroyOnLoad(gameObject);
        // vSyncCount must be 0, or Unity ignores targetFrameRate.
        QualitySettings.vSyncCount = 0;
        Application.targetFrameRate = 30;
        isTransMain = false;
        Global.Init();
    }

    void OnApplicationPause (bool pause)
    {
        if (!pause)
        {
            //スリープからアクティベート
        }
    }

    void Update() {
        //success to bind data file
        if (File.Exists(App.confPath)) Server.SetBind();
        if(SMonoBehaviour<DataManager>.Instance.isLoadedAll&&!isTransMain&&TutorialManager.instance.isLoaded){ //if finish loading data -->auto next scene
            // isTransStory stops Story being reloaded every frame; the Main branch is stopped by
            // isTransMain in the outer condition.
            if(!App.isTutorial[0]&&!isTransStory){
                Application.LoadLevel("Story");
                isTransStory = true;
                Destroy(Splash);
            }else if(App.isTutorial[0]){
                Application.LoadLevel("Main");
                isTransMain = true;
                Destroy(Splash);
                timer = 0f;
            }
        }
        // The timer only counts after a transition has started.
        if(isTransMain||isTransStory)
        {
            timer += Time.deltaTime;
        }

        // Waiting until timer reaches 1 gives the loaded scene one second before its singletons
        // are used; destroying this object makes these steps run once.
        if(Application.loadedLevelName=="Main"&&timer>=1f)
        {
            SMonoBehaviour<SoundManager>.Instance.PlayBGM(0);
            SMonoBehaviour<SceneCreator>.Instance.CreateDirectories(startScene, 0);
            Destroy(gameObject);
        }

        if(Application.loadedLevelName=="Story"&&timer>=1f)
        {
            SMonoBehaviour<StoryManager>.Instance.StartStory(0);
            Destroy(gameObject);
        }
    }
}
