/*
 * Spawns and removes a single enemy and its spore follower, and keeps that state across scene
 * loads. Start caches the DataManager, SceneCreator and SoundManager instances, then waits for
 * DataManager to load before reading the enemy table and spawn delay. In the Main level, Update
 * lets Usual spawn a weighted-random enemy after the delay, then shows or hides it by scene name.
 * OnDisappear logs the outcome and clears isAppear and the timer so the cycle can repeat. OnDamage
 * and OnDestroyed compute energy and prod drains from column 7 of the enemy's table row.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EnemyManager : SMonoBehaviour<EnemyManager> {
	
	public Dictionary<string, string[]> tableEnemy;
	string prefabName="ProdScene/Enemy/doku";
	public bool isAppear;
	public float appearTime;
	
	public string key=string.Empty;
	
	DataManager DM;
	SceneCreator SC;
	SoundManager SM;

	public GameObject obj;
	float timer;
	GameObject spore;
		
	// Use this for initialization
	void Start () {
		DontDestroyOnLoad(gameObject);
		DM=DataManager.Instance;
		SC=SceneCreator.Instance;
		SM=SoundManager.Instance;
		isAppear=false;
		StartCoroutine(Init());
	}
	IEnumerator Init (){
		yield return StartCoroutine(DM.Inited());
		tableEnemy=DM.tableEnemy;
		// Column 4 of the Enemy row is the number of seconds Usual waits before a spawn. It stays
		// 0 until this coroutine finishes.
		appearTime=float.Parse(DM.tableSomething["Enemy"][4]);
	}
	// Update is called once per frame
	void Update () {
		//Mainシーン以外ではreturn
		if(Application.loadedLevelName!="Main" ) return;
		//シーンの生成が終わっていない時にreturn
		if(SC.nowScene==null ) return;
		//エネミー出現処理
		Usual();
		//シーン毎の表示切替
		switch(SC.nowScene.name)
		{
			case "ProdScene":
			ProdScene();
			break;
			case "PurchaseScene":
			PurchaseScene();
			break;
			case "StatusScene":
			StatusScene();
			break;
		}
	}
	
	/// <summary>
	/// Spawns the first enemy, always named doku1, without the timer or Prod checks. Does nothing
	/// if an enemy is already present.
	/// </summary>
	public void ExplainFirstEnemyContact(){
		if (isAppear) return;
		isAppear = true;
		DM.CountEncountEnemy();
		GameObject prefab = Resources.Load(prefabName) as GameObject;
		obj=Instantiate(prefab);
		obj.name="doku1";
		key=obj.name;
		obj.transform.parent = transform;
		obj.SetActive(true);
		spore=(GameObject)Instantiate(Resources.Load("ProdScene/Enemy/spore"));
		spore.transform.parent = transform;
		spore.SetActive(true);
		spore.GetComponent<Spore>().SetFollow(obj);
		SoundManager.Instance.PlaySE(4);
	}
	void Usual(){
		if(SC.nowScene==null ) return;
		//最後のチュートリアルを見たら出す
		if(!SylaRiaFramework.App.isTutorial[ SylaRiaFramework.App.MAX_TUTORIAL-1]) return;
		//すでにエネミーがいる時、ここから先実行しない
		if (isAppear) return;
		
		timer += Time.deltaTime;
		if(timer>appearTime){
			// The timer keeps growing while Prod is below 100, so the enemy appears on the first
			// frame after Prod reaches 100.
			if (DM.Prod < 100) return;
			isAppear=true;
			DM.CountEncountEnemy();
			// Builds running totals of each row's column-5 weight. For example, weights 3, 1 and 2
			// give 3, 4 and 6, and n is drawn from [0, 6).
			float sumParam=0;
			List<float> lotteryList=new List<float>();
			foreach(KeyValuePair<string, string[]> line in DM.tableEnemy){
				sumParam += float.Parse(DM.TableEnemyAt(line.Key)[5]);
				lotteryList.Add(sumParam);
			}
			float n =Random.Range(0,sumParam);
			// num is one more than the number of totals that n exceeds, so n = 3.5 passes only 3
			// and yields doku2. The name comes from the position in the table's iteration order,
			// not from the row key.
			int num=1;
			foreach(float param in lotteryList){
				if(n>param)num++;
			}
			GameObject prefab = Resources.Load(prefabName) as GameObject;
			obj=Instantiate(prefab);
			obj.name="doku"+num;
			key=obj.name;
			obj.transform.parent = transform;
			obj.SetActive(true);
			spore=(GameObject)Instantiate(Resources.Load("ProdScene/Enemy/spore"));
			spore.transform.parent = transform;
			spore.SetActive(true);
			spore.GetComponent<Spore>().SetFollow(obj);
			SM.PlaySE(4);
		}
	}
	/// <summary>
	/// While tutorial 42 is unfinished, the enemy's Explain18 child is shown here and hidden in the
	/// other two scenes.
	/// </summary>
	void ProdScene(){
		if(obj){
			obj.GetComponent<Renderer>().enabled=true;

			if(!SylaRiaFramework.App.isTutorial[42]){
				obj.transform.FindChild("Explain18").gameObject.SetActive(true);
			}
		}
		if(spore)spore.GetComponent<Renderer>().enabled=true;
	}
	/// <summary>
	/// The enemy and spore are only hidden, not destroyed, so they reappear unchanged when
	/// ProdScene returns.
	/// </summary>
	void PurchaseScene(){
		if(obj) {
			obj.GetComponent<Renderer>().enabled=false;
			if(!SylaRiaFramework.App.isTutorial[42]){
				obj.transform.FindChild("Explain18").gameObject.SetActive(false);
			}
		}
		if(spore)spore.GetComponent<Renderer>().enabled=false;
	}
	void StatusScene(){
		if(obj){
			obj.GetComponent<Renderer>().enabled=false;
			if(!SylaRiaFramework.App.isTutorial[42]){
				obj.transform.FindChild("Explain18").gameObject.SetActive(false);
			}
		}
		if(spore)spore.GetComponent<Renderer>().enabled=false;
	}
	//倒され時の動き
	public void OnDisappear(string status, float damage, decimal destroy, bool isBreak=true){
		// Clearing timer and isAppear lets Usual count toward the next spawn. Damage is logged
		// only in two-parameter mode, otherwise 0, and the returned log id is kept in DM.logID.
		timer=0;
		isAppear=false;
		if(Global.isTwoParamater){
			DM.logID = DM.PushEnemyLog(key, status, damage, destroy);
		}else{
			DM.logID = DM.PushEnemyLog(key, status, 0, destroy);
		}
		
		DM.nowID=0;
		
		Destroy (spore);
		Destroy(obj);
		// With isBreak false, the enemy is removed without counting a kill or playing sound effect
		// 5.
		if(isBreak){
			//敵を倒した数
			DM.BreakEnemyOnApp();
			SM.PlaySE(5);
		}
	}
	
	/// <summary>
	/// Takes the first space-separated number in column 7 as a percentage of energy, split across
	/// attackCnt hits. With "20 10", energy 500 and 4 hits, the result is 0.2 × 500 / 4 = 25.
	/// Returns 0 outside two-parameter mode or when the row has fewer than 8 columns.
	/// </summary>
	public float OnDamage(string str, int attackCnt, float energy){
		if(!Global.isTwoParamater){
			return 0;
		}
		if (DM.TableEnemyAt(str).Length < 8) {
			return 0;
		}
		float minusEnergy = (float.Parse (DM.TableEnemyAt (str) [7].Split(' ')[0])/100f)*energy/attackCnt;
		DM.SetSubEnergy (minusEnergy, true);
		return minusEnergy;
	}

	/// <summary>
	/// Uses the second number in column 7 against prod, so "20 10" with prod 1000 and 4 hits gives
	/// 0.1 × 1000 / 4 = 25. This ignores two-parameter mode, and because the math is decimal, an
	/// attackCnt of 0 throws DivideByZeroException.
	/// </summary>
	public decimal OnDestroyed(string str, int attackCnt, decimal prod){
		if (DM.TableEnemyAt(str).Length<8) {
			return 0m;
		}
        decimal minusProd =(decimal.Parse(DM.TableEnemyAt(str)[7].Split(' ')[1])/100)*prod/attackCnt;
		DM.SetSubProd(minusProd, true);
		return minusProd;
	}

}
