/*
 * Starts a ServerManager alone against the test server and waits up to 10 seconds for it to
 * initialise, then checks the config, binds and images it fetched into the data folder and the
 * chip balance it set. Chips then make a round trip: 57 is uploaded, zeroed locally and restored
 * by ServerToLocal, each coroutine given two frames.
 */
using System.IO;
using UnityEngine;
using Xunit;
using App = SylaRiaFramework.App;
using User = SylaRiaFramework.User;
using Bind = SylaRiaFramework.Server;

public class ServerTests {

	[Fact]
	public void ServerManagerFillsTheDataFolderAndSyncsTheBalance () {
		using (GameServer.Server server = Boot.StartServer()) {
			Player.Setup(Player.FindRoot(), Boot.NewDir());
			ServerManager sm = new GameObject("ServerManager").AddComponent<ServerManager>();
			sm.url = server.Url;
			// Starting at -1 makes the 0 read after initialisation show that it was written.
			User.chip = -1;
			Assert.True(Player.RunUntil(() => sm.isServerInited, 10f));
			Assert.Equal(0, User.chip);
			Assert.True(File.Exists(App.confPath));
			Assert.Equal("2", Bind.GetBind("boostx"));
			Assert.Equal("AutoProd1", Bind.GetBind("careward_key", 1));
			Assert.True(File.Exists(Application.persistentDataPath + "/Img/ProdScene/TouchProd/Food.png"));
			Assert.True(File.Exists(Application.persistentDataPath + "/title.png"));

			User.chip = 57;
			sm.StartCoroutine(sm.LocalToServer(false));
			Player.Step(2);
			User.chip = 0;
			sm.StartCoroutine(sm.ServerToLocal());
			Player.Step(2);
			Assert.Equal(57, User.chip);
		}
	}
}
