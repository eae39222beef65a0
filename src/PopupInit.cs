/*
 * A singleton popup controller. OnPopupUpdate shows the popup, fills its children by name from
 * param, wires the buy or share button to a target, and loads the icon, preferring its large
 * variant; the open animation and sound run only on the first call after a close. isAnim acts as a
 * lock: opening or OnShake sets it, while OnAnimation or the CheckState coroutine clears it, and
 * OnClose and OnShake do nothing while it is set.
 */
using UnityEngine;
using System.Collections;
using SylaRiaFramework;
using System.Collections.Generic;

public class PopupInit : SMonoBehaviour<PopupInit> {
	private ServerManager S;
	private SoundManager SM;

	public GameObject Popup;
	public GameObject Title;	public Sprite[] button = new Sprite[3];	public string shareType = string.Empty;
	public GameObject Desc;
	public GameObject SubDesc;
    public GameObject bt_buy;
    public GameObject icon;
    public GameObject bt_close;
    public GameObject bt_iOSShare;
    public GameObject bt_AndroidShare;
    Animator animator;
	public bool isAnim = false;
	public bool isFirstOpen = false;	public string path;	int state;

	void Start(){
		SM = SMonoBehaviour<SoundManager>.Instance;
		S = SMonoBehaviour<ServerManager>.Instance;		animator = this.GetComponent<Animator>();
		isFirstOpen = false;
	}
		/// <summary>
		/// param needs at least four entries: title, explanation, sub-explanation and button type.
		/// status picks the icon tint: 0 or below, or 5, gives white, and anything else gives
		/// black.
		/// </summary>
		public void OnPopupUpdate(string[] param, string iconPath, GameObject targetBuy, int status = 0){
		Popup.SetActive(true);
        bt_iOSShare.SetActive(false);
        bt_AndroidShare.SetActive(false);
        bt_buy.SetActive(true);

		// isFirstOpen makes repeated updates while the popup is open skip the animation and sound.
		if(!isFirstOpen){
			OnCameraFollow();
			isAnim = true;
			animator.SetBool("open", true);			SMonoBehaviour<SoundManager>.Instance.PlaySE(3);			isFirstOpen = true;
		}
		SMonoBehaviour<FilterManager>.Instance.ShowFilter(-79);		

		foreach(Transform child in Popup.transform){
			GameObject obj = child.gameObject;

			switch(obj.name){
			case "Title" : 				obj.GetComponent<TextMesh>().text = param[0];
				break;
			case "Explain" : 
				obj.GetComponent<TextMesh>().text = param[1];
				break;
			case "SubExplain" : 
				obj.GetComponent<TextMesh>().text = param[2];
				break;
			case "bt_buy" : 
				SpriteRenderer SR = obj.GetComponent<SpriteRenderer>();
				PopupBuy PB = obj.GetComponent<PopupBuy>();
				PB.target = targetBuy;
				// A param[3] of "false" hides the buy button and shows close, and a share type
				// shows the Android share button aimed at targetBuy. Any other value loads a
				// button sprite, for example "upgrade" gives ".../bt_upgrade.png".
				shareType = param[3]; 				
				if(param[3] == "false"){					
					SR.enabled = false;
					PB.target = null;
					bt_close.SetActive(true);
                    bt_buy.SetActive(false);
				}else if(param[3] == "server" || param[3] == "screenshot" || param[3] == "achievement"){					
	                bt_buy.SetActive(true);
					bt_iOSShare.SetActive(false);
	                bt_buy.SetActive(false);
					bt_AndroidShare.SetActive(true);
					PB = bt_AndroidShare.GetComponent<PopupBuy>();					PB.target = targetBuy;					
				}else{					
					string path = "CommonScene/Popup/PopupManager/Popup/bt_"+param[3]+".png";
					obj.GetComponent<SpriteSetting>().SetSprite(path, true, false);
					SR.enabled = true;
				}

				break;
			case "TitleIcon" :

				// path is kept for CaptureScreenShotButton's achievement share; the icon "src.png"
				// is drawn at a tenth of its size.
				this.path = iconPath;				if(iconPath == "src.png"){					obj.transform.localScale = new Vector3(0.1f, 0.1f, 1f);				}else{					obj.transform.localScale = new Vector3(1f, 1f, 1f);				}

				string Largepath = iconPath.Replace(".png","L.png");				Sprite sprite = SylaRiaFramework.Util.GetSprite(Largepath, new Vector2(0.5f, 0.5f));				if(sprite != null){
					obj.GetComponent<SpriteSetting>().SetSprite(Largepath, true, false);
				}else{
					obj.GetComponent<SpriteSetting>().SetSprite(iconPath, true, false);
				}
				break;		
			}
		}

		if(status <= 0 || status == 5){
			icon.GetComponent<SpriteRenderer>().color = new Color(1f,1f,1f,1f);
		}else{			
			icon.GetComponent<SpriteRenderer>().color = new Color(0f,0f,0f,1f);
		}
	}

	public void OnClose(bool isDead = false){
        // A close request during the open or shake animation is ignored.
        if(isAnim)return;

		TapjoyLib.instance.GetTapPoints();
		isFirstOpen = false;
		SMonoBehaviour<FilterManager>.Instance.HideFilter();
		Popup.SetActive(false);

        // Only a close with isDead true clears DataManager's isDead flag.
        if (isDead) SMonoBehaviour<DataManager>.Instance.isDead = false;
	}

	public void OnShake(){
		if(isAnim)return;
		
		animator.SetBool("shake", true);
		isAnim = true;

		// CheckState compares this hash with the current state of layer 0.
		state = Animator.StringToHash("Base Layer.CantBuy");
		SM.PlaySE(2);
		StartCoroutine (CheckState());
	}	

	public void OnAnimation(){
		isAnim = false;
		
		animator.SetBool("open", false);
		animator.SetBool("shake", false);
	}
	public void OnCameraFollow(){
		this.transform.position = new Vector3(transform.position.x, Camera.main.transform.position.y, transform.position.z);
	}

	IEnumerator CheckState () {
		// The loop clears shake and isAnim every 0.1 seconds while the CantBuy state is playing,
		// and ends as soon as that state is left.
		while (animator.GetCurrentAnimatorStateInfo(0).nameHash == state) {
			animator.SetBool("shake", false);
			isAnim = false;
			
			yield return new WaitForSeconds(0.1f);
		}
	}
}
