/*
 * Shows this object's renderer only while the EnemyManager singleton reports isAppear, checking
 * every frame.
 */
using UnityEngine;

public class EnemyMark : MonoBehaviour {
    EnemyManager EM;

	void Start () {
        EM = SMonoBehaviour<EnemyManager>.Instance;
	}
	
	void Update () {

        if (EM.isAppear == true)
        {
            this.GetComponent<Renderer>().enabled = true;
        }
        else
        {
            this.GetComponent<Renderer>().enabled = false;
        }
	}
}
