using UnityEngine;

/// <summary>
/// Shows one screen of the Main level at a time: a copy of the Resources prefab of that name.
/// </summary>
public class SceneCreator : SMonoBehaviour<SceneCreator> {

	public GameObject nowScene;

	void Start () {
		DontDestroyOnLoad(gameObject);
	}

	// type 1 fades the new screen in.
	public void CreateDirectories (string name, int type) {
		if (nowScene != null) Destroy(nowScene);
		nowScene = Instantiate(Resources.Load(name)) as GameObject;
		nowScene.name = name;
		nowScene.SetActive(true);
		if (type == 1) FilterManager.Instance.ShowFadeIn(new Color(0, 0, 0, 1), new Color(0, 0, 0, 0), 0.5f);
	}

	public void BackDirectories (string name) {
		if (nowScene == null || nowScene.name != name) CreateDirectories(name, 1);
	}
}
