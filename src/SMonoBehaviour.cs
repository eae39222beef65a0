using UnityEngine;

/// <summary>
/// Singleton access: the live T in the level, or a new object holding one.
/// </summary>
public class SMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour {

	public static T Instance {
		get {
			T t = FindObjectOfType<T>();
			if (t == null) {
				t = new GameObject(typeof(T).Name).AddComponent<T>();
			}
			return t;
		}
	}
}
