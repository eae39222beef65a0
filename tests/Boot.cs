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
