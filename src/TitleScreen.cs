/*
 * Keeps the title object across scene loads and destroys it about two seconds after the Main or
 * Story scene is loaded.
 */
using UnityEngine;

public class TitleScreen : MonoBehaviour {

	private SpriteRenderer sr;
	private float a;
	private bool isDisappear;
	private float timer;
	
	void Start () {
		DontDestroyOnLoad (gameObject);
		isDisappear = false;
		a = 1f;
	}
	void Update () {
		if (Application.loadedLevelName == "Main" ||Application.loadedLevelName == "Story") {
			isDisappear = true;
		}
		
		if (!isDisappear) {return;}

		timer += Time.deltaTime;

		if (timer > 2f) {
			Destroy (gameObject);
		}

	}
}
