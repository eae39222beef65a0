/*
 * Opens the status scene on touch. The button starts dim, brightens on its first Update and
 * darkens while held. A touch goes through only when no status scene object exists and tutorial
 * step 33 is done. If step 34 is still pending, it advances the tutorial before opening; otherwise
 * the final tutorial step must also be complete.
 */
using UnityEngine;
using SylaRiaFramework;

public class StatusButton : MonoBehaviour {
	private SpriteRenderer SR;
	
	private bool isChangeActive;
	
	/*    next Scene name    */
	private string nextScene = "StatusScene";

	void Start () {
		SR = GetComponent<SpriteRenderer>();
		SR.color = new Color (0.2f, 0.2f, 0.2f, 0.5f);
	}
	
	void Update () {
		ChangeActive();
		ChangeNotActive();
	}
	
	private void ChangeActive() {
		if (isChangeActive == false) {
			isChangeActive = true;
			SR.color = new Color(1f, 1f, 1f, 1f);
		}
	}
	
	private void ChangeNotActive() {
	}
	
	private void OnTouch() {
		OnLongTouchEnd();
		
		if (isChangeActive == false) {return;}
		
		// An existing StatusScene object means the scene is already open.
		if (GameObject.Find(nextScene)) {
			return;
		}
		
		if (!App.isTutorial[33]) {
			return;
		}
		
		if (App.isTutorial[33] && !App.isTutorial[34]) {
			TutorialManager.instance.Tutorial(App.tutorial_num);
			// With 10 achievements, ceil(2.5) = 3 rows give a bottom limit of -500.
			SMonoBehaviour<MainCameraSetting>.Instance.ChangeLimitBottom((-Mathf.CeilToInt(SMonoBehaviour<DataManager>.Instance.tableAchivementNum/4f) *100f) - 200f, 0f);
			SMonoBehaviour<SceneCreator>.Instance.CreateDirectories(nextScene, 1);
			return;
		}
		
		
		
		if (!App.isTutorial[App.MAX_TUTORIAL-1]) {
			return;
		}
		
		SMonoBehaviour<MainCameraSetting>.Instance.ChangeLimitBottom((-Mathf.CeilToInt(SMonoBehaviour<DataManager>.Instance.tableAchivementNum/4f) *100f) - 200f, 0f);
		SMonoBehaviour<SceneCreator>.Instance.CreateDirectories(nextScene, 1);
		
		
	}
	
	private void OnLongTouch() {
		SR.color = new Color(0.5f, 0.5f, 0.5f, 1f);
	}
	
	private void OnLongTouchEnd() {
		SR.color = new Color(1f, 1f, 1f, 1f);
	}

}
