/*
 * On start clears this and the SubExplain text, then writes a fixed boost description plus the
 * current User.chip count into this TextMesh.
 */
using UnityEngine;
using SylaRiaFramework;

public class BoostText : MonoBehaviour
{
	public TextMesh tm;
	public GameObject SubExplain;
	private TextMesh Stm;

	// Use this for initialization
	void Start ()
	{
		tm = GetComponent<TextMesh> ();
		tm.text = string.Empty;
		Stm = SubExplain.GetComponent<TextMesh> ();
		Stm.text = string.Empty;
		Show ();

	}

	void Show(){
		string desc = "高タンパク餌で超コミット！\nコミット力を増大させる。\n\n";
		desc += "所持高タンパク餌数:" + User.chip + "個";
		GetComponent<TextMesh>().text = desc;
	}
}
