/*
 * Closes the popup and hides its filter on tap, except while the tutorial sits inside one of the
 * listed step pairs, where flag n is set and flag n+1 is not.
 */
using UnityEngine;
using SylaRiaFramework;

public class PopupClose : MonoBehaviour {

	void OnTouch () {

        if (App.isTutorial[5] && !App.isTutorial[6]) return;
        if (App.isTutorial[11] && !App.isTutorial[12]) return;
        if (App.isTutorial[16] && !App.isTutorial[17]) return;
        if (App.isTutorial[21] && !App.isTutorial[22]) return;
        if (App.isTutorial[30] && !App.isTutorial[31]) return;
        if (App.isTutorial[37] && !App.isTutorial[38]) return;
        if (App.isTutorial[47] && !App.isTutorial[48]) return;

        SMonoBehaviour<FilterManager>.Instance.HideFilter();
        SMonoBehaviour<PopupInit>.Instance.OnClose(false);
	}
}
