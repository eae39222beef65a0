// Stand-in for the game's server: serves the bind file (conf), blank placeholder art sized by art.tsv,
// title.png and each device's chip balance (kept in dataDir/chips.tsv) over HTTP on 127.0.0.1.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Web;

namespace GameServer
{
	public sealed class Server : IDisposable
	{
		readonly string dataDir;
		readonly string conf;
		readonly List<string> artPaths = new List<string>();
		readonly Dictionary<string, int[]> artSizes = new Dictionary<string, int[]>();
		HttpListener listener;
		Thread thread;

		public string Url { get; private set; }

		public Server(string dataDir)
		{
			this.dataDir = dataDir;
			string dir = AppContext.BaseDirectory;
			conf = File.ReadAllText(Path.Combine(dir, "conf.tsv"));
			foreach (string line in File.ReadAllLines(Path.Combine(dir, "art.tsv")))
			{
				string[] col = line.Split('\t');
				if (col.Length < 3 || artSizes.ContainsKey(col[0])) continue;
				artPaths.Add(col[0]);
				artSizes[col[0]] = new int[] { int.Parse(col[1]), int.Parse(col[2]) };
			}
		}

		public void Start(int port)
		{
			Url = "http://127.0.0.1:" + port + "/";
			listener = new HttpListener();
			listener.Prefixes.Add(Url);
			listener.Start();
			thread = new Thread(Loop) { IsBackground = true };
			thread.Start();
		}

		public void Dispose()
		{
			if (listener == null) return;
			listener.Close();
			thread.Join();
			listener = null;
		}

		void Loop()
		{
			while (true)
			{
				HttpListenerContext ctx;
				try { ctx = listener.GetContext(); }
				catch (Exception) { return; }
				try { Serve(ctx); ctx.Response.Close(); }
				catch (Exception e) { Console.Error.WriteLine("GameServer: " + e.Message); ctx.Response.Abort(); }
			}
		}

		void Serve(HttpListenerContext ctx)
		{
			HttpListenerRequest req = ctx.Request;
			string path = Uri.UnescapeDataString(req.Url.AbsolutePath.TrimStart('/'));
			if (req.HttpMethod == "GET" && path == "conf") Text(ctx, conf);
			else if (req.HttpMethod == "GET" && path == "img") Text(ctx, string.Join("\n", artPaths) + "\n");
			else if (req.HttpMethod == "GET" && path.StartsWith("img/") && artSizes.ContainsKey(path.Substring(4)))
				Png(ctx, artSizes[path.Substring(4)][0], artSizes[path.Substring(4)][1]);
			else if (req.HttpMethod == "GET" && path == "title.png") Png(ctx, 500, 888);
			else if (req.HttpMethod == "GET" && path == "chip") Text(ctx, LoadChips().TryGetValue(req.QueryString["id"] ?? "", out string c) ? c : "0");
			else if (req.HttpMethod == "POST" && path == "chip")
			{
				string body = new StreamReader(req.InputStream, Encoding.UTF8).ReadToEnd();
				var form = HttpUtility.ParseQueryString(body);
				Dictionary<string, string> chips = LoadChips();
				chips[form["id"]] = form["chip"];
				StringBuilder sb = new StringBuilder();
				foreach (var kv in chips) sb.Append(kv.Key).Append('\t').Append(kv.Value).Append('\n');
				Directory.CreateDirectory(dataDir);
				File.WriteAllText(ChipsFile, sb.ToString());
				Text(ctx, chips[form["id"]]);
			}
			else ctx.Response.StatusCode = 404;
		}

		string ChipsFile { get { return Path.Combine(dataDir, "chips.tsv"); } }

		Dictionary<string, string> LoadChips()
		{
			var chips = new Dictionary<string, string>();
			if (!File.Exists(ChipsFile)) return chips;
			foreach (string line in File.ReadAllLines(ChipsFile))
			{
				string[] col = line.Split('\t');
				if (col.Length >= 2) chips[col[0]] = col[1];
			}
			return chips;
		}

		static void Text(HttpListenerContext ctx, string text)
		{
			Send(ctx, "text/plain; charset=utf-8", Encoding.UTF8.GetBytes(text));
		}

		static void Png(HttpListenerContext ctx, int width, int height)
		{
			Send(ctx, "image/png", UnityEngine.Png.Blank(width, height));
		}

		static void Send(HttpListenerContext ctx, string type, byte[] bytes)
		{
			ctx.Response.ContentType = type;
			ctx.Response.ContentLength64 = bytes.Length;
			ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
		}
	}
}
