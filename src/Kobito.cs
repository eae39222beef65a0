/*
 * Spawned figure that swaps between two sprites every half second and destroys itself five seconds
 * after its first frame. Start also places its CommonSetting at a random x of 50 to 450 and y of
 * 300 to 450.
 */
using UnityEngine;

public class Kobito : MonoBehaviour {
	CommonSetting CS;
	CommonSetting SCS;
	public GameObject Stage;
	Vector3 stagePos;
	Vector3 direction;
	Color oldColor;
	private float speed = 1;
	string path1;
	string path2;
	private int cnt = 0;
	Sprite sp1;
	Sprite sp2;
	SpriteRenderer SR;
	private float timer;
	private float alpha = 0;
	private float animTimer =0;

	// Use this for initialization
	void Start () {
		CS = GetComponent<CommonSetting>();
		CS.x = Random.Range(50f,450f);
		CS.y = Random.Range(300f,450f);
		SCS = Stage.GetComponent<CommonSetting>();

		stagePos = new Vector3(0,0,0);

		direction = new Vector3(stagePos.x - CS.x,stagePos.y - CS.y, 0).normalized;

		Debug.Log("prod:" + direction.x + "/" + direction.y + "/" + direction.z);
		speed = Random.Range(0,0);
		oldColor = gameObject.GetComponent<SpriteRenderer>().color;
		// TouchProd names each copy "kobito" plus a variant number, so variant 2 loads kobito2_0
		// and kobito2_1 from this folder.
		path1 = "ProdScene/TouchProd/DataFile/" + gameObject.name + "_0";
		path2 = "ProdScene/TouchProd/DataFile/" + gameObject.name + "_1";
		sp1 = Resources.Load<Sprite>(path1);
		sp2 = Resources.Load<Sprite>(path2);
		SR = GetComponent<SpriteRenderer>();
	}
	
	// Update is called once per frame
	void Update () {
		Move();
		OnAnim();
	}

	void Move(){
		timer += Time.deltaTime;
		if(timer > 5f){
			Destroy(gameObject);
		}
	}

	void OnAnim(){
		animTimer += Time.deltaTime;
		if(animTimer > 0.5f){
			// Even cnt shows the _0 sprite and odd shows _1, so the first swap after 0.5 s shows
			// _0.
			if( cnt % 2 == 0){
				SR.sprite = sp1;
				cnt ++;
			}else{
				SR.sprite = sp2;
				cnt ++;
			}
			animTimer = 0;
		}
	}
}
