/*
 * Tappable feed that awards production and spawns kobito figures. Init waits for DataManager,
 * optionally rebuilds its BoxCollider2D, converts the pixel x and y into world units from Global's
 * top-left base and enables touches. Update recomputes y each frame and runs an appearance effect.
 * Each touch adds the touch item's production, shows a floating amount, flags the achievement,
 * counts toward a tap interstitial and spawns kobitos.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TouchProd : MonoBehaviour {
	Animator animator;
	bool isReadyTouch = false;
	int cntTouch = 0;
	DataManager DM;
	public bool isAutoAddCollision = false;
	public bool isCameraFollow = false;
	public float x;
	public float y;
	public float z;
	private Vector2 v;
	public GameObject kobito;
	private bool isHide;
	private bool isAppear;
	private bool isStart;
	private bool isArrive;
	static int tap_interstitial_cnt = 0;
	Vector3 scale;
	Vector3 miniScale;
	// Use this for initialization
	IEnumerator Init () {
		// The object sits at z -999 until DataManager is ready and the computed position is
		// applied.
		transform.position = new Vector3(0, 0, -999);
		DM = DataManager.Instance;
		yield return StartCoroutine(DM.Inited());

		if(isAutoAddCollision){
			if(gameObject.GetComponent<BoxCollider2D>() != null){
				Destroy(gameObject.GetComponent<BoxCollider2D>());
			}
			gameObject.AddComponent<BoxCollider2D>();
		}
		
		v = new Vector2(
			Global.BaseTopLeftX + (x/Global.PixelToUnits),
			Global.BaseTopLeftY - (y/Global.PixelToUnits)
			);
		transform.position = new Vector3(v.x,v.y,z);
		scale = transform.localScale;
		// A long press shrinks x and y to 90%; OnLongTouchEnd restores the scale saved here.
		miniScale = new Vector3(scale.x * 0.9f, scale.y * 0.9f, scale.z * 1);
		isReadyTouch = true;
	}
	void Start () {
		animator = GetComponent<Animator>();
		cntTouch = 0;
		StartCoroutine(this.Init());
	}
	
	// Update is called once per frame
	void Update () {
		v = new Vector2(
			Global.BaseTopLeftX + (x/Global.PixelToUnits),
			Global.BaseTopLeftY - (y/Global.PixelToUnits)
			);
		if(isCameraFollow){
			v.y += Camera.main.transform.position.y;
		}
		// Only y and z are rewritten here; x stays as Init set it.
		transform.position = new Vector3(
		transform.position.x,v.y ,z);
		//お餌登場演出
		if(transform.position.y < -4f && !isHide){
			y += 50;
			if(y > 800){
				y = 800;
				isHide = true;
				isAppear = false;
			}
		}
		if(transform.position.y > -6f || isStart){
			if(!isAppear && isHide){
				isStart = true;
				if(!isArrive){
					y -= 50;
				}
				if(y < 450 || isArrive){
					isArrive = true;
					y += 50;
					if(y > 550){
						y = 550;
						isAppear = true;
						isHide = false;
						isStart = false;
						isArrive = false;
					}
				}
			}
		}
	}

	void OnLongTouchEnd(){
		transform.localScale = scale;
	}

	void OnLongTouch(){
		transform.localScale = miniScale;
	}

	void OnTouch () {
		if(!isReadyTouch){
			return;
		}
		OnLongTouchEnd();
		decimal touchprod=0;
		// An empty item row stops the touch; column 4 is the amount added and column 9 the number
		// of kobitos spawned.
		if(DM.TableItemAt(DM.TouchprodName).Length <= 0){
			return;
		}
		decimal.TryParse(DM.TableItemAt(DM.TouchprodName)[4], out touchprod);
		DM.SetAddProd(touchprod, true);

		//ダメージ表示
		GameObject dmgObj = SylaRiaFramework.Util.CreateGameObject("Lib/EnemyManager/DamageTemplate","DamageTemplate", transform);
		SylaRiaFramework.TextData text;
		text = new SylaRiaFramework.TextData();
		text.color = Color.green;
		text.pos = new Vector3(transform.position.x + Random.Range(-0.1f,0.1f) + 0.5f, transform.position.y + 0.5f, transform.position.z);
		text.mes = "+" + touchprod;
		dmgObj.SendMessage("Init", text);

		// Only a value of 0 is raised to 1; other values stay as they are.
		if(DM.achievement.ContainsKey(DM.TouchprodName)){
			if(DM.achievement[DM.TouchprodName] == 0){
				DM.achievement[DM.TouchprodName] = 1;
			}
		}

		// The counter is static, shared by all instances. If the bound value is not a number,
		// limit stays 10.
		tap_interstitial_cnt++;
		int limit = 10;
		if(!int.TryParse(SylaRiaFramework.Server.GetBind("tap_interstitial_cnt", 1), out limit)) limit = 10;
		// With a limit of 10, every tenth touch shows a tap interstitial and resets the count to
		// 0.
		if(tap_interstitial_cnt >= limit)
		{
			tap_interstitial_cnt = 0;
			AdManager.ins.interstitial_type = "tap_inter";
			AdManager.ins.ShowInterstitial();
		}

		cntTouch ++;
		
		Prod(int.Parse(DM.TableItemAt(DM.TouchprodName)[9]));
		
		SoundManager.Instance.PlaySE(0);
	}

	void OnAnimation(){
		animator.SetBool("touch", false);
	}

	void Prod(int num){

		for (int i = 0; i < num; i++) {
			GameObject prod = Instantiate(kobito);
			prod.transform.parent = transform.parent;
			// Spread within ±2.4 units horizontally; variant picks both name and sprite and requires
			// StatusObject to be present.
			prod.transform.position = new Vector3(UnityEngine.Random.Range(-2.4f,2.4f),prod.transform.position.y,prod.transform.position.z);
			int variant = UnityEngine.Random.Range(0,StatusObject.Instance.openProd);
			prod.name = "kobito" + variant;
			prod.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("ProdScene/TouchProd/DataFile/kobito" + variant + "_0");
			prod.SetActive(true);
		}
	}
}
