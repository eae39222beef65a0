/*
 * Shows a floating, fading text message. Init copies position, text and color from a TextData and
 * sets a 5-second fallback Destroy. Each frame Update raises the text and lowers its alpha. The
 * object is destroyed once alpha reaches zero or the current scene is PurchaseScene or
 * StatusScene.
 */
using UnityEngine;

public class DamageTemplate : MonoBehaviour {

	public TextMesh tm;
	private float x=0,y=0,z=0,a=0,t=0;
	private Color col;
	public GameObject obj;
	
	/// <summary>
	/// 座標・色情報を渡してDamageの初期化
	/// </summary>
	/// <param name="data">Data.</param>
	private void Init(ref SylaRiaFramework.TextData data){
		x=data.pos.x;
		y=data.pos.y;
		z=data.pos.z - 2;
		a=1;
		t=1;
		tm=GetComponent<TextMesh>();
		tm.text=data.mes;
		Destroy(gameObject,5f);
		col=data.color;
		tm.color=col;
	}
	private void OnEnable(){
		//表示
		GetComponent<Renderer>().enabled=true;
	}
	
	// Update is called once per frame
	void Update () {
		y+=0.01f;
		// Alpha starts at 1 and drops 0.01 per frame, so the text disappears after about 100
		// frames, usually before the 5-second fallback.
		a-=0.01f;
		if(a<=0){
			Destroy(gameObject);
		}
		if(SceneCreator.Instance.nowScene.name=="PurchaseScene"){
			Destroy(gameObject);
		}
		if(SceneCreator.Instance.nowScene.name=="StatusScene"){
			Destroy(gameObject);
		}
		tm.color=new Color(col.r,col.g,col.b,a);
		transform.position=new Vector3(x,y,z);
	}
}
