using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// Jobs 7 (tune-up items) and 8 (weapons) in the purchase screen, played by a finished-tutorial player.
public class ItemTests {

	static DataManager DM { get { return DataManager.Instance; } }

	static void OpenPurchase () {
		Assert.Equal("PurchaseButton", Player.Tap("PurchaseButton"));
		Player.RunSeconds(1.5f);
	}

	// A cell part (BG, Lock, Close, Annotation), active or not.
	static GameObject Cell (string key, string part) {
		return GameObject.Find("TuneUpItem/" + key).transform.FindChild(part).gameObject;
	}

	// Taps a cell and lets the popup's open animation end.
	static void TapCell (string key) {
		Assert.Equal("BG", Player.Tap(key + "/BG"));
		Player.RunSeconds(0.5f);
	}

	static void Buy () {
		Assert.Equal("bt_buy", Player.Tap("Popup/bt_buy"));
		Player.RunSeconds(0.5f);
	}

	static void Close () {
		Assert.Equal("bt_close", Player.Tap("Popup/bt_close"));
		Player.RunSeconds(0.5f);
	}

	static bool PopupOpen { get { return GameObject.Find("PopupManager/Popup") != null; } }

	// The popup's shakes so far (each plays SE2).
	static int Shakes () {
		return Regex.Matches(Run.Log(), "one shot SE2").Count;
	}

	[Fact]
	public void GridMarksPopupsAndBuyingAConsumable () {
		using (GameServer.Server server = Boot.StartServer()) {
			Run.Main(server);
			OpenPurchase();
			foreach (string key in DM.tableItem.Keys) {
				if (key == "touchProd0") { Assert.Null(GameObject.Find("TuneUpItem/" + key)); continue; }
				int status = int.Parse(DM.TableItemAt(key)[2]);
				Assert.Equal(status == 2, Cell(key, "Lock").activeSelf);
				Assert.Equal(status == 3, Cell(key, "Close").activeSelf);
				Assert.False(Cell(key, "Annotation").activeSelf);
			}
			TapCell("touchProd1");
			Assert.Equal("?????", Run.Text("Popup/Title"));
			Assert.Contains("30回タップで", Run.Text("Popup/Explain"));
			Assert.Null(GameObject.Find("Popup/bt_buy"));
			Close();
			Assert.False(PopupOpen);

			TapCell("consume1");
			Assert.Equal("栄養ドリンク", Run.Text("Popup/Title"));
			Assert.Contains("所持数:0", Run.Text("Popup/Explain"));
			int shakes = Shakes();
			Buy();
			Assert.Equal(shakes + 1, Shakes());
			Assert.Equal(0, DM.itemNum["consume1"]);
			DM.Prod = 1000;
			Buy();
			Assert.Equal(1, DM.itemNum["consume1"]);
			Assert.Equal(800m, decimal.Round(DM.Prod));
			Assert.False(PopupOpen);
			TapCell("consume1");
			Assert.Contains("所持数:1", Run.Text("Popup/Explain"));
			Assert.Empty(Player.Errors);
		}
	}
	[Fact]
	public void BuyingAppliesEachTypesEffect () {
		using (GameServer.Server server = Boot.StartServer()) {
			Run.Main(server);
			DM.touch = 30;
			DM.autoprodNum["AutoProd0"] = 2;
			DM.ResetSpeed();
			decimal speed = DM.Speed;
			DM.energy = 30;
			DM.Prod = 10000;
			OpenPurchase();

			TapCell("touchProd1");
			Assert.Equal("小さなスプーン", Run.Text("Popup/Title"));
			Buy();
			Assert.Equal("touchProd1", DM.TouchprodName);
			Assert.Equal(1, DM.touchLevel);
			Assert.Equal(0, DM.itemStatus["touchProd1"]);
			Assert.False(PopupOpen);

			int prodStatus = DM.autoprodStatus["AutoProd0"];
			TapCell("AutoProd0UP1");
			Buy();
			Assert.Equal(2m, DM.autoprodSpeed["AutoProd0"]);
			Assert.Equal(prodStatus - 1, DM.autoprodStatus["AutoProd0"]);
			Assert.Equal(speed * 2, DM.Speed);
			Assert.Equal(new Color(1, 1, 1, 1), Cell("AutoProd0UP1", "Icon").GetComponent<SpriteRenderer>().color);

			TapCell("charge1");
			Buy();
			Assert.Equal(80f, DM.energy);
			TapCell("charge1");
			Buy();
			Assert.Equal(100f, DM.energy);

			TapCell("story1");
			Assert.Equal("ひみつの物語", Run.Text("Popup/Title"));
			Buy();
			Assert.Equal(0, DM.itemStatus["story1"]);
			Assert.True(Player.RunUntil(() => Application.loadedLevelName == "Story", 3f));
			Player.RunSeconds(0.5f);
			Assert.NotNull(GameObject.Find("cut").GetComponent<SpriteRenderer>().sprite);
			Assert.Empty(Player.Errors);
		}
	}
	[Fact]
	public void LocksOpenByTouchesProducersAndPrerequisitesAndForcedOffIgnoresTaps () {
		using (GameServer.Server server = Boot.StartServer()) {
			Run.Main(server);
			DM.itemStatus["AutoProd1UP1"] = 4;
			OpenPurchase();
			TapCell("touchProd2");
			Assert.False(PopupOpen);
			TapCell("AutoProd1UP1");
			Assert.False(PopupOpen);
			Assert.True(Cell("AutoProd1UP1", "Close").activeSelf);
			DM.autoprodNum["AutoProd1"] = 1;
			Player.Step();
			Assert.Equal(0, DM.itemStatus["AutoProd1UP1"]);
			Assert.False(Cell("AutoProd1UP1", "Close").activeSelf);
			TapCell("AutoProd1UP1");
			Assert.Contains("解放済み", Run.Text("Popup/Explain"));
			Close();

			DM.touch = 30;
			DM.autoprodNum["AutoProd0"] = 1;
			Player.Step();
			Assert.Equal(1, DM.itemStatus["touchProd1"]);
			Assert.False(Cell("touchProd1", "Lock").activeSelf);
			Assert.Equal(1, DM.itemStatus["AutoProd0UP1"]);
			Assert.Equal(2, DM.itemStatus["AutoProd0UP2"]);
			Assert.True(Cell("AutoProd0UP2", "Lock").activeSelf);

			DM.Prod = 1000;
			TapCell("touchProd1");
			Buy();
			Player.Step();
			Assert.Equal(2, DM.itemStatus["touchProd2"]);
			Assert.True(Cell("touchProd2", "Lock").activeSelf);
			Assert.Equal(1, DM.itemStatus["WeaponAALv2"]);
			Assert.True(Cell("WeaponAALv2", "Annotation").activeSelf);
			Assert.True(Cell("WeaponAALv2", "Annotation").GetComponent<Renderer>().enabled);
			TapCell("WeaponAALv2");
			Assert.Equal("スプレー置き場", Run.Text("Popup/Title"));
			Assert.Equal("false", DM.itemAnnotation["WeaponAALv2"]);
			Assert.False(Cell("WeaponAALv2", "Annotation").activeSelf);
			Assert.Empty(Player.Errors);
		}
	}
	static void TapWeapon (string key) {
		Assert.Equal("Button", Player.Tap(key + "/Button"));
		Player.RunSeconds(0.5f);
	}

	[Fact]
	public void WeaponPopupBuysUpToTheLimit () {
		using (GameServer.Server server = Boot.StartServer()) {
			Run.Main(server);
			OpenPurchase();
			Assert.True(Player.Drag(300));
			Player.RunSeconds(1f);
			TapWeapon("WeaponAA");
			Assert.Equal("虫よけスプレー", Run.Text("Popup/Title"));
			Assert.StartsWith("必要コスト:100\n個数:0\n所持制限:3\n", Run.Text("Popup/Explain"));
			int shakes = Shakes();
			Buy();
			Assert.Equal(shakes + 1, Shakes());
			Assert.Equal(0, DM.weaponNum["WeaponAA"]);
			DM.Prod = 1000;
			Buy();
			Assert.Equal(900m, decimal.Round(DM.Prod));
			Assert.StartsWith("必要コスト:150\n個数:1\n", Run.Text("Popup/Explain"));
			Assert.Equal("×1\n", Run.Text("WeaponAA/Num"));
			Buy();
			Buy();
			Assert.Equal(3, DM.weaponNum["WeaponAA"]);
			Assert.StartsWith("必要コスト:338\n個数:3\n", Run.Text("Popup/Explain"));
			decimal prod = DM.Prod;
			Buy();
			Assert.Equal(shakes + 2, Shakes());
			Assert.Equal(3, DM.weaponNum["WeaponAA"]);
			Assert.Equal(prod, DM.Prod);
			Assert.Contains("保持制限に引っ掛かっています", Run.Log());
			Close();
			Assert.False(PopupOpen);
			Assert.Empty(Player.Errors);
		}
	}

	[Fact]
	public void WeaponLimitIsTheTablesUntilTheLimitItemRaisesIt () {
		using (GameServer.Server server = Boot.StartServer()) {
			Run.Main(server);
			DM.itemStatus["WeaponAALv2"] = 1;
			DM.weaponNum["WeaponAA"] = 3;
			DM.Prod = 10000;
			OpenPurchase();
			Assert.Equal("最大:3個\n", Run.Text("WeaponAA/Limit"));
			TapCell("WeaponAALv2");
			Buy();
			Assert.Equal(5, DM.weaponLimit["WeaponAA"]);
			Assert.Equal(0, DM.weaponLimit["WeaponAB"]);
			Player.Step();
			Assert.Equal("最大:5個\n", Run.Text("WeaponAA/Limit"));
			Assert.True(Player.Drag(300));
			Player.RunSeconds(1f);
			TapWeapon("WeaponAA");
			Assert.Contains("所持制限:5", Run.Text("Popup/Explain"));
			Buy();
			Assert.Equal(4, DM.weaponNum["WeaponAA"]);
			Assert.Empty(Player.Errors);
		}
	}
}
