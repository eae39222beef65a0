// Stand-in for the offer-wall SDK: the wall "opens" and is asked its balance, but no offers are
// ever completed, so it grants nothing. Each request is logged.
using UnityEngine;

public class TapjoyLib {
	public static TapjoyLib instance = new TapjoyLib();

	public void GetShowOffers () {
		Debug.Log("TapjoyLib: offer wall opened");
	}

	public void GetTapPoints () {
		Debug.Log("TapjoyLib: balance asked: 0, nothing granted");
	}
}
