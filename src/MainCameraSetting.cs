/*
 * Scrolls the persistent main camera vertically. OnSlide adds a drag impulse to ay, and each
 * Update in Main folds ay into ddy, halves ay and moves y by all of ddy. It then clamps y to the
 * limits divided by PixelToUnits.
 */
using UnityEngine;

public class MainCameraSetting : SMonoBehaviour<MainCameraSetting>  {

	public float limitTopY;
	public float limitBottomY = -900;
	float slideResist;
	public float deltaY;
	Vector3 pos;
	float accel,vector;

	float ddy,ay;

	// Use this for initialization
	void Start () {
		DontDestroyOnLoad(gameObject);
		Camera cam1 = GetComponent<Camera>();
		cam1.orthographicSize = Global.BaseScreenHeight / Global.PixelToUnits / 2;

		//各種計算
		float baseAspect = Global.BaseScreenHeight / Global.BaseScreenWidth;
		float nowAspect = (float)Screen.height / (float)Screen.width;
		float rect;
		if (baseAspect > nowAspect) {
			rect = nowAspect / baseAspect;
		} else {
			rect = baseAspect / nowAspect;
		} 
		//上下左右スライドの強さ調整
		slideResist = Global.PixelToUnits * Global.PixelToUnits / 10;

		cam1.depth = 0;
		cam1.backgroundColor = new Color (0, 0, 0);
		transform.position = new Vector3 (0, 0, Global.TopZ);
		pos = transform.position;
	}
	void Update(){
		if(Application.loadedLevelName!="Main" ) return;
		if(SceneCreator.Instance.nowScene==null ) return;

		//ProdScene時はlimitBottomYを-2840に
		if(SceneCreator.Instance.nowScene.name=="ProdScene"){
			limitBottomY = -2840f;
		}
		//2/10===============
		ddy+=ay;
		// Halving makes a glide: an impulse of 4 moves the camera 4, 2, 1, 0.5 and so on, about 8
		// in total.
		ay/=2;
		if( ddy < 0 ){
			float s=ddy;
			pos.y+=s;
			ddy-=s;
		}
		 else if(ddy>0){
			float s=ddy;
			pos.y+=s;
			ddy-=s;
		}
		//2/10===============
		if(pos.y > limitTopY/Global.PixelToUnits){
			pos.y=limitTopY/Global.PixelToUnits;
			ay=0;
		}else if(pos.y < limitBottomY/Global.PixelToUnits){
			pos.y=limitBottomY/Global.PixelToUnits;
			ay=0;
		}
		transform.position=pos;
		deltaY=pos.y;

	}
	public void OnSlide(float dy){
		//スライドした物理量を渡しスライドさせる
		pos=transform.position;
		// Squaring keeps the sign but favors fast drags. With slideResist 1000, dy 10 adds -0.1
		// and dy 100 adds -10, and an upward drag lowers the camera.
		ay-= dy*Mathf.Abs(dy)/slideResist;
	}
	public void ChangeLimitBottom(float y,float nowPos=0){
		limitBottomY = y;
		pos.y = nowPos;
		vector=0;accel=0;ddy=0;ay=0;
	}

}
