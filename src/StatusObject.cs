/*
 * Tracks the character level and runs the stage animation and automatic production, reached from
 * TouchProd through StatusObject.Instance. Init waits for DataManager and the Stage/Stage object,
 * fills key and openProd, records the stage number and sets isUpdate; until then OnEnable and
 * Update do nothing. Update then levels up, spawns kobitos and animates the stage sprite.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SylaRiaFramework;

public class StatusObject : SMonoBehaviour<StatusObject> {
	DataManager DM;
	ServerManager S;
	SoundManager SM;
	public bool isUpdate;

	public List<string> key;
	public GameObject Stage;
	SpriteSetting stageSS;
	SpriteRenderer sr;
	public string path;
	private float timer;
	private float animTimer = 0;
	private int animCnt = 0;
	public int openProd;

	public int oldNum;

	// Use this for initialization
	void Start () {
		DM = DataManager.Instance;
		S = ServerManager.Instance;
		SM = SoundManager.Instance;
		StartCoroutine(this.Init());
	}
	
	IEnumerator Init() {
		while(!DM.isLoadedAll){
			yield return new WaitForSeconds(.1f);
		}
		while(GameObject.Find("Stage/Stage") == null){
			yield return new WaitForSeconds(.1f);
		}
		Stage = GameObject.Find("Stage/Stage");
		sr = Stage.GetComponent<SpriteRenderer>();
		stageSS = Stage.GetComponent<SpriteSetting>();
		//名前を決める
		key = new List<string>();
		// charaLevel indexes key, which follows tableCharaStatus enumeration order, so that order
		// decides which row belongs to each level.
		foreach (var data in DM.tableCharaStatus) {
			key.Add(data.Key);
		}
		gameObject.name = key[DM.charaLevel];

		foreach (var data in DM.autoprodStatus) {
			// openProd counts entries at 0 or below; it bounds the random kobito variant here and
			// in TouchProd.
			if(data.Value <= 0){
				openProd++;
			}
		}
		
		//まずスプライトを変える
		ChangeSprite();
		//updateを始めて良くする
		isUpdate  = true;
	}

	void OnEnable(){
		if(!isUpdate){
			return;
		}
		int.TryParse(DM.tableCharaStatus[key[DM.charaLevel]][6], out oldNum);
	}

	// Update is called once per frame
	void Update () {
		//初期化が終わるまで処理しない
		if(!isUpdate){
			return;
		}
		if(!DM.isLoadedAll){
			return;
		}

		timer += Time.deltaTime;

		// Columns read here: 3 the Speed threshold, 4 the auto rate, 5 kobitos per spawn, 6 the
		// stage number.
		decimal tableSpeed = decimal.Parse(DM.tableCharaStatus[key[DM.charaLevel]][3]);
		if(DM.Speed >= tableSpeed){//次の個性になる
			if(DM.charaLevel < DM.tableCharaStatus.Count -1){
				DM.charaLevel++;
			}
			gameObject.name = key[DM.charaLevel];
			// oldNum changes only in ChangeSprite and OnEnable; until one runs, each pass through
			// here replaces the waiting canvas.
			if(oldNum != int.Parse(DM.tableCharaStatus[key[DM.charaLevel]][6])){
				PopupInit.Instance.OnClose(false);
				if(SceneCreator.Instance.nowScene != null){
					if(SceneCreator.Instance.nowScene.name == "ProdScene"){
						MainCameraSetting.Instance.OnSlide(-10000);
					}
				}
				if(App.waitingCanvas != null){
					Destroy(App.waitingCanvas);
				}
				GameObject wcanvas = (GameObject)Resources.Load("DataFile/Prefab/WaitingCanvas");
				App.waitingCanvas = Instantiate(wcanvas);
				App.waitingCanvas.transform.parent = this.transform;
				App.waitingCanvas.name = "WaitingCanvas";
			}
		}
		
		//自動的にコミットする
		float interval = 1/float.Parse(DM.tableCharaStatus[key[DM.charaLevel]][4]);
		if(timer > interval && DM.autoprodNum["AutoProd0"] > 0) {
			AutoProd(int.Parse(DM.tableCharaStatus[key[DM.charaLevel]][5]));
			timer = 0;
		}

		//自動ぴこぴこ
		animTimer += Time.deltaTime;

		if(animTimer > 1f){
			animTimer = 0;
			animCnt ++;
			// animCnt runs 1 to 7 and wraps, loading frames Stage n_1 to n_7 for stage number n.
			if(animCnt > 7){
				animCnt  = 1;
			}else if(animCnt <= 0){
				animCnt = 1;
			}
			sr.sprite = Resources.Load<Sprite>("ProdScene/Stage/DataFile/Stage" +
			DM.tableCharaStatus[key[DM.charaLevel]][6] + "_" + animCnt);
		}
	}

	/// <summary>
	/// Plays sound 6 unless no stage number was recorded yet, removes the waiting canvas and
	/// records the current stage number.
	/// </summary>
	public void ChangeSprite(){
		if(oldNum != 0){
			SM.PlaySE(6);
		}
		Destroy(App.waitingCanvas);
		int.TryParse(DM.tableCharaStatus[key[DM.charaLevel]][6], out oldNum);
		Debug.Log(oldNum);
	}

	public void AutoProd(int loop){
		for (int i = 0; i < loop; i++) {
			int num = UnityEngine.Random.Range(0,openProd);
			GameObject prod = Instantiate(Resources.Load("ProdScene/TouchProd/kobito")) as GameObject;
			prod.name = Resources.Load("ProdScene/TouchProd/kobito").name + num;
			prod.transform.parent = GameObject.Find("ProdScene/TouchProd").transform;
			prod.SetActive(true);
		}
	}
}
