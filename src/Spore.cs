/*
 * Makes this object trail another: each frame after SetFollow it closes one twentieth of the
 * remaining x and y gap and copies z, so a 100-unit gap shrinks to 95 after one frame. Without a
 * followed object it stays still.
 */
using UnityEngine;
using System.Collections;

public class Spore : MonoBehaviour {

    GameObject followObject;
    CommonSetting CS;
    CommonSetting followCS;

    // Use this for initialization
    void Start () {

        CS = this.GetComponent<CommonSetting>();
        StartCoroutine(Move());
    }

    public void SetFollow(GameObject follow) {
        followObject = follow;
        followCS = followObject.GetComponent<CommonSetting>();
    }

    IEnumerator Move() {
       
        while (true) {
            yield return null;
            if (followObject) {
                CS.x += ((followCS.x - CS.x) / 20f);
                CS.y += ((followCS.y - CS.y) / 20f);
                CS.z = followCS.z;
            }
        }
    }
}
