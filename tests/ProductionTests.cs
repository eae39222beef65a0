/*
 * Covers production: food taps, producers' output with the level and stage changes it brings,
 * buying producers at a growing cost, the table rules that unlock rows, progress kept across a
 * restart, the one-time campaign notice and the decoration layout. Most tests play through taps,
 * bringing rows into view first with TapInView, and read the outcome from DataManager, on-screen
 * texts and the log counted by Lines. The last three drive AddProd directly by sending LoadData or
 * OnTouch after editing DataManager counts, and one reads its private cost field by reflection.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using App = SylaRiaFramework.App;
using User = SylaRiaFramework.User;

public class ProductionTests {

	// Drags the production screen until the object is in view.
	static string TapInView (string path) {
		for (int i = 0; i < 40; i++) {
			// dy is the object's height above the camera; an object below gets a drag of +100,
			// which moves the camera down, until it is within 3 units. E.g. object at -10, camera
			// at 0: drags repeat until the camera is below -7. After 40 tries it taps anyway.
			float dy = GameObject.Find(path).transform.position.y - Camera.main.transform.position.y;
			if (Mathf.Abs(dy) < 3f) break;
			Player.Drag(dy < 0 ? 100 : -100);
			Player.RunSeconds(0.3f);
		}
		return Player.Tap(path);
	}

	static int Count<T> (string parent) where T : Component {
		// Cast<Transform> walks only direct children; inactive ones and those without T are not
		// counted.
		return GameObject.Find(parent).transform.Cast<Transform>().Count(t => t.gameObject.activeSelf && t.GetComponent<T>() != null);
	}

	static Transform[] Decorations (string key) {
		// Decoration copies are the active children of Add plus the key that carry the key itself
		// as their name.
		return GameObject.Find("Add" + key).transform.Cast<Transform>().Where(t => t.name == key && t.gameObject.activeSelf).ToArray();
	}

	static int Lines (string text) {
		return Run.Log().Split('\n').Count(l => l.Contains(text));
	}

	[Fact]
	public void TappingTheFoodAddsItsValueWithLabelKobitoAndAnInterstitialPerTenTaps () {
		using (GameServer.Server server = Boot.StartServer()) {
			Run.StartInMain(server);
			DataManager DM = DataManager.Instance;
			// Each tap adds 1 to both prod and touch, so ten give 10, and the ten together ask for
			// exactly one interstitial.
			for (int i = 0; i < 10; i++) Assert.Equal("Food", Player.Tap("ProdScene/TouchProd/Food"));
			Assert.Equal(10m, DM.Prod);
			Assert.Equal(10, DM.touch);
			Assert.Equal("コミット: 10.0コミット", Run.Text("ProdScene/ProdText"));
			Assert.Equal(1, Lines("AdManager: interstitial asked (tap_inter)"));

			TextMesh label = GameObject.Find("Food/DamageTemplate").GetComponent<TextMesh>();
			Assert.Equal("+1", label.text);
			Assert.True(label.color.r == 0 && label.color.g == 1 && label.color.b == 0);
			float y = label.transform.position.y, a = label.color.a;
			Player.Step(10);
			Assert.True(label.transform.position.y > y && label.color.a < a);
			Assert.Equal(10, Count<ProdObject>("ProdScene/TouchProd"));

			Player.RunSeconds(5.5f);
			Assert.Null(GameObject.Find("Food/DamageTemplate"));
			Assert.Equal(0, Count<ProdObject>("ProdScene/TouchProd"));
			Assert.Empty(Player.Errors);
		}
	}

	[Fact]
	public void OwnedProducersProduceAndRaiseTheLevelUntilTheWaitingCanvas () {
		using (GameServer.Server server = Boot.StartServer()) {
			Run.StartInMain(server);
			DataManager DM = DataManager.Instance;
			Assert.Equal(string.Empty, Run.Text("ProdScene/SpeedText"));
			DM.autoprodNum["AutoProd0"] = 10;
			// ResetSpeed is called after each edit of autoprodNum so the rate is recomputed from
			// the new counts.
			DM.ResetSpeed();
			Player.RunSeconds(0.5f);
			Assert.Equal(1, DM.charaLevel);

			decimal prod = DM.Prod;
			SpriteRenderer stage = GameObject.Find("Stage/Stage").GetComponent<SpriteRenderer>();
			Sprite frame = stage.sprite;
			Player.RunSeconds(3f);
			// Ten AutoProd0 give 1.0 per second, so 3 seconds add about 3; the range allows for
			// frame timing.
			Assert.InRange(DM.Prod - prod, 2.9m, 3.1m);
			Assert.Equal("コミット: " + DM.Prod.ToString("N1") + "コミット", Run.Text("ProdScene/ProdText"));
			Assert.Equal("コミット力 1.0 /秒", Run.Text("ProdScene/SpeedText"));
			Assert.Equal("1.0/秒", Run.Text("ProdScene/AutoProd0/Meter"));
			Assert.Equal("アウトソーシング:10", Run.Text("ProdScene/AutoProd0/Name"));
			Assert.NotSame(frame, stage.sprite);
			Assert.StartsWith("Stage1_", stage.sprite.name);
			Assert.InRange(Count<Kobito>("ProdScene/TouchProd"), 2, 4);

			DM.autoprodNum["AutoProd1"] = 4;
			DM.ResetSpeed();
			Player.RunSeconds(1f);
			// Four AutoProd1 raise the level to 2, which puts up the waiting canvas; tapping it
			// removes the canvas and moves the stage to its Stage2_ frames.
			Assert.Equal(2, DM.charaLevel);
			Assert.NotNull(GameObject.Find("WaitingCanvas/Image").GetComponent<UnityEngine.UI.Image>().sprite);
			Run.Tap("WaitingCanvas/bt_waiting", 1.2f);
			Assert.Null(GameObject.Find("WaitingCanvas"));
			Assert.StartsWith("Stage2_", stage.sprite.name);
			Assert.Empty(Player.Errors);
		}
	}

	[Fact]
	public void BuyingAProducerChargesDecoratesAndUnlocksTheNextRow () {
		using (GameServer.Server server = Boot.StartServer()) {
			Run.StartInMain(server);
			DataManager DM = DataManager.Instance;
			Animator popup = GameObject.Find("PopupManager").GetComponent<Animator>();
			DM.Prod = 14;
			Assert.Equal("AddAutoProd0", TapInView("AddAutoProd0"));
			Player.RunSeconds(0.5f);
			Assert.Equal("アウトソーシング", Run.Text("Popup/Title"));
			Assert.Equal("必要コスト:15\n個数:0\n外の人にコミットしてもらう。", Run.Text("Popup/Explain"));
			Assert.Equal("bt_buy", Player.Tap("Popup/bt_buy"));
			// With 14 prod against a cost of 15 the buy only plays the popup's CantBuy state and
			// changes nothing.
			Assert.Equal(Animator.StringToHash("Base Layer.CantBuy"), popup.GetCurrentAnimatorStateInfo(0).nameHash);
			Assert.Equal(14m, DM.Prod);
			Assert.Equal(0, DM.autoprodNum["AutoProd0"]);

			Player.RunSeconds(0.5f);
			DM.Prod = 1000;
			double paid = 0;
			for (int n = 0; n < 10; n++) {
				Assert.Equal("bt_buy", Player.Tap("Popup/bt_buy"));
				// The nth unit, counting from 0, costs 15 * 1.15^n: 15, 17.25, 19.84 and so on.
				paid += 15 * Math.Pow(1.15, n);
			}
			// Each unit bought also produces while the next tap is made.
			Assert.InRange((double)DM.Prod, 1000 - paid, 1000 - paid + 0.4);
			Assert.Equal(10, DM.autoprodNum["AutoProd0"]);
			// After ten buys the shown cost is 15 * 1.15^10, about 60.68, rounded to 61.
			Assert.Equal("必要コスト:61\n個数:10\n外の人にコミットしてもらう。", Run.Text("Popup/Explain"));
			Assert.Equal(10, Decorations("AutoProd0").Length);
			SpriteRenderer bg = GameObject.Find("BGAutoProd0").GetComponent<SpriteRenderer>();
			Assert.True(bg.enabled && bg.color.a > 0);
			Assert.True(GameObject.Find("AutoProd0/Filter").GetComponent<Renderer>().enabled);
			Assert.False(GameObject.Find("AutoProd1/Filter").GetComponent<Renderer>().enabled);

			Player.RunSeconds(0.5f);
			Assert.Equal("bt_close", Player.Tap("Popup/bt_close"));
			Assert.Null(GameObject.Find("Popup/Title"));
			Assert.Equal("AddAutoProd1", TapInView("AddAutoProd1"));
			Assert.Equal("?????", Run.Text("Popup/Title"));
			Assert.Equal("必要コスト:100\nアウトソーシング10人で解放", Run.Text("Popup/Explain"));
			// Ten AutoProd0 meet AutoProd1's need, so its status is 1 while the popup still shows
			// it unnamed; buying reveals the name.
			Assert.Equal(1, DM.autoprodStatus["AutoProd1"]);
			Assert.Equal("bt_buy", Player.Tap("Popup/bt_buy"));
			Assert.Equal("育成グループ", Run.Text("Popup/Title"));
			Assert.Equal(1, DM.autoprodNum["AutoProd1"]);
			Assert.Empty(Player.Errors);
		}
	}

	[Fact]
	public void ProgressComesBackAfterARestart () {
		using (GameServer.Server server = Boot.StartServer()) {
			string dir = Boot.NewDir();
			Run.StartInMain(server, dir, true);
			DataManager DM = DataManager.Instance;
			for (int i = 0; i < 3; i++) Player.Tap("ProdScene/TouchProd/Food");
			// Money for the ten buys below; the item, touch producer name, weapon count and chips
			// are set directly so the restart can show each one came back.
			DM.Prod += 1000;
			TapInView("AddAutoProd0");
			for (int i = 0; i < 10; i++) Player.Tap("Popup/bt_buy");
			DM.itemStatus["touchProd1"] = 0;
			DM.TouchprodName = "touchProd1";
			DM.weaponNum["WeaponAA"] = 2;
			User.chip = 25;
			ServerManager.Instance.StartCoroutine(ServerManager.Instance.LocalToServer(false));
			Player.RunSeconds(1.5f);
			decimal prod = DM.Prod;
			Assert.Equal(1, DM.charaLevel);

			// Chips are zeroed before restarting, so the 25 seen afterwards has to come from saved
			// or server data.
			User.chip = 0;
			Run.StartInMain(server, dir, false);
			DM = DataManager.Instance;
			Assert.InRange(DM.Prod, prod, prod + 5);
			Assert.Equal(3, DM.touch);
			Assert.Equal(10, DM.autoprodNum["AutoProd0"]);
			Assert.Equal("アウトソーシング:10", Run.Text("ProdScene/AutoProd0/Name"));
			Assert.Equal(10, Decorations("AutoProd0").Length);
			Assert.Equal(0, DM.itemStatus["touchProd1"]);
			Assert.Equal("touchProd1", DM.TouchprodName);
			Assert.Equal(2, DM.weaponNum["WeaponAA"]);
			Assert.Equal(1, DM.charaLevel);
			Assert.True(App.isTutorial.All(done => done));
			Assert.Equal(25, User.chip);
			Assert.Empty(Player.Errors);
		}
	}

	[Fact]
	public void TheCampaignProducersFirstPurchaseNotifiesOncePerInstall () {
		using (GameServer.Server server = Boot.StartServer()) {
			string dir = Boot.NewDir();
			Run.StartInMain(server, dir, true);
			DataManager DM = DataManager.Instance;
			DM.Prod = 100000;
			DM.autoprodNum["AutoProd0"] = 9;
			TapInView("AddAutoProd0");
			Player.Tap("Popup/bt_buy");
			// Nine plus one make ten AutoProd0, which unlocks AutoProd1; no campaign line is
			// logged yet.
			Player.RunSeconds(0.5f);
			Player.Tap("Popup/bt_close");
			Assert.Equal(0, Lines("AD_CARewardCampaign"));
			Assert.Equal("AddAutoProd1", TapInView("AddAutoProd1"));
			Player.Tap("Popup/bt_buy");
			Player.Tap("Popup/bt_buy");
			Assert.Equal(2, DM.autoprodNum["AutoProd1"]);
			// Two AutoProd1 buys give a single notification line.
			Assert.Equal(1, Lines("AD_CARewardCampaign: notified pid pid1, cpi cpi1"));
			Player.RunSeconds(1.1f);

			Run.StartInMain(server, dir, false);
			DataManager.Instance.Prod = 100000;
			Assert.Equal("AddAutoProd1", TapInView("AddAutoProd1"));
			Player.Tap("Popup/bt_buy");
			Assert.Equal(3, DataManager.Instance.autoprodNum["AutoProd1"]);
			// After a restart in the same folder a third buy adds no line: the notice is sent once
			// per install.
			Assert.Equal(1, Lines("AD_CARewardCampaign"));
			Assert.Empty(Player.Errors);
		}
	}

	[Fact]
	public void NextUnitCostsCostInitTimesCostUpToTheCount () {
		using (GameServer.Server server = Boot.StartServer()) {
			Run.StartInMain(server);
			GameObject add = GameObject.Find("AddAutoProd3");
			// cost is private, so it is read through reflection after LoadData recomputes it for
			// each count.
			FieldInfo cost = typeof(AddProd).GetField("cost", BindingFlags.NonPublic | BindingFlags.Instance);
			foreach (int n in new[] { 0, 1, 7, 25 }) {
				DataManager.Instance.autoprodNum["AutoProd3"] = n;
				add.SendMessage("LoadData");
				// E.g. n = 1 expects 12000 * 1.15 = 13800; a relative margin of 0.001% allows for
				// decimal and double rounding.
				double expected = 12000 * Math.Pow(1.15, n);
				Assert.InRange((double)(decimal)cost.GetValue(add.GetComponent<AddProd>()), expected * 0.99999, expected * 1.00001);
			}
		}
	}

	[Fact]
	public void ARowUnlocksWhenEveryNeedInItsTableRowIsMet () {
		using (GameServer.Server server = Boot.StartServer()) {
			Run.StartInMain(server);
			DataManager DM = DataManager.Instance;
			GameObject add = GameObject.Find("AddAutoProd4");
			DM.autoprodNum["AutoProd2"] = 10;
			DM.autoprodNum["AutoProd3"] = 4;
			add.SendMessage("OnTouch");
			// With ten AutoProd2 but only four AutoProd3 a need is unmet: status 2, popup titled
			// ????? and no buy button.
			Assert.Equal(2, DM.autoprodStatus["AutoProd4"]);
			Assert.Equal("?????", Run.Text("Popup/Title"));
			Assert.Null(GameObject.Find("Popup/bt_buy"));
			DM.autoprodNum["AutoProd3"] = 5;
			add.SendMessage("LoadData");
			// A fifth AutoProd3 meets every need and LoadData sets status 1; nine AutoProd0 leave
			// AutoProd1 at 2, and the first row reads 0.
			Assert.Equal(1, DM.autoprodStatus["AutoProd4"]);
			DM.autoprodNum["AutoProd0"] = 9;
			GameObject.Find("AddAutoProd1").SendMessage("LoadData");
			Assert.Equal(2, DM.autoprodStatus["AutoProd1"]);
			Assert.Equal(0, GameObject.Find("AddAutoProd0").GetComponent<AddProd>().autoprodStatus);
		}
	}

	[Fact]
	public void DecorationsFillRowsOfSixSevenEightAndNineUpToThirty () {
		using (GameServer.Server server = Boot.StartServer()) {
			Run.StartInMain(server);
			DataManager DM = DataManager.Instance;
			DM.autoprodNum["AutoProd0"] = 35;
			GameObject.Find("AddAutoProd0").SendMessage("LoadData");
			for (int n = 1; n <= 35; n++) {
				DM.autoprodNum["AutoProd1"] = n;
				// AutoProd1 is raised one unit at a time with a LoadData each, while AutoProd0 is
				// set to 35 at once; both must end with the same layout.
				GameObject.Find("AddAutoProd1").SendMessage("LoadData");
			}
			foreach (string key in new[] { "AutoProd0", "AutoProd1" }) {
				Transform[] decos = Decorations(key);
				Assert.Equal(30, decos.Length);
				var rows = decos.GroupBy(t => t.GetComponent<CommonSetting>().y).ToArray();
				Assert.Equal(new[] { 6, 7, 8, 9 }, rows.Select(r => r.Count()));
				for (int r = 0; r < 4; r++) {
					// GroupBy keeps first-seen order; row r starts at x 40 - 30r (40, 10, -20,
					// -50) and has red 10 / (2r + 10): 1, 0.833, 0.714, 0.625, darker each row.
					Assert.Equal(40f - 30 * r, rows[r].Min(t => t.GetComponent<CommonSetting>().x));
					Assert.Equal(10f / (2 * r + 10), rows[r].First().GetComponent<SpriteRenderer>().color.r, 4);
				}
			}
		}
	}
}
