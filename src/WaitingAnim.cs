/*
 * Flips through the anim sprites on image every 0.1 seconds, looping back to the first.
 */
using UnityEngine;
using UnityEngine.UI;

public class WaitingAnim : MonoBehaviour {

    private bool isAnim = false;

    public Sprite[] anim;

    private int anim_cnt;
    private float timer = 0f;

    public Image image;

	// Use this for initialization
	void Start () 
    {
        // Plays only with three or more sprites.
        if (anim.Length > 2)
        {
            isAnim = true;
        }
    }
	
	// Update is called once per frame
	void Update () 
    {
        if (!isAnim) { return; }

        timer += Time.deltaTime;

        if (timer > 0.1f)
        {
            image.sprite = anim[anim_cnt];
            anim_cnt++;
            if (anim_cnt >= anim.Length)
            {
                anim_cnt = 0;
            }

            // The timer is reset to zero, not reduced by 0.1, so each frame shows slightly longer.
            timer = 0f;
        }
    }
}
