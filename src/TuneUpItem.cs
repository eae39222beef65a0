/*
 * Builds and lays out the grid of item buttons from DataManager's item table. Start waits for
 * DataManager to initialise and then calls PutItemButton, which ItemButton also calls after each
 * purchase. A button is created only on the first call for its key and kept in obj, so later calls
 * just rewrite positions.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using SylaRiaFramework;

public class TuneUpItem : MonoBehaviour {
	//コンポーネント
	private DataManager DM;
	private ServerManager S;
	public GameObject ItemButton;

	
	//ローカル情報
	private Dictionary<string, GameObject> obj;

	void Start(){
		DM = SMonoBehaviour<DataManager>.Instance;
		S = SMonoBehaviour<ServerManager>.Instance;
		obj = new Dictionary<string, GameObject>();

		StartCoroutine(Init());
	}

	private IEnumerator Init(){
		yield return StartCoroutine(DM.Inited());
		
		
		PutItemButton();
	}

	
	public void PutItemButton(){
		//レイアウトの初期値
		float x = 30f;
		float y = 535f;
		float ox = 110f;
		float oy = 110f;
		float z = -10f;

		int v = 4;//1行に表示するアイテム数
		int c = 0;
		// c counts every key except touchProd0, so grid positions follow the enumeration order of
		// DM.tableItem.
		foreach(KeyValuePair<string, string[]> p in DM.tableItem){
			if(p.Key == "touchProd0")continue;
			int itemStatus = DM.itemStatus[p.Key];	

			if(!obj.ContainsKey(p.Key)){
				if(itemStatus == -1) {
					itemStatus = int.Parse(DM.TableItemAt(p.Key)[2]);
				}
				// The clone is named after the key, which is how ItemButton, on a child, finds its
				// table row.
				obj.Add(p.Key, Instantiate(ItemButton));
				obj[p.Key].SetActive(true);
				obj[p.Key].transform.parent = transform;
				obj[p.Key].name = p.Key;
			}
			
			foreach(Transform t in obj[p.Key].transform){
				GameObject g = t.gameObject;
				if(g.name == "BG"){
					// Four buttons per row, 110 units apart, with integer division for the row.
					// For c = 5: column 1 and row 1, giving x = 140 and y = 645.
					g.GetComponent<CommonSetting>().x = x + (ox*(c%v));
					g.GetComponent<CommonSetting>().y = y + (oy*(c/v));
					g.GetComponent<CommonSetting>().z = z;
				}else if(g.name == "Icon") {
					// Icon, Lock and Close are offset by 45 and drawn in front with lower z. The
					// icon's sprite path is built from the key and marked dynamic.
					g.GetComponent<CommonSetting>().x = x + (ox*(c%v)) + 45;
					g.GetComponent<CommonSetting>().y = y + (oy*(c/v)) + 45;
					g.GetComponent<CommonSetting>().z = z-1;
					var path = "PurchaseScene/TuneUpItem/TuneUpItem/" + p.Key + ".png";

					g.GetComponent<SpriteSetting>().isDynamicSprite = true;
					g.GetComponent<SpriteSetting>().path = path;
				}else if(g.name == "Lock") {
					g.GetComponent<CommonSetting>().x = x + (ox*(c%v)) + 45;
					g.GetComponent<CommonSetting>().y = y + (oy*(c/v)) + 45;
					g.GetComponent<CommonSetting>().z = z-2;
				}else if(g.name == "Close") {
					g.GetComponent<CommonSetting>().x = x + (ox*(c%v)) + 45;
					g.GetComponent<CommonSetting>().y = y + (oy*(c/v)) + 45;
					g.GetComponent<CommonSetting>().z = z-2;

				}
			}
			c++;
		}
		
	}
}
