using UnityEngine;
using System.Collections;
using System.IO;
using SylaRiaFramework;

/// <summary>
/// Fetches the bind file, the art and the chip balance from the game server at start, then keeps
/// the chip balance in step with it.
/// </summary>
public class ServerManager : SMonoBehaviour<ServerManager> {

	public string url;
	public bool isServerInited;

	void Start () {
		DontDestroyOnLoad(gameObject);
		StartCoroutine(Init());
	}

	IEnumerator Init () {
		WWW www = new WWW(url + "conf");
		yield return www;
		File.WriteAllText(App.confPath, www.text);
		Server.SetBind();

		// The list holds one art path per line; each file lands under Img with its folders.
		www = new WWW(url + "img");
		yield return www;
		foreach (string path in www.text.Split('\n')) {
			if (path == string.Empty) continue;
			WWW img = new WWW(url + "img/" + path);
			yield return img;
			string file = Application.persistentDataPath + "/Img/" + path;
			Directory.CreateDirectory(Path.GetDirectoryName(file));
			File.WriteAllBytes(file, img.bytes);
		}

		www = new WWW(url + "title.png");
		yield return www;
		File.WriteAllBytes(Application.persistentDataPath + "/title.png", www.bytes);

		yield return StartCoroutine(ServerToLocal());
		isServerInited = true;
	}

	public IEnumerator ServerToLocal () {
		WWW www = new WWW(url + "chip?id=" + SystemInfo.deviceUniqueIdentifier);
		yield return www;
		User.chip = int.Parse(www.text);
	}

	public IEnumerator LocalToServer (bool isIndicator) {
		if (isIndicator) FilterManager.Instance.ShowIndicator(10f);
		WWWForm form = new WWWForm();
		form.AddField("id", SystemInfo.deviceUniqueIdentifier);
		form.AddField("chip", User.chip.ToString());
		WWW www = new WWW(url + "chip", form);
		yield return www;
		if (isIndicator) FilterManager.Instance.HideIndicator();
	}
}
