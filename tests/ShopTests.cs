/*
 * Checks the purchase screen's chip features: the boost bought with chips, share rewards, the
 * screenshot share, the review reward and the offer wall. Chips compares the server's stored
 * balance with User.chip after rewards and spends, and Shares reads share.log, where share calls
 * leave lines starting with their channel and holding the attached image path. GiveChips sets and
 * uploads a balance, and SetAdmodeZero rebuilds the purchase screen with ads off so tests can
 * check which buttons disappear.
 */
using System.IO;
using System.Net.Http;
using UnityEngine;
using Xunit;
using SylaRiaFramework;

// The boost, sharing, the screenshot, the review and the offer wall, as a player who finished the tutorial.
public class ShopTests {

	static string Chips (GameServer.Server server) {
		// Reads the balance the server holds for this device, so tests can check that the server
		// mirrors local chips.
		using (HttpClient http = new HttpClient()) return http.GetStringAsync(server.Url + "chip?id=" + SystemInfo.deviceUniqueIdentifier).Result;
	}

	static void GiveChips (GameServer.Server server, int chips) {
		User.chip = chips;
		ServerManager.Instance.StartCoroutine(ServerManager.Instance.LocalToServer(false));
		Player.Step(2);
	}

	static string[] Shares () {
		return File.ReadAllLines(Application.persistentDataPath + "/share.log");
	}

	static void SetAdmodeZero () {
		// Switches admode from 1 to 0 in the config, reapplies it with Server.SetBind, and leaves
		// and re-enters the purchase screen so it is built again under the new mode.
		File.WriteAllText(App.confPath, File.ReadAllText(App.confPath).Replace("admode\t1", "admode\t0"));
		Server.SetBind();
		Run.Tap("ProdButton", 1f);
		Run.Tap("PurchaseButton", 1f);
	}

	[Fact]
	public void BoostTakesChipsMultipliesProductionAndCountsDown () {
		using (GameServer.Server server = Boot.StartServer()) {
			Run.StartInMain(server);
			DataManager DM = DataManager.Instance;
			Run.Tap("PurchaseButton", 1f);
			Run.Tap("BoostStart");
			Assert.Contains("所持高タンパク餌数:0個", Run.Text("BoostPopup/Popup/Explain"));
			Run.Tap("bt_buy1");
			Assert.Contains("Audio one shot SE2", Run.Log());
			// With no chips the buy only plays SE2 and starts no boost.
			Assert.Equal(0m, DM.boost);
			Run.Tap("bt_close");
			Assert.Null(GameObject.Find("BoostPopup"));

			GiveChips(server, 100);
			Run.Tap("BoostStart");
			Assert.Contains("所持高タンパク餌数:100個", Run.Text("BoostPopup/Popup/Explain"));
			Run.Tap("bt_buy2");
			Assert.Null(GameObject.Find("BoostPopup"));
			// bt_buy2 takes 40 of the 100 chips, and the server then holds the same 60.
			Assert.Equal(60, User.chip);
			Assert.Equal("60", Chips(server));
			Assert.Equal(4m, DM.boostX);
			Assert.True(DM.boost > 58m);
			// While a boost runs the start button is dimmed and tapping it opens nothing.
			Assert.Equal(new Color(0.1f, 0.1f, 0.1f, 0.5f), GameObject.Find("BoostStart").GetComponent<SpriteRenderer>().color);
			Run.Tap("BoostStart");
			Assert.Null(GameObject.Find("BoostPopup"));

			DM.Speed = 10;
			decimal before = DM.Prod;
			Player.RunSeconds(1f);
			// Speed 10 times boostX 4 gives 40 per second; 39 to 41 allows for frame timing.
			Assert.InRange(DM.Prod - before, 39m, 41m);

			Run.Tap("ProdButton", 1f);
			string timer = Run.Text("ProdScene/BoostTimer");
			Assert.StartsWith("ブースト中!残り時間:0:5", timer);
			Player.RunSeconds(2f);
			Assert.NotEqual(timer, Run.Text("ProdScene/BoostTimer"));

			// Half a second left runs out within the next second, clearing the timer and restoring
			// the button's white.
			DM.boost = 0.5m;
			Player.RunSeconds(1f);
			Assert.Equal(string.Empty, Run.Text("ProdScene/BoostTimer"));
			Run.Tap("PurchaseButton", 1f);
			Assert.Equal(Color.white, GameObject.Find("BoostStart").GetComponent<SpriteRenderer>().color);
			Assert.Empty(Player.Errors);
		}
	}

	[Fact]
	public void ShareGivesTwentyChipsOncePerInstall () {
		using (GameServer.Server server = Boot.StartServer()) {
			Run.StartInMain(server);
			string title = Application.persistentDataPath + "/title.png";
			Run.Tap("PurchaseButton", 1f);
			Run.Tap("Share/Share");
			Assert.Equal("シェアしてコミットブースト！", Run.Text("Popup/Title"));
			Run.Tap("bt_AndroidShare", 1f);
			Assert.StartsWith("share\t0コミット達成！", Shares()[0]);
			Assert.Contains("\t" + title + "\t", Shares()[0]);
			Assert.Equal(0, User.chip);
			// The 20 chips arrive some seconds after the share, not at once.
			Player.RunSeconds(5.5f);
			Assert.Equal(20, User.chip);
			Assert.Equal("20", Chips(server));

			GameObject bt_iOSShare = PopupInit.Instance.bt_iOSShare;
			bt_iOSShare.transform.FindChild("LinkFaceBookBoost").gameObject.SendMessage("OnTouch");
			bt_iOSShare.transform.FindChild("LinkTwitterBoost").gameObject.SendMessage("OnTouch");
			Assert.StartsWith("facebook\t", Shares()[1]);
			Assert.StartsWith("twitter\t", Shares()[2]);
			Assert.Contains("\t" + title + "\t", Shares()[2]);
			Assert.True(App.isPostBoost);

			// A second share is logged but gives no more chips.
			Run.Tap("bt_AndroidShare", 7f);
			Assert.Equal(4, Shares().Length);
			Assert.Equal(20, User.chip);
			Run.Tap("bt_close");

			foreach (string link in new[] {"LinkFaceBook", "LinkLine", "LinkTwitter"})
				Assert.Equal(link, Player.Tap(link));
			// The three plain links add three lines, 7 in all, each with the title image.
			Assert.Equal(7, Shares().Length);
			Assert.All(Shares(), s => Assert.Contains(title, s));

			DataManager.Instance.boost = 30;
			Run.Tap("Share/Share");
			Assert.Equal("コミットブースト中", Run.Text("Popup/Title"));
			Assert.Null(GameObject.Find("bt_AndroidShare"));
			Assert.Null(GameObject.Find("Popup/bt_buy"));
			// During a boost the share popup offers no share or buy button, and the boost link
			// logs nothing.
			bt_iOSShare.transform.FindChild("LinkTwitterBoost").gameObject.SendMessage("OnTouch");
			Assert.Equal(7, Shares().Length);
			Assert.DoesNotContain("ERROR", Run.Log());
			Assert.Empty(Player.Errors);
		}
	}

	[Fact]
	public void ScreenshotIsCapturedScannedAndShared () {
		using (GameServer.Server server = Boot.StartServer()) {
			Run.StartInMain(server);
			string src = Application.persistentDataPath + "/Img/src.png";
			Run.Tap("CaptureScreenShotButton", 1.5f);
			Assert.True(File.Exists(src));
			// The saved screenshot is handed to the media scanner with its path and the image/png
			// type.
			Assert.Contains("scanFile(UnityEngine.AndroidJavaObject, " + src + ", image/png", Run.Log());
			Assert.Equal("シェアしてブースト！", Run.Text("Popup/Title"));
			Assert.NotNull(GameObject.Find("Popup/TitleIcon").GetComponent<SpriteRenderer>().sprite);
			Assert.Equal("bt_AndroidShare", Player.Tap("bt_AndroidShare"));
			PopupInit.Instance.bt_iOSShare.transform.FindChild("LinkFaceBookBoost").gameObject.SendMessage("OnTouch");
			Assert.StartsWith("share\t", Shares()[0]);
			// Shares from this popup attach the screenshot path, not title.png.
			Assert.Contains("\t" + src + "\t", Shares()[0]);
			Assert.StartsWith("facebook\t", Shares()[1]);
			Assert.Contains("\t" + src + "\t", Shares()[1]);
			Assert.DoesNotContain("ERROR", Run.Log());
			Assert.Empty(Player.Errors);
		}
	}

	[Fact]
	public void ReviewOpensTheUrlAndGivesItsChipsOnce () {
		using (GameServer.Server server = Boot.StartServer()) {
			Run.StartInMain(server);
			Run.Tap("PurchaseButton", 1f);
			Assert.Equal("レビューで30チップ", Run.Text("Share/Review/Text"));
			for (int i = 0; i < 2; i++) {
				Run.Tap("Share/Review");
				Assert.Equal("レビューのお願い", Run.Text("Popup/Title"));
				Assert.Equal("レビューを書いてくれたらチップをプレゼント！", Run.Text("Popup/Explain"));
				Assert.Equal("bt_buy", Player.Tap("Popup/bt_buy"));
				Assert.Null(GameObject.Find("PopupManager/Popup"));
				Player.RunSeconds(2.5f);
				// Both rounds end at 30 chips: the review pays once, though the URL opens both
				// times.
				Assert.Equal(30, User.chip);
			}
			Assert.Equal("30", Chips(server));
			Assert.Equal(2, Run.Log().Split("OpenURL http://localhost/review").Length - 1);

			SetAdmodeZero();
			Assert.Null(GameObject.Find("Share/Review"));
			Assert.NotNull(GameObject.Find("Share/Share"));
			Assert.Empty(Player.Errors);
		}
	}

	[Fact]
	public void FreeChipsOpenTheOfferWallAndClosingAsksItsBalance () {
		using (GameServer.Server server = Boot.StartServer()) {
			Run.StartInMain(server);
			Run.Tap("PurchaseButton", 1f);
			Run.Tap("Ad/FreeAD");
			Assert.Equal("ほかのアプリでコミットブースト!", Run.Text("Popup/Title"));
			Assert.DoesNotContain("TapjoyLib", Run.Log());
			Assert.Equal("bt_buy", Player.Tap("Popup/bt_buy"));
			Assert.Null(GameObject.Find("PopupManager/Popup"));
			Assert.Contains("TapjoyLib: offer wall opened\nTapjoyLib: balance asked", Run.Log());
			Assert.Equal(0, User.chip);

			Run.Tap("Share/Share");
			Assert.Equal("bt_close", Player.Tap("Popup/bt_close"));
			// Closing the share popup asks the offer-wall balance a second time.
			Assert.Equal(2, Run.Log().Split("TapjoyLib: balance asked").Length - 1);

			Assert.Equal("ADButton", Player.Tap("ADButton"));
			// The ad button only plays SE0, the last thing logged.
			Assert.EndsWith("Audio one shot SE0\n", Run.Log());

			SetAdmodeZero();
			Assert.Null(GameObject.Find("Ad/FreeAD"));
			Assert.Null(GameObject.Find("PurchaseScene/Ad"));
			Assert.Empty(Player.Errors);
		}
	}
}
