// Stand-in for the Unity engine: Application, Time, Debug, Screen, QualitySettings, PlayerPrefs, SystemInfo, Input.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	/// <summary>
	/// Fixes the platform as a Linux editor with a 500 by 888 screen and a clock that gains 1/30
	/// second per frame, where Unity uses the real screen and measured frame time. PlayerPrefs
	/// lives in a tab-separated file that each SetInt rewrites, and Player sets the Input fields.
	/// </summary>
	public enum RuntimePlatform { LinuxEditor, Android, IPhonePlayer }

	public static class Application
	{
		public static string persistentDataPath { get; internal set; }
		public static string loadedLevelName { get; internal set; }
		public static int targetFrameRate;
		public static bool isEditor { get { return true; } }
		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxEditor; } }
		public static void LoadLevel(string name) { Player.levelToLoad = name; }

		// The device's browser: the URL is recorded and logged.
		public static void OpenURL(string url)
		{
			Player.openedUrls.Add(url);
			Debug.Log("OpenURL " + url);
		}

		// There is no renderer: a blank PNG of the screen's size is written.
		public static void CaptureScreenshot(string filename)
		{
			string path = persistentDataPath + filename;
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			File.WriteAllBytes(path, Png.Blank(Screen.width, Screen.height));
		}
	}

	public static class Time
	{
		public static float deltaTime { get { return 1f / 30f; } }
		public static float time { get; internal set; }
	}

	public static class Debug
	{
		internal static TextWriter output;
		public static void Log(object message) { Write(message); }
		public static void LogError(object message) { Write("ERROR " + message); }

		static void Write(object message)
		{
			TextWriter w = output ?? Console.Error;
			w.WriteLine(message);
			w.Flush();
		}
	}

	public static class Screen
	{
		public static int width { get { return 500; } }
		public static int height { get { return 888; } }
	}

	public static class QualitySettings
	{
		public static int vSyncCount;
	}

	// Kept in a file under persistentDataPath.
	public static class PlayerPrefs
	{
		static Dictionary<string, string> prefs;
		static string FilePath { get { return Application.persistentDataPath + "/PlayerPrefs.tsv"; } }

		static Dictionary<string, string> Prefs()
		{
			if (prefs != null) return prefs;
			prefs = new Dictionary<string, string>();
			if (File.Exists(FilePath))
				foreach (string line in File.ReadAllLines(FilePath))
				{
					string[] kv = line.Split('\t');
					if (kv.Length == 2) prefs[kv[0]] = kv[1];
				}
			return prefs;
		}

		internal static void Reset() { prefs = null; }
		public static bool HasKey(string key) { return Prefs().ContainsKey(key); }

		public static void SetInt(string key, int value)
		{
			Prefs()[key] = value.ToString();
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, string> kv in prefs) lines.Add(kv.Key + "\t" + kv.Value);
			File.WriteAllLines(FilePath, lines);
		}
	}

	public static class SystemInfo
	{
		// One identifier per data folder, made on first use.
		public static string deviceUniqueIdentifier
		{
			get
			{
				string path = Application.persistentDataPath + "/device_id.txt";
				if (!File.Exists(path)) File.WriteAllText(path, Guid.NewGuid().ToString("N"));
				return File.ReadAllText(path).Trim();
			}
		}
	}

	public enum KeyCode { Escape }
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public TouchPhase phase;
		public Vector2 position;
	}

	// Driven by the host: the mouse stands in for the finger, as in the editor.
	public static class Input
	{
		internal static bool mouseDown, mouseUp, escape;
		public static Vector3 mousePosition { get; internal set; }
		public static int touchCount { get { return 0; } }
		public static Touch GetTouch(int index) { throw new ArgumentException("no touch " + index); }
		public static bool GetMouseButtonDown(int button) { return button == 0 && mouseDown; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && mouseUp; }
		public static bool GetKey(KeyCode key) { return key == KeyCode.Escape && escape; }
	}
}
