/*
 * Stretches the energy object's x scale to match the data manager's energy; the bar is deactivated
 * unless two-parameter mode is set.
 */
using UnityEngine;

public class EnergyBar : MonoBehaviour {
	/*    Util    */
	private DataManager DM;

	public GameObject energy;

	void Start () {
		/*    Setting Util    */
		DM = SMonoBehaviour<DataManager>.Instance;

		if (!Global.isTwoParamater) {
			gameObject.SetActive(false);
		}

	}

	void Update () {
		if (!DM.isLoadedAll) {return;}

		// Energy 50 gives scale 0.5.
		float x = DM.energy/100f;
		
		energy.transform.localScale = new Vector3(x, 1, 1);
	}
}
