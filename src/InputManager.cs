/*
 * Turns mouse or touch input into SendMessage calls on game objects. Unless isInputCancel is set,
 * Update handles Escape, then SlideObject, then Touch3DObject. The 2D raycast result is kept in
 * the shared hit field: GetHitObject fills it, and CheckSlideAtTouch, FoundBackTouchObject and
 * SlideObject read or replace it, so each depends on a fresh GetHitObject. SlideObject both
 * forwards vertical drags to a slider and runs a press-and-hold state machine that sends
 * OnLongTouch while held and OnTouch on release after minTime.
 */
using UnityEngine;

public class InputManager : SMonoBehaviour<InputManager> {

	RaycastHit2D hit;
	Ray ray;

	RaycastHit hit3D;
	Ray ray3D;

	bool isTouching=false;
	Vector3 startPos;
	public Vector3 deltaDir;
	float dtime;

	public GameObject oldObject;
	public GameObject targetingObject;
	public string targetName="WhiteBoard";

	float minTime;
	public float pushTimer;

	public bool isInputCancel;

	public bool isLockEscape;


	void Update () {
		if(isInputCancel)return;
		Close();
		SlideObject(0);
		Touch3DObject();
	}
	
	public void Close(){
		if (Global.isIPhone) return;
		// isLockEscape makes a held Escape key call BackDirectories only once; it unlocks on the
		// first frame the key is up. iPhone builds skip this.
		if(Input.GetKey(KeyCode.Escape) && !(isLockEscape)){
			Debug.Log("------------------------");
			Debug.Log("Use Back Key");
			Debug.Log("------------------------");
			SceneCreator.Instance.BackDirectories("ProdScene");
			isLockEscape = true;
		} else if(!Input.GetKey(KeyCode.Escape)) {
			isLockEscape = false;
		}
	}
	
	/// <summary>
	/// In the editor only the left mouse button counts and finger is ignored. On devices, a finger
	/// index at or beyond touchCount gives false, and other platforms always get false.
	/// </summary>
	public bool TouchBegan (int finger=0) {
		if (Global.isEditor) { //for Editor
			return Input.GetMouseButtonDown(0);
		} else if (Global.isAndroid || Global.isIPhone) { //for Device
			if (Input.touchCount>finger){
				return (Input.GetTouch(finger).phase == TouchPhase.Began);
			}
		}
		return false;
	}
	public bool TouchEnded (int finger=0) {
		if (Global.isEditor) { //for Editor
			return Input.GetMouseButtonUp(0);
		} else if (Global.isAndroid || Global.isIPhone) { //for Device
			if (Input.touchCount>finger){
				return (Input.GetTouch(finger).phase == TouchPhase.Ended);
			}
		}
		return false;
	}
	public Vector3 TouchPosition (int finger=0) {
		if (Global.isEditor) { //for Editor
			return Input.mousePosition;
		} else if (Global.isAndroid || Global.isIPhone) { //for Device
			if (Input.touchCount>finger){
				return Input.GetTouch(finger).position;
			}
		}
		return Vector3.zero;
	}
	
	/// <summary>
	/// タッチ時に最初にタッチしたオブジェクトにOnTouchメッセージを送る
	/// </summary>
	public bool TouchObject(){
		if (!TouchBegan(0)) {
			return false;
		}
		// Overwrites the shared hit, so later readers of hit see this touch's target.
		GetHitObject ();
		//何かに触れていないとたまに例外発生
		if (hit.collider != null) {
			//オブジェクト取得
			GameObject obj = hit.collider.gameObject; 
			if (obj != null) {
				//継承していると、継承元のコンポーネントを返してしまうので、
				// オブジェクトにコンポーネント、タグ落としベストですね！
				obj.SendMessage ("OnTouch",SendMessageOptions.DontRequireReceiver);
				return true; //触れていればtrue
			}
		}
		return false; //外していればfalse
	}
	
	/// <summary>
	/// ヒットしたコライダーオブジェクトを取得.
	/// </summary>
	public void GetHitObject() {
			// The ray is stored so FoundBackTouchObject can cast along it again.
			ray = Camera.main.ScreenPointToRay (TouchPosition (0));
			//ヒットしたRayを格納変数に格納.
			hit = Physics2D.Raycast (ray.origin, ray.direction);
	}
	public bool GetHit3DObject() {
		//3Dで処理
		ray3D = Camera.main.ScreenPointToRay(TouchPosition(0));
		//ヒットしたRayを格納変数に格納.
		return Physics.Raycast(ray3D, out hit3D);
	}

	/// <summary>
	/// タッチ時にタッチした3DオブジェクトにOnTouch3Dメッセージを送る
	/// </summary>
	public void Touch3DObject(){
		if (!TouchBegan(0)) {
			return;
		}
		if (GetHit3DObject()) {
			//オブジェクト取得
			GameObject obj = hit3D.collider.gameObject;
			if (obj != null) {
				obj.SendMessage ("OnTouch3D",SendMessageOptions.DontRequireReceiver);
			}
		}
	}
	
	/// <summary>
	/// 一つ後ろのコライダーを取得
	/// </summary>
	public void FoundBackTouchObject(int n = 2){
		// Each of the n-1 steps recasts with a minimum depth one unit past the current hit's z,
		// skipping the nearest collider, so the default n = 2 moves one layer back. If a step
		// finds nothing, hit reverts to its value on entry.
		float zpos = -100;
		//何かに触れていないとたまに例外発生
		if (hit.collider == null) {
			//タッチ出来ないときはそのまま処理しない.
			return;
		}
		RaycastHit2D backUP = hit;
		for (int i = 2; i <= n; ++i) {
			//１番目にヒットしたオブジェクトを省いてヒットオブジェクトを取得
			zpos = hit.collider.transform.position.z + 1; //１を足していれば一番近い物をはじく				
			//ヒットしたRayを格納変数に格納.
			hit = Physics2D.Raycast (ray.origin, ray.direction, float.PositiveInfinity, -5, zpos);
			if (hit.collider != null) {			
				Debug.Log (i + "番目は" + hit.collider.gameObject.name + ":" + zpos);
			} else { //タッチ出来ないときはそのまま処理しない.
				hit = backUP;
				return;
			}
		}
	}
	public void CheckSlideAtTouch(){
				// A press on the targetName collider (WhiteBoard by default) starts a slide. Any
				// other collider instead becomes the long-press target, with minTime taken from
				// its CommonSetting or 0. dtime = 0 means startPos is sampled on the next slide
				// frame.
				isTouching=true;
				dtime=0;
				if(hit.collider==null){
					isTouching=false;
					return;
				}
				if(hit.collider.gameObject.name != targetName){
					isTouching=false;

					oldObject=hit.collider.gameObject;
					targetingObject=hit.collider.gameObject;
					minTime=(targetingObject.GetComponent<CommonSetting>()==null)?0:targetingObject.GetComponent<CommonSetting>().minTime;
					pushTimer=0;
				}

	}
	public void SlideObject(int finger = 0){
		if (TouchBegan(0)) {
			GetHitObject ();
			CheckSlideAtTouch();
		}
		if (isTouching) {
			// Frames alternate between sampling startPos and sending the offset, so each OnSlide
			// gets one frame's movement; for example, 12 pixels up gives dy = 12.
			if(dtime==0){
				dtime+=Time.deltaTime;
				startPos = TouchPosition (0);
			}else{
				deltaDir = TouchPosition (0) - startPos;
				float dy=deltaDir.y;
				if (hit.collider != null) {
					//オブジェクト取得
					
					GameObject obj = hit.collider.gameObject; 
					if (obj != null) {
						//継承していると、継承元のコンポーネントを返してしまうので、
						// オブジェクトにコンポーネント、タグ落としベストですね！
						if(Application.loadedLevelName=="Story"){
							StoryManager.Instance.OnSlide(dy);
							dtime=0;
						}else if(Application.loadedLevelName=="Main"){
							// While a BoostPopup or RewardPopup exists, slides are not sent and
							// dtime is not reset, so the offset grows from the original start
							// until the popups close.
							GameObject boost = GameObject.Find("BoostPopup");
							GameObject reward = GameObject.Find("RewardPopup");
							if(boost==null && reward==null){
								Debug.Log ("deltaY:" + dy);
								MainCameraSetting.Instance.OnSlide(dy);
								dtime=0;
							}
						}
					}
				}
			}
		}



		//ヒットオブジェクト設定とミニマムタイム設定
		if(targetingObject!=null && minTime>=0){
			//ここはとりあえずstay扱いで
			targetingObject.SendMessage("OnLongTouch",SendMessageOptions.DontRequireReceiver);
			// pushTimer measures how long the press stays on one object. The hit is recast from
			// the current finger position to notice when the finger moves off.
			pushTimer+=Time.deltaTime;
			GetHitObject ();
			if(hit.collider != null){
				targetingObject=hit.collider.gameObject;
				//もし前のオブジェクトと今のオブジェクトが異なるとき、pushTimerを0にリセット。
				if(targetingObject!=oldObject){
					pushTimer=0;
					oldObject.SendMessage("OnLongTouchEnd",SendMessageOptions.DontRequireReceiver);
					//targetingObjectをnullに更新

					targetingObject=null;
					FoundBackTouchObject (2);

					CheckSlideAtTouch();
				}
				//指定時間押されっぱなしになったら、触れた判定
				if( pushTimer>minTime){
					// A release counts as a tap only after the press lasts longer than minTime; at
					// 30 fps, a minTime of 0.2 needs about seven frames. Every branch clears the
					// target, so at most one OnTouch is sent per press.
					if(TouchEnded(0)){
						isTouching=false;


						if(targetingObject.name=="bt_tutorial"){
							TutorialManager.instance.EndTutorial();
						}
						// AddAutoProd0 gets OnTouch only when TutorialManager.AddAutoProd returns
						// true. Other AddAutoProd buttons get it only after the last tutorial, and
						// otherwise the press is dropped.
						if(targetingObject.name.IndexOf("AddAutoProd")>=0){
							if(targetingObject.name=="AddAutoProd0"){
								if(TutorialManager.instance.AddAutoProd()){
									targetingObject.SendMessage("OnTouch",SendMessageOptions.DontRequireReceiver);
									targetingObject=null;
									oldObject=null;
									pushTimer=0;
								}else{
									targetingObject=null;
									oldObject=null;
									pushTimer=0;
								}
							}else{
								if(SylaRiaFramework.App.isTutorial[ SylaRiaFramework.App.MAX_TUTORIAL-1]){
									targetingObject.SendMessage("OnTouch",SendMessageOptions.DontRequireReceiver);
									targetingObject=null;
									oldObject=null;
									pushTimer=0;
								}else{
									targetingObject=null;
									oldObject=null;
									pushTimer=0;
								}
							}
						}else if(targetingObject.name=="bt_waiting"){
							
							StatusObject.Instance.ChangeSprite();
							
							// Between tutorial steps 25 and 26, a skipped story marks step 26
							// done, saves a flag under the current tutorial_num and advances it;
							// otherwise that tutorial is shown.
							if(SylaRiaFramework.App.isTutorial[25] && !SylaRiaFramework.App.isTutorial[26]){
								if(TutorialManager.instance.isSkipStory){
									SylaRiaFramework.App.isTutorial[26]=true;
									Memorizer.SetString("isTutorial"+SylaRiaFramework.App.tutorial_num,"true");
									Debug.Log("チュートリアル"+SylaRiaFramework.App.tutorial_num+"完了");
									SylaRiaFramework.App.tutorial_num++;
								}
								else{
									TutorialManager.instance.Tutorial(SylaRiaFramework.App.tutorial_num);
								}
							}
							targetingObject.SendMessage("OnTouch",SendMessageOptions.DontRequireReceiver);
							targetingObject=null;
							oldObject=null;
							pushTimer=0;
						} else if (targetingObject.name=="bt_story_skip")
						{
							// The skip button completes step 31 or 38 the same way once the step
							// before it is done.
							if(SylaRiaFramework.App.isTutorial[30] && !SylaRiaFramework.App.isTutorial[31]){
								SylaRiaFramework.App.isTutorial[31]=true;
								Memorizer.SetString("isTutorial"+SylaRiaFramework.App.tutorial_num,"true");
								Debug.Log("チュートリアル"+SylaRiaFramework.App.tutorial_num+"完了");
								SylaRiaFramework.App.tutorial_num++;
							}
							if(SylaRiaFramework.App.isTutorial[37] && !SylaRiaFramework.App.isTutorial[38]){
								SylaRiaFramework.App.isTutorial[38]=true;
								Memorizer.SetString("isTutorial"+SylaRiaFramework.App.tutorial_num,"true");
								Debug.Log("チュートリアル"+SylaRiaFramework.App.tutorial_num+"完了");
								SylaRiaFramework.App.tutorial_num++;
							}
							targetingObject.SendMessage("OnTouch",SendMessageOptions.DontRequireReceiver);
							targetingObject=null;
							oldObject=null;
							pushTimer=0;
						}else{
							targetingObject.SendMessage("OnTouch",SendMessageOptions.DontRequireReceiver);
							targetingObject=null;
							oldObject=null;
							pushTimer=0;
						}
						
					}
				}else{
					// Until minTime passes, the held object gets OnLongTouchEnd every frame as
					// well as the OnLongTouch above.
					oldObject.SendMessage("OnLongTouchEnd",SendMessageOptions.DontRequireReceiver);
				}
			}else{
				oldObject.SendMessage("OnLongTouchEnd",SendMessageOptions.DontRequireReceiver);
			}
		}
		// Any release ends both the slide and the press, whether or not a tap fired.
		if(TouchEnded(0)){
			isTouching=false;	
			targetingObject=null;
			oldObject=null;
			pushTimer=0;
		}
	}
}
