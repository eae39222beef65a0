/*
 * Each layer is a child of this manager and is created on first use. The filter and the indicator
 * are then reused and toggled, while each fade is a new object destroyed when its coroutine ends.
 * Layers are centred on the main camera's position when they are shown; they do not follow it
 * afterwards.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Full-screen layers in front of the screens: the dark filter behind a popup (it also takes the
/// touches), the fade between screens and the loading indicator.
/// </summary>
public class FilterManager : SMonoBehaviour<FilterManager> {

	GameObject filter;
	GameObject indicator;

	void Start () {
		DontDestroyOnLoad(gameObject);
	}

	GameObject CreateLayer (string name, Color color) {
		GameObject obj = new GameObject(name);
		obj.transform.parent = transform;
		obj.AddComponent<SpriteRenderer>().color = color;
		return obj;
	}

	void PutOnCamera (GameObject obj, float z) {
		Vector3 cam = Camera.main.transform.position;
		obj.transform.position = new Vector3(cam.x, cam.y, z);
	}

	public void ShowFilter (float z) {
		if (filter == null) {
			filter = CreateLayer("Filter", new Color(0, 0, 0, 0.5f));
			// The collider covers the base screen: 500/100 by 888/100 gives 5 by 8.88 units.
			filter.AddComponent<BoxCollider2D>().size = new Vector2(Global.BaseScreenWidth / Global.PixelToUnits, Global.BaseScreenHeight / Global.PixelToUnits);
		}
		PutOnCamera(filter, z);
		filter.SetActive(true);
	}

	public void HideFilter () {
		if (filter != null) filter.SetActive(false);
	}

	public void ShowFadeIn (Color from, Color to, float seconds) {
		GameObject fade = CreateLayer("Fade", from);
		PutOnCamera(fade, Camera.main.transform.position.z + 1);
		StartCoroutine(Fade(fade.GetComponent<SpriteRenderer>(), from, to, seconds));
	}

	IEnumerator Fade (SpriteRenderer sr, Color from, Color to, float seconds) {
		// The loop stops before t reaches seconds, so the last colour drawn falls just short of
		// `to` before the layer is destroyed. With 0 seconds the loop never runs and the layer is
		// destroyed at once.
		for (float t = 0; t < seconds; t += Time.deltaTime) {
			sr.color = Color.Lerp(from, to, t / seconds);
			yield return null;
		}
		Destroy(sr.gameObject);
	}

	public void ShowIndicator (float seconds) {
		if (indicator == null) indicator = CreateLayer("Indicator", Color.white);
		PutOnCamera(indicator, Camera.main.transform.position.z + 1);
		indicator.SetActive(true);
		// An earlier Invoke is not cancelled, so a second call made before the first timer ends is
		// hidden when that first timer fires.
		Invoke("HideIndicator", seconds);
	}

	public void HideIndicator () {
		if (indicator != null) indicator.SetActive(false);
	}
}
