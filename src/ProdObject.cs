/*
 * Shows a short-lived production item: it spawns at a random position, swaps between two sprites
 * every half second and destroys itself after five seconds. Both sprites are loaded from Resources
 * by the object's own name with "_0" and "_1" suffixes.
 */
using UnityEngine;
using System;

public class ProdObject : MonoBehaviour {

	CommonSetting CS;
	CommonSetting SCS;
	public GameObject Stage;

	Vector3 stagePos;
	float speed = 1f;

	Vector3 direction;
    Color oldColor;

    string path1;
    string path2;
    int cnt;

    Sprite sp1, sp2;
    SpriteRenderer SR;

    float timer;
    float alpha;
    float animTimer;

	// Use this for initialization
	void Start () {

		CS = this.GetComponent<CommonSetting> ();
        // x is drawn from 50 to 450 and y from 300 to 450.
        CS.x = UnityEngine.Random.Range (50f, 450f);
        CS.y = UnityEngine.Random.Range (300f, 450f);
        SCS = Stage.GetComponent<CommonSetting> ();

        stagePos = new Vector3(0f, 0f, 0f);
		direction = new Vector3 (stagePos.x - CS.x, stagePos.y - CS.y, 0).normalized;
		Debug.Log ("prod:" + direction.x + "/" + direction.y + "/" + direction.z);
		speed = UnityEngine.Random.Range(0f, 0f);

        oldColor = this.gameObject.GetComponent<SpriteRenderer>().color;
        path1 = "ProdScene/TouchProd/DataFile/" + this.gameObject.name + "_0";
        path2 = "ProdScene/TouchProd/DataFile/" + this.gameObject.name + "_1";
        // Resources.Load returns null when no sprite exists at the path, which leaves that
        // animation frame blank.
        sp1 = Resources.Load<Sprite>(path1);
        sp2 = Resources.Load<Sprite>(path2);
        SR = GetComponent<SpriteRenderer>();

    }

    // Update is called once per frame
    void Update() {

        Move();
        OnAnim();
    }

	void Move () {

        timer += Time.deltaTime;

        if (timer > 5)
            Destroy(this.gameObject);
	}

    void OnAnim() {

        animTimer += Time.deltaTime;
        if (animTimer > 0.5f) {

            // An even cnt shows the first sprite and an odd one the second, so the frames
            // alternate every 0.5 s.
            if (cnt % 2 == 0) {
                SR.sprite = sp1;
                this.cnt++;
            }
            else {
                SR.sprite = sp2;
                this.cnt++;
            }
            animTimer = 0;
        }
    }

}
