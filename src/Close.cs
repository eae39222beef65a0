using UnityEngine;

public class Close : MonoBehaviour {
	public GameObject Popup;

	/// <summary>
	/// Hides the filter before OnClose, which returns without closing while isAnim is set.
	/// </summary>
	void OnTouch(){
		FilterManager.Instance.HideFilter();
		Popup.GetComponent<BoostPopup>().OnClose(false);
	}
}
