using UnityEngine;

public class Close : MonoBehaviour {
	public GameObject Popup;

	/// <summary>
	/// Hides the filter before OnClose, unless isAnim is set: then OnClose returns without closing.
	/// </summary>
	void OnTouch(){
		if(!Popup.GetComponent<BoostPopup>().isAnim) FilterManager.Instance.HideFilter();
		Popup.GetComponent<BoostPopup>().OnClose(false);
	}
}
