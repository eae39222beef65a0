using UnityEngine;
using System.Collections.Generic;
using System.IO;

namespace SylaRiaFramework {

	/// <summary>
	/// App-wide state: tutorial progress and the objects the tutorial shows.
	/// </summary>
	public static class App {

		public const int MAX_TUTORIAL = 50;
		public static bool[] isTutorial = new bool[MAX_TUTORIAL];
		public static int tutorial_num;
		public static bool isPostBoost;

		public static GameObject waitingCanvas;
		public static GameObject tutorialPopup;
		public static GameObject arrow;

		// The bind file downloaded from the game server.
		public static string confPath {
			get { return Application.persistentDataPath + "/conf.tsv"; }
		}
	}

	/// <summary>
	/// The bind file: tab-separated rows, column 0 the key.
	/// </summary>
	public static class Server {

		static Dictionary<string, string[]> binds = new Dictionary<string, string[]>();

		public static void SetBind () {
			binds = new Dictionary<string, string[]>();
			foreach (string line in File.ReadAllLines(App.confPath)) {
				if (line == string.Empty) continue;
				string[] cells = line.Split('\t');
				binds[cells[0]] = cells;
			}
		}

		public static string GetBind (string key, int n = 1) {
			string[] cells;
			if (!binds.TryGetValue(key, out cells) || n >= cells.Length) return string.Empty;
			return cells[n];
		}
	}

	/// <summary>
	/// The player's chip balance, kept in step with the game server by ServerManager.
	/// </summary>
	public static class User {

		public static int chip;
	}

	public static class Util {

		// Art downloaded into persistentDataPath/Img; null when the file is not there.
		public static Sprite GetSprite (string path, Vector2 pivot) {
			string p = Application.persistentDataPath + "/Img/" + path;
			if (!File.Exists(p)) return null;
			Texture2D tex = new Texture2D(1, 1);
			tex.LoadImage(File.ReadAllBytes(p));
			return Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), pivot, Global.PixelToUnits);
		}

		public static GameObject CreateGameObject (string resourcePath, string name, Transform parent) {
			GameObject obj = Object.Instantiate(Resources.Load(resourcePath)) as GameObject;
			obj.name = name;
			obj.transform.parent = parent;
			return obj;
		}
	}

	public struct TextData {

		public Vector3 pos;
		public string mes;
		public Color color;
	}
}
