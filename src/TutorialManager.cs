/*
 * Runs a numbered tutorial whose progress lives in the shared array App.isTutorial, indexed by
 * App.tutorial_num, with each step saved in Memorizer as the string "true" or "false" under the
 * key "isTutorial" plus its number. Start loads these flags, and Update checks pairs of
 * neighbouring steps (step n done, step n+1 not done) to decide whether to place a guide arrow
 * with CreateArrow or open an explanation popup with Tutorial. CreateArrow and EndTutorial both
 * mark the current step done and advance tutorial_num. Only one arrow and one popup exist at a
 * time, held in App.arrow and App.tutorialPopup.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using GoodPlaceFramework = SylaRiaFramework;

public class TutorialManager : MonoBehaviour {

    /// <summary>
    /// Set by the first instance to wake; any later duplicate destroys itself.
    /// </summary>
    public static TutorialManager instance;

    private DataManager DM;

    public bool isLoaded = false;

    /// <summary>
    /// When true, Update keeps the arrow at a fixed vertical offset from the camera, and y holds
    /// that offset.
    /// </summary>
    private bool is_camera_follow = false;
    private float y;

    /// <summary>
    /// One-shot guards so each story skip and each camera slide happens only once per session.
    /// </summary>
    private bool isSkip1 = false;
    private bool isSkip2 = false;

    private bool isSlide1 = false;
    private bool isSlide2 = false;

    /// <summary>
    /// Defaults to true, which takes the skip branches at steps 26/27 and 34/35 instead of playing
    /// those steps.
    /// </summary>
    public bool isSkipStory = true;


    void Awake()
    {
        //シングルトン
        if (instance == null)
        {
            instance = this;
            // Kept across scene loads, which is why Init and some Update branches wait for the
            // scene named "Main".
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    // Use this for initialization
    void Start () 
    {
        GoodPlaceFramework.App.tutorial_num = 0;

        // A fresh array of MAX_TUTORIAL flags, all false, filled in from Memorizer by the loop
        // below.
        GoodPlaceFramework.App.isTutorial = new bool[GoodPlaceFramework.App.MAX_TUTORIAL];

        DM = DataManager.Instance;

        //memorizerにsaveされているならデータがあるならロード
        int num = 0;
        for (num = 0; num < GoodPlaceFramework.App.MAX_TUTORIAL; num++)
        {
            if (Memorizer.HasKey("isTutorial" + num))
            {
                if (Memorizer.GetString("isTutorial" + num) == "true")
                {
                    GoodPlaceFramework.App.isTutorial[num] = true;
                }
                else
                {
                    GoodPlaceFramework.App.isTutorial[num] = false;
                }
            }
            else
            {
                // A missing key is written as "false", so every step has a stored entry after the
                // first run.
                Memorizer.SetString("isTutorial" + num, "false");
                GoodPlaceFramework.App.isTutorial[num] = false;
            }
        }
        
        // If the last step is not done, the tutorial is treated as unfinished. Every flag is
        // reset, all Memorizer data is deleted and reloaded, and DataManager reloads its save
        // data, so the player starts over from step 0.
        if (!GoodPlaceFramework.App.isTutorial[GoodPlaceFramework.App.MAX_TUTORIAL-1] )
        {
            for (num = 0; num < GoodPlaceFramework.App.MAX_TUTORIAL; num++)
            {
                GoodPlaceFramework.App.isTutorial[num] = false;
                Memorizer.SetString("isTutorial" + num, "false");
            }
            Memorizer.DeleteAll();
            Memorizer.Load();
            DM.LoadSaveData();
        }

        // Set only after the flags are loaded, so other code can wait on it before reading
        // tutorial state.
        isLoaded = true;

        // tutorial_num is 0 here, so this starts the opening popup only when step 0 has never been
        // completed.
        if (!GoodPlaceFramework.App.isTutorial[GoodPlaceFramework.App.tutorial_num])
        {
            StartCoroutine(Init());
        }
    }


    // Update is called once per frame
    void Update () 
    {

        //コミット
        if (GoodPlaceFramework.App.isTutorial[0] && !GoodPlaceFramework.App.isTutorial[1])
        {
            // CreateArrow marks step tutorial_num done and increments it. With tutorial_num at 1
            // this sets isTutorial[1], so the branch runs for one frame only. The same pairing of
            // the guard and the index keeps the other arrow branches one-shot.
            CreateArrow(new Vector2(0f, -1f), false, true);
        }

        // Runs only when DM.touch equals exactly 15 while step 1 is done and step 2 is not.
        if (DM.touch == 15  && GoodPlaceFramework.App.isTutorial[1] && !GoodPlaceFramework.App.isTutorial[2])
        {
            // Tutorial returns early while a popup exists, so calling it every frame opens only
            // one popup until EndTutorial destroys it.
            Tutorial(GoodPlaceFramework.App.tutorial_num);
        }


        //アウトソーシング
        if (GoodPlaceFramework.App.isTutorial[2] && !GoodPlaceFramework.App.isTutorial[3])
        {
            CreateArrow(new Vector2(2f, -1f), false);
        }


        //スタッフ      
        if (GoodPlaceFramework.App.isTutorial[6] && !GoodPlaceFramework.App.isTutorial[7])
        {
            Tutorial(GoodPlaceFramework.App.tutorial_num);
        }


        //専業スタッフ
        if (GoodPlaceFramework.App.isTutorial[7] && !GoodPlaceFramework.App.isTutorial[8])
        {
            CreateArrow(new Vector2(-0.56f, -2f), false, true);
        }


        //研究室に行く      
        if (GoodPlaceFramework.App.isTutorial[9] && !GoodPlaceFramework.App.isTutorial[10])
        {
            CreateArrow(new Vector2(-0.5f, -3.5f), false);
            
            MainCameraSetting.Instance.OnSlide(50f);
        }


        //専業を育てる
        if (GoodPlaceFramework.App.isTutorial[12] && !GoodPlaceFramework.App.isTutorial[13])
        {
            CreateArrow(new Vector2(-1.8f, -2f), false, true);
        }


        //アウトソーシング追加
        if (GoodPlaceFramework.App.isTutorial[14] && !GoodPlaceFramework.App.isTutorial[15])
        {
            CreateArrow(new Vector2(2f, -1f), false);
        }


        //育てるグループ増やす
        if (GoodPlaceFramework.App.isTutorial[17] && !GoodPlaceFramework.App.isTutorial[18])
        {
            CreateArrow(new Vector2(-0.56f, -2f), false, true);
        }


        //キツネを育てる
        if (GoodPlaceFramework.App.isTutorial[19] && !GoodPlaceFramework.App.isTutorial[20])
        {
            CreateArrow(new Vector2(0.56f, -3.5f), false);

            MainCameraSetting.Instance.OnSlide(50f);
        }


        //キツネを育てる2
        if (GoodPlaceFramework.App.isTutorial[22] && !GoodPlaceFramework.App.isTutorial[23])
        {
            CreateArrow(new Vector2(-1.8f, -2f), false, true);
        }


        //コミットログ
        if (GoodPlaceFramework.App.isTutorial[24] && !GoodPlaceFramework.App.isTutorial[25])
        {
            CreateArrow(new Vector2(0f, -0.83f), true);
        }


        //カット1
        if (GoodPlaceFramework.App.isTutorial[26] && !GoodPlaceFramework.App.isTutorial[27])
        {
            // Skipping marks steps 27–31 done in memory and in Memorizer, then adds 5 to
            // tutorial_num (for example 27 → 32) so the counter matches the next unfinished step.
            if (isSkipStory && !isSkip1)
            {
                GoodPlaceFramework.App.isTutorial[27] = true;

                GoodPlaceFramework.App.isTutorial[28] = true;
                GoodPlaceFramework.App.isTutorial[29] = true;
                GoodPlaceFramework.App.isTutorial[30] = true;
                GoodPlaceFramework.App.isTutorial[31] = true;

                Memorizer.SetString("isTutorial27", "true");
                Debug.Log("チュートリアル27完了");

                Memorizer.SetString("isTutorial28", "true");
                Debug.Log("チュートリアル28完了");

                Memorizer.SetString("isTutorial29", "true");
                Debug.Log("チュートリアル29完了");

                Memorizer.SetString("isTutorial30", "true");
                Debug.Log("チュートリアル30完了");

                Memorizer.SetString("isTutorial31", "true");
                Debug.Log("チュートリアル31完了");

                GoodPlaceFramework.App.tutorial_num += 5;

                isSkip1 = true;
            }
            else
            {
                CreateArrow(new Vector2(-0.56f, -2f), false, true);
            }
        }


        if (GoodPlaceFramework.App.isTutorial[28] && !GoodPlaceFramework.App.isTutorial[29])
        {
            // This arrow stays in world space, not camera-following, and the camera slides once,
            // guarded by isSlide1.
            CreateArrow(new Vector2(-1.65f, -25.8f), false);

            if (!isSlide1)
            {
                MainCameraSetting.Instance.OnSlide(120f);

                isSlide1 = true;
            }
        }


        // Waits for the "Main" scene before opening this popup.
        if (GoodPlaceFramework.App.isTutorial[31] && !GoodPlaceFramework.App.isTutorial[32] && Application.loadedLevelName == "Main")
        {
            Tutorial(GoodPlaceFramework.App.tutorial_num);
        }


        if (GoodPlaceFramework.App.isTutorial[32] && !GoodPlaceFramework.App.isTutorial[33])
        {
            CreateArrow(new Vector2(0.56f, -2f), false, true);
        }


        if (GoodPlaceFramework.App.isTutorial[34] && !GoodPlaceFramework.App.isTutorial[35])
        {
            if (isSkipStory && !isSkip2)
            {
                // Same skip pattern as steps 27–31: steps 35–38 are marked done and tutorial_num
                // moves on by 4.
                GoodPlaceFramework.App.isTutorial[35] = true;

                GoodPlaceFramework.App.isTutorial[36] = true;
                GoodPlaceFramework.App.isTutorial[37] = true;
                GoodPlaceFramework.App.isTutorial[38] = true;

                Memorizer.SetString("isTutorial35", "true");
                Debug.Log("チュートリアル35完了");

                Memorizer.SetString("isTutorial36", "true");
                Debug.Log("チュートリアル36完了");

                Memorizer.SetString("isTutorial37", "true");
                Debug.Log("チュートリアル37完了");

                Memorizer.SetString("isTutorial38", "true");
                Debug.Log("チュートリアル38完了");

                GoodPlaceFramework.App.tutorial_num += 4;

                isSkip2 = true;
            }
            else
            {
                Tutorial(GoodPlaceFramework.App.tutorial_num);
            }
        }


        // Slides the camera and places the arrow once, guarded by isSlide2.
        if (GoodPlaceFramework.App.isTutorial[35] && !GoodPlaceFramework.App.isTutorial[36] && !isSlide2)
        {
            MainCameraSetting.Instance.OnSlide(50f);

            isSlide2 = true;

            CreateArrow(new Vector2(-0.58f, -4.85f), false);
        }


        if (GoodPlaceFramework.App.isTutorial[38] && !GoodPlaceFramework.App.isTutorial[39] && Application.loadedLevelName == "Main")
        {
            Tutorial(GoodPlaceFramework.App.tutorial_num);

            // This call repeats on every frame the condition holds, not only when the popup is
            // first created.
            EnemyManager.Instance.ExplainFirstEnemyContact();
        }


        if (GoodPlaceFramework.App.isTutorial[39] && !GoodPlaceFramework.App.isTutorial[40])
        {
            // With isSkipStory true an arrow is shown. Otherwise step 40 is marked done and the
            // next popup opens at once.
            if (isSkipStory)
            {
                CreateArrow(new Vector2(-1.7f, -2f), false, true);
            }
            else
            {
                GoodPlaceFramework.App.isTutorial[40] = true;

                Memorizer.SetString("isTutorial40", "true");
                Debug.Log("チュートリアル40完了");

                GoodPlaceFramework.App.tutorial_num++;

                Tutorial(GoodPlaceFramework.App.tutorial_num);
            }
        }


        //遠隔取得 
        if (GoodPlaceFramework.App.isTutorial[42] && !GoodPlaceFramework.App.isTutorial[43])
        {
            Tutorial(GoodPlaceFramework.App.tutorial_num);
        }


        //レジスタに戻る      
        if (GoodPlaceFramework.App.isTutorial[43] && !GoodPlaceFramework.App.isTutorial[44])
        {
            CreateArrow(new Vector2(-0.56f, -2f), false, true);
        }


        //作業に戻る       
        if (GoodPlaceFramework.App.isTutorial[45] && !GoodPlaceFramework.App.isTutorial[46])
        {
            CreateArrow(new Vector2(0.56f, 0.5f), false);
        }


        //ボスを倒せ！        
        if (GoodPlaceFramework.App.isTutorial[48] && !GoodPlaceFramework.App.isTutorial[49])
        {
            Tutorial(GoodPlaceFramework.App.tutorial_num);
        }


        if (GoodPlaceFramework.App.tutorialPopup != null)
        {
            // Keeps the popup at x 0 and the camera's deltaY, keeping its own z.
            GoodPlaceFramework.App.tutorialPopup.transform.position = new Vector3(0f, MainCameraSetting.Instance.deltaY, GoodPlaceFramework.App.tutorialPopup.transform.position.z);
        }

        if(is_camera_follow && GoodPlaceFramework.App.arrow != null)
        {
            // Re-adds the camera height to the stored offset. An arrow created at y −2 with the
            // camera at y 10 is drawn at y 8.
            Vector2 pos = new Vector2(GoodPlaceFramework.App.arrow.transform.position.x, y);

            pos.y += Camera.main.transform.position.y;

            GoodPlaceFramework.App.arrow.transform.position = new Vector3(pos.x,pos.y, GoodPlaceFramework.App.arrow.transform.position.z);
        }
	}

    //ロード画面が終了してからチュートリアルを読み込む
    IEnumerator Init()
    {
        while (Application.loadedLevelName != "Main")
        {
            yield return new WaitForSeconds(0.1f);
        }

        Tutorial(GoodPlaceFramework.App.tutorial_num);
    }


    //矢印生成
    public void CreateArrow(Vector2 pos, bool isUp = true, bool isfollow = false)
    {
        // Only one arrow exists: the previous one is destroyed before a new one is made.
        if (GoodPlaceFramework.App.arrow != null)
        {
            Destroy(GoodPlaceFramework.App.arrow);
        }

        is_camera_follow = isfollow;

        //アニメーションあり
        GameObject arrow = Resources.Load("DataFile/Prefab/arrow") as GameObject;
        GoodPlaceFramework.App.arrow = Instantiate(arrow);
        GoodPlaceFramework.App.arrow.name = "arrow";

        GoodPlaceFramework.App.arrow.transform.position = new Vector3(pos.x,pos.y,GoodPlaceFramework.App.arrow.transform.position.z);
        
        if(!isUp)
        {
            // Flipping the y scale makes the arrow point downward.
            GoodPlaceFramework.App.arrow.transform.localScale = new Vector3(1f, -1f, 1f);
        }

        // The creation height is stored as the offset that Update adds to the camera position when
        // following.
        y = GoodPlaceFramework.App.arrow.transform.position.y;

        // Creating an arrow completes the current step, and the change is saved right away.
        GoodPlaceFramework.App.isTutorial[GoodPlaceFramework.App.tutorial_num] = true;

        Memorizer.SetString("isTutorial" + GoodPlaceFramework.App.tutorial_num, "true");
        Debug.Log("チュートリアル" + GoodPlaceFramework.App.tutorial_num + "完了");

        GoodPlaceFramework.App.tutorial_num++;
    }


    //チュートリアル説明文
    public void Tutorial(int i)
    {
        // Does nothing while a popup is open, which lets Update call this every frame.
        if (GoodPlaceFramework.App.tutorialPopup != null)
        {
            return;
        }


        if (GoodPlaceFramework.App.arrow != null)
        {
            Destroy(GoodPlaceFramework.App.arrow);
        }

        //アニメーションあり
        GameObject tut = Resources.Load("DataFile/Prefab/TutorialPopup") as GameObject;
        GoodPlaceFramework.App.tutorialPopup = Instantiate(tut);
        GoodPlaceFramework.App.tutorialPopup.name = "TutorialPopup";
        // The popup is parented under this object's child named "Canvas".
        GoodPlaceFramework.App.tutorialPopup.transform.parent = transform.FindChild("Canvas");


        // The row "Tutorial"+i in tableSomething holds the title at index 1, the body text at 2
        // and a numeric value at 3.
        GoodPlaceFramework.App.tutorialPopup.transform.FindChild("Title").GetComponent<UnityEngine.UI.Text>().text = DataManager.Instance.tableSomething["Tutorial" + i][1];
        GoodPlaceFramework.App.tutorialPopup.transform.FindChild("Text").GetComponent<UnityEngine.UI.Text>().text = DataManager.Instance.tableSomething["Tutorial" + i][2];

        decimal num = 0;
        // If the value cannot be parsed, TryParse leaves num at 0, and SetAddProd receives 0.
        decimal.TryParse(DataManager.Instance.tableSomething["Tutorial" + i][3], out num);

        DM.SetAddProd(num, false);
    }

    //チュートリアル終了
    public void EndTutorial()
    {
        // Completes the current step, saves it, advances the counter, and removes the popup so
        // Tutorial can open the next one.
        GoodPlaceFramework.App.isTutorial[GoodPlaceFramework.App.tutorial_num] = true;

        Memorizer.SetString("isTutorial" + GoodPlaceFramework.App.tutorial_num, "true");
        Debug.Log("チュートリアル" + GoodPlaceFramework.App.tutorial_num + "完了");

        GoodPlaceFramework.App.tutorial_num++;

        Destroy(GoodPlaceFramework.App.tutorialPopup);
    }


    //アウトソースと育成グループの処理
    public bool AddAutoProd()
    {
        // Returns true and places an arrow when at step 3/4 or 15/16, and also returns true once
        // the final step is done. In every other case it returns false.
        if (GoodPlaceFramework.App.isTutorial[3] && !GoodPlaceFramework.App.isTutorial[4])
        {
            CreateArrow(new Vector2(0f, -2f), false, true);

            return true;
        }

        if (GoodPlaceFramework.App.isTutorial[15] && !GoodPlaceFramework.App.isTutorial[16])
        {
            CreateArrow(new Vector2(0f, -2f), false, true);

            return true;
        }

        if (GoodPlaceFramework.App.isTutorial[GoodPlaceFramework.App.MAX_TUTORIAL - 1])
        {
            return true;
        }

        return false;
    }
}
