// Stand-in for the game's server: command line host.
// Usage: dotnet run --project stubs/GameServer -- <port> [dataDir]; runs until it is stopped.
using System;
using System.Threading;

namespace GameServer
{
	static class Program
	{
		static void Main(string[] args)
		{
			string dataDir = args.Length > 1 ? args[1] : "data/server";
			using (var server = new Server(dataDir))
			{
				server.Start(int.Parse(args[0]));
				Console.WriteLine("GameServer listening at " + server.Url + " (data " + dataDir + ")");
				Thread.Sleep(Timeout.Infinite);
			}
		}
	}
}
