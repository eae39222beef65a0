/*
 * Starts the Main level once. It applies Global settings, begins a two-second fade-in with a
 * loading indicator, caps the frame rate at 30 with vsync off, builds the ProdScene directories
 * and then destroys itself.
 */
using UnityEngine;

public class InitMain : MonoBehaviour {
	
	FilterManager FM;
	SceneCreator SC;
	string startScene="ProdScene";

	void Awake () {
		//アプリ全体の設定
		Global.Init ();
		FM=FilterManager.Instance;
		SC=SceneCreator.Instance;
		//フェード開始
		FM.ShowFadeIn (new Color (0, 0, 0, 1), new Color (1, 1, 1, 0), 2f);
		//ローディングアイコン表示
		FM.ShowIndicator (10f);
		//動作周りの設定
		QualitySettings.vSyncCount=0;
		Application.targetFrameRate=30;
		
		SC.CreateDirectories (startScene, 0);
		FM.HideIndicator ();
		Destroy (gameObject);
		
	}	
}
