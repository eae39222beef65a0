/*
 * Assigns a sprite to this object's SpriteRenderer from a path once the server manager reports it
 * is initialized. Unless the object is marked common or dynamic, Init builds that path from the
 * hierarchy. A child of another SpriteSetting extends the parent's path. Other parented objects
 * use a folder chosen by the parent's name, and root objects use their own name. SetSprite loads
 * the sprite and can rebuild the BoxCollider2D.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SpriteSetting : SMonoBehaviour<SpriteSetting> {
	private DataManager DM;
	
	public bool isDynamicSprite;
	public bool isCommonSprite;
	
	/// <summary>
	/// Set only when a SpriteRenderer is present; otherwise no sprite is loaded.
	/// </summary>
	private bool isAddSprite;
	
	public string path;
	
	private Sprite sp;
	
	public bool isPivotCenter = true;
	public bool isAutoAddCollision = true;
	
	void Start () {
		/*    Setting Util    */
		DM = SMonoBehaviour<DataManager>.Instance;

		StartCoroutine(Init());
	}
	
	/*    初期化処理    */
	public IEnumerator Init() {
		while (!ServerManager.Instance.isServerInited) {
			yield return new WaitForSeconds(0.1f);
		}

		if (!isCommonSprite && !isDynamicSprite) {
			if(transform.parent != null){
				if (transform.parent.GetComponent<SpriteSetting>() != null) {
					path = transform.parent.GetComponent<SpriteSetting>().path;
					
					// A parent path of Stage/Bg.png becomes Stage/Bg/Child.png for a child named
					// Child.
					if (path.IndexOf(".png") >= 0) {
						path = path.Substring(0,path.Length - 4)+"/"+gameObject.name+".png";
					} else {
						path = path +"/"+gameObject.name+".png";
					}
				} else {
					SceneCreator SC = SMonoBehaviour<SceneCreator>.Instance;
					
					if (transform.parent.gameObject.name == "Debugger" ||transform.parent.gameObject.name == "Popup"
					    ||transform.parent.gameObject.name == "Renew" ||transform.parent.gameObject.name == "SceneSelect"
					    ||transform.parent.gameObject.name == "ScoreBoard") {
						path = "CommonScene/"+transform.parent.gameObject.name+"/"+gameObject.name+".png";
					} else if (transform.parent.gameObject.name == "EnemyManager") {
						path = path +"ProdScene/"+transform.parent.gameObject.name+"/"+ gameObject.name+".png";
					} else {
						path = SC.nowScene.name + "/"+transform.parent.gameObject.name+"/"+ gameObject.name+".png";
					}
				}
			} else {
				path = gameObject.name;
			}
		}
		
		if (gameObject.GetComponent<SpriteRenderer>() != null) {
			isAddSprite = true;
		}

		if (path != string.Empty  &&  isAddSprite == true) {
			SetSprite (path, isPivotCenter, isAutoAddCollision);
		}
	}
	
	public bool SetSprite(string path, bool isCenter = true, bool isAddCollison = false) {
		// An Icon.png inside a folder maps to a file named after the folder, so A/Icon.png loads
		// A.png.
		path = path.Replace("/Icon.png", ".png");
		
		Vector2 point;
		
		if (isCenter) {
			point = new Vector2 (0.5f, 0.5f);
		} else {
			point = Vector2.up;
		}
		
		gameObject.GetComponent<SpriteRenderer>().sprite = SylaRiaFramework.Util.GetSprite (path, point);
		
		// Returns false before touching colliders when the sprite fails to load.
		if (gameObject.GetComponent<SpriteRenderer>().sprite == null) {
			return false;
		}
		
		if (isAddCollison) {
			// The old collider is removed so the added one matches the new sprite.
			if (gameObject.GetComponent<BoxCollider2D>() != null)
				Destroy(gameObject.GetComponent<BoxCollider2D>());
			
			gameObject.AddComponent<BoxCollider2D>();
		}
		return true;
	}
}
