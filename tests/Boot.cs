using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using UnityEngine;

// Starts the game server stand-in in-process on a free loopback port, and the player on a fresh data folder.
static class Boot {

	public static string NewDir () {
		return Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
	}

	public static GameServer.Server StartServer () {
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		GameServer.Server server = new GameServer.Server(NewDir());
		server.Start(port);
		return server;
	}
}

static class Run {

	// Boots from the Init level against the server; a finished tutorial is a save holding isTutorial0..49.
	public static void Start (GameServer.Server server, string dir, bool finishedTutorial) {
		if (finishedTutorial) {
			Directory.CreateDirectory(dir);
			string save = string.Empty;
			for (int i = 0; i < SylaRiaFramework.App.MAX_TUTORIAL; i++) save += "isTutorial" + i + "\ttrue\n";
			File.WriteAllText(Path.Combine(dir, "memorizer.tsv"), save);
		}
		Player.Setup(Player.FindRoot(), dir);
		Player.LoadLevel("Init");
		UnityEngine.Object.FindObjectOfType<ServerManager>().url = server.Url;
		Player.RunUntil(() => ServerManager.Instance.isServerInited, 20f);
		Player.RunSeconds(0.5f);
	}

	// In Main with the production screen up: by default a new player who has finished the tutorial; with
	// newSave false, a later run on the save already in dir.
	public static void StartInMain (GameServer.Server server, string dir = null, bool newSave = true) {
		Start(server, dir ?? Boot.NewDir(), newSave);
		Player.RunUntil(() => Application.loadedLevelName == "Main" && GameObject.Find("ProdScene") != null, 5f);
		Player.RunSeconds(1.5f);
	}

	// Taps the object; the press must land on it.
	public static void Tap (string path, float wait = 0.5f) {
		Xunit.Assert.Equal(path.Substring(path.LastIndexOf('/') + 1), Player.Tap(path));
		Player.RunSeconds(wait);
	}

	public static bool PopupOpen () {
		return GameObject.Find("PopupManager/Popup") != null;
	}

	// The text of a TextMesh or UI.Text object.
	public static string Text (string path) {
		GameObject go = GameObject.Find(path);
		return go.GetComponent<TextMesh>() != null ? go.GetComponent<TextMesh>().text : go.GetComponent<UnityEngine.UI.Text>().text;
	}

	// What Debug.Log wrote so far.
	public static string Log () {
		return File.ReadAllText(Path.Combine(Application.persistentDataPath, "log.txt"));
	}
}
