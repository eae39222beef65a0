// Stand-in for the ad network SDK: no ads are shown; each request is logged.
using UnityEngine;

public class AdManager {
	public static AdManager ins = new AdManager();
	public string interstitial_type;

	public void ShowInterstitial () {
		Debug.Log("AdManager: interstitial asked (" + interstitial_type + ")");
	}
}
