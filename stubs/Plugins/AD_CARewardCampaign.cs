// Stand-in for the campaign SDK: the notice is logged.
using UnityEngine;

public class AD_CARewardCampaign {
	public static AD_CARewardCampaign ins = new AD_CARewardCampaign();

	public void NotifyPid (string pid, string cpi) {
		Debug.Log("AD_CARewardCampaign: notified pid " + pid + ", cpi " + cpi);
	}
}
