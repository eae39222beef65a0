/*
 * A button that dims on a long touch and, on tap, restores its colour and sends "OnBuy" to target,
 * which PopupInit sets; a null target leaves only the colour reset.
 */
using UnityEngine;

public class PopupBuy : MonoBehaviour {
	public GameObject target;

	void Start () {
	}

	void OnTouch () {
        OnLongTouchEnd();

        if (target == null) return;

        target.SendMessage("OnBuy");
	}
	
	void OnLongTouch(){
		this.GetComponent<SpriteRenderer>().color = new Color(0.5f, 0.5f, 0.5f, 1f);
	}
	
	void OnLongTouchEnd(){
		this.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 1f);
	}
}
