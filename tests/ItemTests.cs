/*
 * Plays the purchase screen against an in-process server. Tapping an item's BG opens a popup.
 * bt_buy applies the item and closes the popup, or shakes it with SE2 when Prod or a limit falls
 * short. Tests set DataManager fields directly to unlock or afford items, then check the cells'
 * Lock, Close and Annotation parts, popup texts and data.
 */
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// Tune-up items and weapons in the purchase screen, played by a finished-tutorial player.
public class ItemTests {

	static DataManager DM { get { return DataManager.Instance; } }

	// A cell part (BG, Lock, Close, BG/Annotation), active or not.
	static GameObject Cell (string key, string part) {
		// The stub's FindChild searches the child list by name regardless of whether a part is
		// active, so inactive parts are found and their activeSelf can be checked.
		return GameObject.Find("TuneUpItem/" + key).transform.FindChild(part).gameObject;
	}

	// The popup's shakes so far (each plays SE2).
	static int Shakes () {
		// The log holds every shake of the run, so callers compare counts taken before and after a
		// tap.
		return Regex.Matches(Run.Log(), "one shot SE2").Count;
	}

	[Fact]
	public void GridMarksPopupsAndBuyingAConsumable () {
		using (GameServer.Server server = Boot.StartServer()) {
			Run.StartInMain(server);
			Run.Tap("PurchaseButton", 1.5f);
			foreach (string key in DM.tableItem.Keys) {
				// touchProd0 gets no cell; for the rest, a table status of 2 shows Lock and 3
				// shows Close.
				if (key == "touchProd0") { Assert.Null(GameObject.Find("TuneUpItem/" + key)); continue; }
				int status = int.Parse(DM.TableItemAt(key)[2]);
				Assert.Equal(status == 2, Cell(key, "Lock").activeSelf);
				Assert.Equal(status == 3, Cell(key, "Close").activeSelf);
				Assert.False(Cell(key, "BG/Annotation").activeSelf);
			}
			Run.Tap("touchProd1/BG");
			Assert.Equal("?????", Run.Text("Popup/Title"));
			Assert.Contains("30回タップで", Run.Text("Popup/Explain"));
			Assert.Null(GameObject.Find("Popup/bt_buy"));
			Run.Tap("Popup/bt_close");
			Assert.False(Run.PopupOpen());

			Run.Tap("consume1/BG");
			Assert.Equal("栄養ドリンク", Run.Text("Popup/Title"));
			Assert.Contains("所持数:0", Run.Text("Popup/Explain"));
			int shakes = Shakes();
			Run.Tap("Popup/bt_buy");
			// Too little Prod: one shake and nothing bought.
			Assert.Equal(shakes + 1, Shakes());
			Assert.Equal(0, DM.itemNum["consume1"]);
			DM.Prod = 1000;
			Run.Tap("Popup/bt_buy");
			Assert.Equal(1, DM.itemNum["consume1"]);
			// consume1 costs 200 here (1000 to 800); rounding absorbs any production gained during
			// the taps.
			Assert.Equal(800m, decimal.Round(DM.Prod));
			Assert.False(Run.PopupOpen());
			Run.Tap("consume1/BG");
			Assert.Contains("所持数:1", Run.Text("Popup/Explain"));
			Assert.Empty(Player.Errors);
		}
	}
	[Fact]
	public void BuyingAppliesEachTypesEffect () {
		using (GameServer.Server server = Boot.StartServer()) {
			Run.StartInMain(server);
			DM.touch = 30;
			DM.autoprodNum["AutoProd0"] = 2;
			DM.ResetSpeed();
			decimal speed = DM.Speed;
			DM.energy = 30;
			DM.Prod = 10000;
			Run.Tap("PurchaseButton", 1.5f);

			Run.Tap("touchProd1/BG");
			Assert.Equal("小さなスプーン", Run.Text("Popup/Title"));
			Run.Tap("Popup/bt_buy");
			// Buying the touch item makes it the active touch producer at level 1 and sets its
			// status to 0.
			Assert.Equal("touchProd1", DM.TouchprodName);
			Assert.Equal(1, DM.touchLevel);
			Assert.Equal(0, DM.itemStatus["touchProd1"]);
			Assert.False(Run.PopupOpen());

			int prodStatus = DM.autoprodStatus["AutoProd0"];
			Run.Tap("AutoProd0UP1/BG");
			Run.Tap("Popup/bt_buy");
			Assert.Equal(2m, DM.autoprodSpeed["AutoProd0"]);
			Assert.Equal(prodStatus - 1, DM.autoprodStatus["AutoProd0"]);
			// The upgrade doubles AutoProd0's speed from 1 to 2, lowers its status by one, and
			// Speed doubles with it.
			Assert.Equal(speed * 2, DM.Speed);
			Assert.Equal(new Color(1, 1, 1, 1), Cell("AutoProd0UP1", "Icon").GetComponent<SpriteRenderer>().color);

			Run.Tap("charge1/BG");
			Run.Tap("Popup/bt_buy");
			// Each charge raises energy, 30 to 80, and the second one stops at the 100 cap.
			Assert.Equal(80f, DM.energy);
			Run.Tap("charge1/BG");
			Run.Tap("Popup/bt_buy");
			Assert.Equal(100f, DM.energy);

			Run.Tap("story1/BG");
			Assert.Equal("ひみつの物語", Run.Text("Popup/Title"));
			Run.Tap("Popup/bt_buy");
			Assert.Equal(0, DM.itemStatus["story1"]);
			// Buying a story item marks it bought and loads the Story level showing its picture in
			// "cut".
			Assert.True(Player.RunUntil(() => Application.loadedLevelName == "Story", 3f));
			Player.RunSeconds(0.5f);
			Assert.NotNull(GameObject.Find("cut").GetComponent<SpriteRenderer>().sprite);
			Assert.Empty(Player.Errors);
		}
	}
	[Fact]
	public void LocksOpenByTouchesProducersAndPrerequisitesAndForcedOffIgnoresTaps () {
		using (GameServer.Server server = Boot.StartServer()) {
			Run.StartInMain(server);
			DM.itemStatus["AutoProd1UP1"] = 4;
			Run.Tap("PurchaseButton", 1.5f);
			Run.Tap("touchProd2/BG");
			// Neither tap opens a popup; AutoProd1UP1 was forced to 4 above and shows Close.
			Assert.False(Run.PopupOpen());
			Run.Tap("AutoProd1UP1/BG");
			Assert.False(Run.PopupOpen());
			Assert.True(Cell("AutoProd1UP1", "Close").activeSelf);
			DM.autoprodNum["AutoProd1"] = 1;
			Player.Step();
			// Owning one AutoProd1 moves the forced-off item to 0 on the next frame, and its popup
			// then reports it as already opened.
			Assert.Equal(0, DM.itemStatus["AutoProd1UP1"]);
			Assert.False(Cell("AutoProd1UP1", "Close").activeSelf);
			Run.Tap("AutoProd1UP1/BG");
			Assert.Contains("解放済み", Run.Text("Popup/Explain"));
			Run.Tap("Popup/bt_close");

			DM.touch = 30;
			DM.autoprodNum["AutoProd0"] = 1;
			Player.Step();
			// Thirty touches unlock touchProd1 and one AutoProd0 unlocks its first upgrade to 1,
			// while the second upgrade stays locked at 2.
			Assert.Equal(1, DM.itemStatus["touchProd1"]);
			Assert.False(Cell("touchProd1", "Lock").activeSelf);
			Assert.Equal(1, DM.itemStatus["AutoProd0UP1"]);
			Assert.Equal(2, DM.itemStatus["AutoProd0UP2"]);
			Assert.True(Cell("AutoProd0UP2", "Lock").activeSelf);

			DM.Prod = 1000;
			Run.Tap("touchProd1/BG");
			Run.Tap("Popup/bt_buy");
			Player.Step();
			// Buying touchProd1 leaves touchProd2 locked but opens WeaponAALv2, whose new
			// annotation mark shows.
			Assert.Equal(2, DM.itemStatus["touchProd2"]);
			Assert.True(Cell("touchProd2", "Lock").activeSelf);
			Assert.Equal(1, DM.itemStatus["WeaponAALv2"]);
			GameObject mark = Cell("WeaponAALv2", "BG/Annotation");
			Assert.True(mark.activeSelf);
			Assert.True(mark.GetComponent<Renderer>().enabled);
			// On its own cell's corner (1 x 1 from the BG's top-left), in front of the icon.
			Vector3 d = mark.transform.position - Cell("WeaponAALv2", "BG").transform.position;
			Assert.True(d.x > 0.5f && d.x < 1f && d.y < 0 && d.y > -0.5f && mark.transform.position.z < Cell("WeaponAALv2", "Icon").transform.position.z);
			Run.Tap("WeaponAALv2/BG");
			Assert.Equal("スプレー置き場", Run.Text("Popup/Title"));
			Assert.Equal("false", DM.itemAnnotation["WeaponAALv2"]);
			Assert.False(mark.activeSelf);
			Assert.Empty(Player.Errors);
		}
	}
	static void TapWeapon (string key) {
		// The press must land on the weapon's Button child, not on the cell behind it.
		Assert.Equal("Button", Player.Tap(key + "/Button"));
		Player.RunSeconds(0.5f);
	}

	[Fact]
	public void WeaponPopupBuysUpToTheLimit () {
		using (GameServer.Server server = Boot.StartServer()) {
			Run.StartInMain(server);
			Run.Tap("PurchaseButton", 1.5f);
			Assert.True(Player.Drag(300));
			Player.RunSeconds(1f);
			TapWeapon("WeaponAA");
			Assert.Equal("虫よけスプレー", Run.Text("Popup/Title"));
			Assert.StartsWith("必要コスト:100\n個数:0\n所持制限:3\n", Run.Text("Popup/Explain"));
			int shakes = Shakes();
			Run.Tap("Popup/bt_buy");
			Assert.Equal(shakes + 1, Shakes());
			Assert.Equal(0, DM.weaponNum["WeaponAA"]);
			DM.Prod = 1000;
			Run.Tap("Popup/bt_buy");
			Assert.Equal(900m, decimal.Round(DM.Prod));
			Assert.StartsWith("必要コスト:150\n個数:1\n", Run.Text("Popup/Explain"));
			Assert.Equal("×1\n", Run.Text("WeaponAA/Num"));
			Run.Tap("Popup/bt_buy");
			Run.Tap("Popup/bt_buy");
			Assert.Equal(3, DM.weaponNum["WeaponAA"]);
			// Each purchase raises the cost by half, rounded for display: 100, 150, 225, then
			// 337.5 shown as 338.
			Assert.StartsWith("必要コスト:338\n個数:3\n", Run.Text("Popup/Explain"));
			decimal prod = DM.Prod;
			Run.Tap("Popup/bt_buy");
			Assert.Equal(shakes + 2, Shakes());
			Assert.Equal(3, DM.weaponNum["WeaponAA"]);
			// At the limit of 3, a buy shakes the popup, keeps Prod and the count, and logs the
			// limit message.
			Assert.Equal(prod, DM.Prod);
			Assert.Contains("保持制限に引っ掛かっています", Run.Log());
			Run.Tap("Popup/bt_close");
			Assert.False(Run.PopupOpen());
			Assert.Empty(Player.Errors);
		}
	}

	[Fact]
	public void WeaponLimitIsTheTablesUntilTheLimitItemRaisesIt () {
		using (GameServer.Server server = Boot.StartServer()) {
			Run.StartInMain(server);
			DM.itemStatus["WeaponAALv2"] = 1;
			DM.weaponNum["WeaponAA"] = 3;
			DM.Prod = 10000;
			Run.Tap("PurchaseButton", 1.5f);
			// The shown limit is the table's 3 while weaponLimit still holds 0.
			Assert.Equal("最大:3個\n", Run.Text("WeaponAA/Limit"));
			Run.Tap("WeaponAALv2/BG");
			Run.Tap("Popup/bt_buy");
			Assert.Equal(5, DM.weaponLimit["WeaponAA"]);
			// The item raises only WeaponAA's limit, to 5; WeaponAB keeps 0.
			Assert.Equal(0, DM.weaponLimit["WeaponAB"]);
			Player.Step();
			Assert.Equal("最大:5個\n", Run.Text("WeaponAA/Limit"));
			Assert.True(Player.Drag(300));
			Player.RunSeconds(1f);
			TapWeapon("WeaponAA");
			Assert.Contains("所持制限:5", Run.Text("Popup/Explain"));
			Run.Tap("Popup/bt_buy");
			// With 3 owned, the raised limit lets a fourth be bought.
			Assert.Equal(4, DM.weaponNum["WeaponAA"]);
			Assert.Empty(Player.Errors);
		}
	}
}
