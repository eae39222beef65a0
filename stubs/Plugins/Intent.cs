// Stand-in for the device's share sheet: each request is logged and appended as one line to
// persistentDataPath/share.log; an image file that does not exist is logged as an error.
using System.IO;
using UnityEngine;

namespace SylaRiaFramework {
	public static class Intent {
		public static void Share (string text, string url, string imagePath, string facebookUrl, string lineUrl) {
			Record("share", text, url, imagePath, facebookUrl + " " + lineUrl);
		}

		public static void OnPostToFacebook (string text, string url, string imagePath) {
			Record("facebook", text, url, imagePath, string.Empty);
		}

		public static void OnPostToTwitter (string text, string url, string imagePath) {
			Record("twitter", text, url, imagePath, string.Empty);
		}

		static void Record (string to, string text, string url, string imagePath, string more) {
			string line = to + "\t" + text.Replace("\n", "\\n") + "\t" + url + "\t" + imagePath + "\t" + more;
			Debug.Log("Intent: " + line);
			File.AppendAllText(Application.persistentDataPath + "/share.log", line + "\n");
			if (!File.Exists(imagePath)) Debug.LogError("Intent: image not found: " + imagePath);
		}
	}
}
