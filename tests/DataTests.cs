/*
 * Exercises DataManager without the game scenes. StartData points Player at a folder and adds a
 * new DataManager, whose tables and save are already loaded when the call returns. The tests cover
 * table rows, production over time with boost, clamped sums, saving and wiping, Server.GetBind on
 * a written config file, and AutoProdCondition's unlock check.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using SylaRiaFramework;
using Xunit;

public class DataTests {

	static DataManager StartData (string dir) {
		Player.Setup(Player.FindRoot(), dir);
		return new GameObject("DataManager").AddComponent<DataManager>();
	}

	[Fact]
	public void TablesKeepOrderColumnsAndAnswerUnknownKeys () {
		DataManager dm = StartData(Boot.NewDir());
		Assert.True(dm.isLoadedAll);
		Assert.Equal(new[] { "AutoProd0", "AutoProd1", "AutoProd2", "AutoProd3", "AutoProd4" }, dm.tableProd.Keys.ToArray());
		Assert.Equal(new[] { "Chara0", "Chara1", "Chara2", "Chara3", "Chara4" }, dm.tableCharaStatus.Keys.ToArray());
		Assert.Equal(5, dm.tableProdNum);
		Assert.Equal(dm.tableItem.Count, dm.tableItemNum);
		Assert.Equal(15, dm.tableAchivementNum);
		// A first producer keeps its empty need columns.
		Assert.Equal(11, dm.TableProdAt("AutoProd0").Length);
		Assert.Equal(string.Empty, dm.TableProdAt("AutoProd0")[10]);
		Assert.Equal("AutoProd2|AutoProd3", dm.TableProdAt("AutoProd4")[9]);
		Assert.Equal("1", dm.TableItemAt("touchProd0")[4]);
		Assert.Equal("WeaponAA", dm.TableEnemyAt("doku1")[8]);
		Assert.Equal("3", dm.TableWeaponAt("WeaponAA")[5]);
		// An unknown key gives an empty row rather than null or an exception.
		Assert.Empty(dm.TableProdAt("nothing"));
		Assert.Empty(dm.TableItemAt("nothing"));
		Assert.Empty(dm.TableEnemyAt("nothing"));
		Assert.Empty(dm.TableWeaponAt("nothing"));
		for (int i = 0; i < App.MAX_TUTORIAL; i++) {
			// Each tutorial's column 3 must parse as a decimal; a bad cell throws and fails the
			// test.
			decimal.Parse(dm.tableSomething["Tutorial" + i][3]);
		}
		Assert.Equal("Story/story1_3.png", dm.tableSomething["Story1"][3]);
	}

	[Fact]
	public void SpeedProductionAndBoost () {
		DataManager dm = StartData(Boot.NewDir());
		Assert.Equal(0m, dm.Speed);
		dm.autoprodNum["AutoProd0"] = 10;
		dm.autoprodSpeed["AutoProd0"] = 2;
		dm.autoprodNum["AutoProd1"] = 2;
		dm.ResetSpeed();
		// Prod then grows by Speed each second: 4 × 10 s ≈ 40.
		Assert.Equal(4m, dm.Speed);
		Player.RunSeconds(10f);
		Assert.InRange(dm.Prod, 39.9m, 40.1m);
		Assert.Equal(string.Empty, dm.BoostTimer());

		dm.Prod = 0;
		dm.boost = 125;
		dm.boostX = 3;
		// Boost shows as minutes:seconds, so 125 gives "2:05"; with no boost left the timer is an
		// empty string.
		Assert.Equal("2:05", dm.BoostTimer());
		dm.boost = 5;
		Player.RunSeconds(2f);
		// While boost lasts, production runs at Speed × boostX: 4 × 3 × 2 s = 24, and the 5 s
		// boost has 3 s left.
		Assert.InRange(dm.Prod, 23.9m, 24.1m);
		Assert.Equal("0:03", dm.BoostTimer());
		Player.RunSeconds(4f);
		Assert.Equal(0m, dm.boost);
		Assert.Equal(string.Empty, dm.BoostTimer());
		// The remaining 3 s of boost give 36 and the last second at plain speed gives 4, so 24 +
		// 36 + 4 = 64, with boost stopped at 0.
		Assert.InRange(dm.Prod, 63.8m, 64.2m);
	}

	[Fact]
	public void AddAndSubtractStayWithinLimits () {
		DataManager dm = StartData(Boot.NewDir());
		dm.SetAddProd(10m, false);
		// Only the call with true counts a touch.
		dm.SetAddProd(5m, true);
		Assert.Equal(15m, dm.Prod);
		Assert.Equal(1, dm.touch);
		dm.SetSubProd(100m, false);
		Assert.Equal(0m, dm.Prod);
		dm.SetSubEnergy(30f, true);
		Assert.Equal(70f, dm.energy);
		dm.SetAddEnergy(50f);
		Assert.Equal(100f, dm.energy);
		dm.SetSubEnergy(150f, true);
		Assert.Equal(0f, dm.energy);
		dm.Prod = 1234.6m;
		// Rep fills placeholders: Prod becomes a grouped whole number (1234.6 gives "1,235") and
		// Speed shows one decimal.
		Assert.Equal("1,235 / 0.0", dm.Rep("{prod} / {speed}"));
	}

	[Fact]
	public void SaveComesBackAndWipeGivesNewGame () {
		string dir = Boot.NewDir();
		DataManager dm = StartData(dir);
		Assert.Equal(0m, dm.Prod);
		Assert.Equal(100f, dm.energy);
		Assert.Equal("touchProd0", dm.TouchprodName);
		Assert.Equal(3, dm.autoprodStatus["AutoProd4"]);
		Assert.Equal(1m, dm.autoprodSpeed["AutoProd0"]);
		Assert.Equal(-1, dm.itemStatus["story1"]);
		Assert.Equal("false", dm.itemAnnotation["story1"]);
		Assert.Equal(0, dm.weaponLimit["WeaponAA"]);
		Assert.Equal(0, dm.achievement["AutoProd0"]);
		Assert.Equal(1m, dm.boostX);

		dm.SetAddProd(120m, true);
		dm.autoprodNum["AutoProd0"] = 4;
		dm.autoprodSpeed["AutoProd0"] = 2;
		dm.itemStatus["touchProd1"] = 0;
		dm.weaponNum["WeaponAA"] = 2;
		dm.TouchprodName = "touchProd1";
		dm.SetSubEnergy(30f, true);
		dm.ResetSpeed();
		Player.RunSeconds(1.1f);

		dm = StartData(dir);
		// The second manager reads back what the first stored in the same folder, with Prod grown
		// at 0.8 per second for about 1.1 s: 120 + 0.88 ≈ 120.88.
		Assert.InRange(dm.Prod, 120.7m, 121m);
		Assert.Equal(0.8m, dm.Speed);
		Assert.Equal(1, dm.touch);
		Assert.Equal(0, dm.itemStatus["touchProd1"]);
		Assert.Equal(2, dm.weaponNum["WeaponAA"]);
		Assert.Equal("touchProd1", dm.TouchprodName);
		Assert.Equal(70f, dm.energy);

		// As TutorialManager restarts an unfinished tutorial.
		Memorizer.DeleteAll();
		Memorizer.Load();
		dm.LoadSaveData();
		Assert.Equal(0m, dm.Prod);
		Assert.Equal(0, dm.autoprodNum["AutoProd0"]);
		Assert.Equal(0m, dm.Speed);
	}

	[Fact]
	public void GetBindReadsColumnN () {
		Player.Setup(Player.FindRoot(), Boot.NewDir());
		// Each tab-separated line holds a key, then column 1, 2 and so on.
		File.WriteAllText(App.confPath, "boosttime\t300\nshare_text\tnow {prod}\tmore\n");
		Server.SetBind();
		Assert.Equal("300", Server.GetBind("boosttime"));
		Assert.Equal("more", Server.GetBind("share_text", 2));
		// A missing column or an unknown key gives an empty string.
		Assert.Equal(string.Empty, Server.GetBind("boosttime", 2));
		Assert.Equal(string.Empty, Server.GetBind("admode"));
	}

	[Fact]
	public void ProducersUnlockWhenEveryNeedIsMet () {
		DataManager dm = StartData(Boot.NewDir());
		AutoProdCondition c = new GameObject("AutoProdCondition").AddComponent<AutoProdCondition>();
		Player.Step(3);
		string[] keys = dm.TableProdAt("AutoProd4")[9].Split('|');
		int[] nums = dm.TableProdAt("AutoProd4")[10].Split('|').Select(int.Parse).ToArray();
		dm.autoprodNum["AutoProd2"] = 10;
		dm.autoprodNum["AutoProd3"] = 4;
		// With AutoProd3 at 4 the needs in column 10 are not all met, so the status stays locked
		// at 2; at 5 they are, and it becomes 1.
		Assert.Equal(2, c.OnOpenCondition("AutoProd4", 2, keys, nums));
		Assert.Equal(2, dm.autoprodStatus["AutoProd4"]);
		dm.autoprodNum["AutoProd3"] = 5;
		Assert.Equal(1, c.OnOpenCondition("AutoProd4", 2, keys, nums));
		Assert.Equal(1, dm.autoprodStatus["AutoProd4"]);
		// With an empty need list, the given status comes back unchanged: 2 for AutoProd1, 0 for
		// AutoProd0.
		Assert.Equal(2, c.OnOpenCondition("AutoProd1", 2, new[] { string.Empty }, new int[1]));
		Assert.Equal(0, c.OnOpenCondition("AutoProd0", 0, new[] { string.Empty }, new int[1]));
	}
}
