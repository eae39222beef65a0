using UnityEngine;

/// <summary>
/// Places the object at x, y pixels from the base top-left (y down) and depth z, every frame.
/// minTime is the press time InputManager waits for before a touch counts.
/// </summary>
public class CommonSetting : MonoBehaviour {

	public float x;
	public float y;
	public float z;
	public float minTime;

	void Start () {
		SetPosition();
	}

	void Update () {
		SetPosition();
	}

	void SetPosition () {
		transform.position = new Vector3(
			Global.BaseTopLeftX + x / Global.PixelToUnits,
			Global.BaseTopLeftY - y / Global.PixelToUnits,
			z);
	}
}
