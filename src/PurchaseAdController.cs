using UnityEngine;
using SylaRiaFramework;

public class PurchaseAdController : MonoBehaviour {

	// Use this for initialization
	void Start () {
		// Removes its object as soon as it starts, so it never stays in the scene.
		Destroy(gameObject);
	}
}
