/*
 * Plays the game through taps and drags to check the story's cuts, the tutorial's step gating and
 * saving, moving between screens with their scroll limits and the back key, and the status
 * character's growth. Each test starts a game server in a using block, launches the game with
 * Run.Start or Run.StartInMain, and ends by asserting that Player.Errors is empty. Tap refuses to
 * press anything off screen, and Saved and Lead read tutorial progress from disk and from App so
 * the two can be compared step by step.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;
using App = SylaRiaFramework.App;

// The story, the tutorial and its gates, moving around and the status character, played by taps and drags.
public class NavigationTests {

	// A player taps what is on screen, and the press must land on it.
	static void Tap (string path, float wait = 0.5f) {
		GameObject go = GameObject.Find(path);
		Assert.True(go != null, "no " + path);
		BoxCollider2D box = go.GetComponent<BoxCollider2D>();
		// The press point is the collider's centre: its offset scaled by the object's world scale,
		// added to its position; with no BoxCollider2D the position alone is used.
		Vector3 p = go.transform.position + (box != null ? Vector3.Scale(box.offset, go.transform.lossyScale) : Vector3.zero);
		// The point must be within 4.44 units of the camera's height and 2.5 of the centre line;
		// e.g. a button at y -5 fails with the camera at 0 and passes with it at -2, being 3 away.
		Assert.True(Math.Abs(p.y - CamY()) < 4.44f && Math.Abs(p.x) < 2.5f, path + " is off screen");
		Run.Tap(path, wait);
	}

	static void Drag (float dy) { Player.Drag(dy); Player.RunSeconds(0.5f); }
	static float CamY () { return Camera.main.transform.position.y; }
	static string Screen () { return SceneCreator.Instance.nowScene.name; }
	static int Saved () {
		// Counts the tutorial flags written as true to memorizer.tsv in the data folder, so tests
		// can compare what is on disk with App.tutorial_num.
		return Regex.Matches(File.ReadAllText(Path.Combine(Application.persistentDataPath, "memorizer.tsv")), "isTutorial\\d+\ttrue").Count;
	}
	/// <summary>
	/// Joins the step number with the popup title, or with - when no popup is open, so a change of
	/// either gives a new string.
	/// </summary>
	static string Lead () { return App.tutorial_num + (App.tutorialPopup != null ? Run.Text("TutorialPopup/Title") : "-"); }
	static void FirstRunToTutorial () {
		Tap("bt_story_skip");
		// Skipping the first run's story must bring the first tutorial popup within 5 seconds.
		Assert.True(Player.RunUntil(() => App.tutorialPopup != null, 5f));
		Player.RunSeconds(0.5f);
	}

	[Fact]
	public void StoryCutsScrollByDragAndAStoryItemPlaysItsStory () {
		using (GameServer.Server server = Boot.StartServer()) {
			Run.Start(server, Boot.NewDir(), false);
			SpriteRenderer cut = GameObject.Find("cut").GetComponent<SpriteRenderer>();
			Sprite shown = cut.sprite;
			int cuts = 1;
			// Drags until the scene leaves Story or 30 drags are made; a sprite change only counts
			// while the scene is still Story, so the change on leaving is not taken for a cut.
			for (int i = 0; i < 30 && Application.loadedLevelName == "Story"; i++) {
				Player.Drag(100);
				if (Application.loadedLevelName == "Story" && cut.sprite != shown) { cuts++; shown = cut.sprite; }
			}
			Assert.Equal(3, cuts);
			Assert.True(Player.RunUntil(() => App.tutorialPopup != null, 5f));
			Assert.Equal("ProdScene", Screen());

			Run.StartInMain(server);
			DataManager DM = DataManager.Instance;
			DM.itemStatus["AutoProd0UP1"] = 0;
			DM.Prod = 80;
			Tap("PurchaseButton");
			Tap("story1/BG");
			Assert.Equal("ひみつの物語", Run.Text("Popup/Title"));
			Tap("Popup/bt_buy");
			Assert.Equal("Story", Application.loadedLevelName);
			Assert.Equal(30m, DM.Prod);
			Assert.NotNull(GameObject.Find("cut").GetComponent<SpriteRenderer>().sprite);
			Tap("bt_story_skip", 1f);
			Assert.Equal("Main", Application.loadedLevelName);
			Assert.Equal("ProdScene", Screen());
			Assert.Equal(0, DM.itemStatus["story1"]);
			Assert.Empty(Player.Errors);
		}
	}

	// Every tap of a first run's tutorial after story 0; "drag" scrolls to what is below.
	const string Play = "bt_tutorial Food*15 bt_tutorial drag250 AddAutoProd0 bt_buy bt_tutorial bt_tutorial PurchaseButton bt_tutorial "
		+ "AutoProd0UP1/BG bt_buy bt_tutorial ProdButton bt_tutorial drag250 AddAutoProd0 bt_buy*19 bt_tutorial PurchaseButton bt_tutorial "
		+ "AutoProd0UP2/BG bt_buy bt_tutorial ProdButton bt_tutorial bt_waiting bt_tutorial StatusButton bt_tutorial bt_tutorial "
		+ "ProdButton bt_tutorial EnemyManager/doku1 bt_tutorial PurchaseButton bt_tutorial drag200 WeaponAA/Button bt_buy bt_tutorial";

	[Fact]
	public void TutorialLeadsStepByStepAndAnUnfinishedOneRestartsWiped () {
		using (GameServer.Server server = Boot.StartServer()) {
			string dir = Boot.NewDir();
			Run.Start(server, dir, false);
			FirstRunToTutorial();
			Tap("bt_tutorial");
			for (int i = 0; i < 5; i++) Tap("ProdScene/TouchProd/Food", 0.1f);
			// Lets time pass so the step and the five touches are written to memorizer.tsv before
			// it is read.
			Player.RunSeconds(1.1f);
			Assert.Equal(2, Saved());
			Assert.Contains("touch\t5", File.ReadAllText(Path.Combine(dir, "memorizer.tsv")));

			// Restarting in the same folder with the tutorial unfinished goes back to the story
			// with no flags saved and the touch count at 0.
			Run.Start(server, dir, false);
			DataManager DM = DataManager.Instance;
			Assert.Equal("Story", Application.loadedLevelName);
			Assert.Equal(0, Saved());
			Assert.Equal(0, DM.touch);
			FirstRunToTutorial();
			foreach (string word in Play.Split(' ')) {
				string[] w = word.Split('*');
				// A word such as Food*15 repeats 15 times and a word without * runs once; drag
				// words scroll by the number after drag and skip every check.
				for (int n = w.Length > 1 ? int.Parse(w[1]) : 1; n > 0; n--) {
					string before = Lead();
					if (w[0].StartsWith("drag")) { Drag(float.Parse(w[0].Substring(4))); continue; }
					Tap(w[0] == "Food" ? "ProdScene/TouchProd/Food" : w[0] == "bt_buy" ? "Popup/bt_buy" : w[0], w[0] == "Food" ? 0.1f : 0.5f);
					// Each step is saved as it is reached: after every tap the count of saved true
					// flags equals the current step number.
					Assert.Equal(App.tutorial_num, Saved());
					if (App.tutorialPopup != null)
						Assert.Equal(DM.tableSomething["Tutorial" + App.tutorial_num][1], Run.Text("TutorialPopup/Title"));
					// Something must show the player where to go next: a popup, an arrow, the
					// doku1 explanation, or the end of the tutorial.
					Assert.True(App.tutorialPopup != null || App.arrow != null || GameObject.Find("doku1/Explain18") != null || App.tutorial_num == App.MAX_TUTORIAL, word + " led nowhere at " + App.tutorial_num);
					// Only food and buy taps may leave step and popup unchanged, since several of
					// them are needed for one step.
					Assert.True(w[0] == "Food" || w[0] == "bt_buy" || Lead() != before, word + " did not lead on");
				}
			}
			Assert.Equal(App.MAX_TUTORIAL, Saved());
			Assert.True(Array.TrueForAll(App.isTutorial, b => b));
			Tap("ProdButton");
			Drag(400);
			Tap("AddAutoProd1");
			Assert.Equal("?????", Run.Text("Popup/Title"));
			Assert.Empty(Player.Errors);
		}
	}

	[Fact]
	public void TutorialIgnoresButtonsOutsideItsStep () {
		using (GameServer.Server server = Boot.StartServer()) {
			Run.Start(server, Boot.NewDir(), false);
			FirstRunToTutorial();
			// The popup takes the taps behind it, so food taps under it count no touch.
			for (int i = 0; i < 16; i++) Assert.Equal("Filter", Player.Tap("ProdScene/TouchProd/Food"));
			Tap("bt_tutorial");
			// These buttons are outside the current step, so the screen stays ProdScene, no popup
			// opens and the step stays 2.
			Tap("PurchaseButton");
			Tap("StatusButton");
			Assert.Equal("ProdScene", Screen());
			Drag(400);
			Tap("AddAutoProd0");
			Tap("AddAutoProd1");
			Assert.False(Run.PopupOpen());
			Assert.Equal(2, App.tutorial_num);
			for (int i = 0; i < 15; i++) Tap("ProdScene/TouchProd/Food", 0.1f);
			Assert.Equal("2アウトソーシング", Lead());
			Assert.Equal(15, DataManager.Instance.touch);
			Tap("bt_tutorial");
			Tap("AddAutoProd0");
			Assert.True(Run.PopupOpen());
			// Closing is refused while the step waits for the buy, so the popup stays open.
			Tap("Popup/bt_close");
			Assert.True(Run.PopupOpen());
			Tap("Popup/bt_buy");
			Tap("bt_tutorial");
			Tap("bt_tutorial");
			Tap("PurchaseButton");
			Tap("bt_tutorial");
			Assert.Equal(11, App.tutorial_num);
			Tap("touchProd1/BG");
			Tap("ProdButton");
			Tap("StatusButton");
			Assert.False(Run.PopupOpen());
			Assert.Equal("PurchaseScene", Screen());
			Tap("AutoProd0UP1/BG");
			Tap("Popup/bt_close");
			Assert.True(Run.PopupOpen());
			Assert.Equal(12, App.tutorial_num);
			Assert.Empty(Player.Errors);
		}
	}

	[Fact]
	public void MenuOpensScreensWithTheirScrollLimitsAndBackReturnsToProduction () {
		using (GameServer.Server server = Boot.StartServer()) {
			Run.StartInMain(server);
			Tap("PurchaseButton");
			Assert.Equal("PurchaseScene", Screen());
			Drag(1500);
			Assert.Equal(-2.15f, CamY(), 3);
			Drag(-1500);
			Assert.Equal(0f, CamY(), 3);
			Tap("StatusButton");
			Assert.Equal("StatusScene", Screen());
			Drag(1500);
			Assert.Equal(-6f, CamY(), 3);
			// Splitting the log on the phrase gives one piece more than its occurrences, so
			// comparing lengths counts only newly logged presses: six presses, one logged.
			int backs = Run.Log().Split("Use Back Key").Length;
			Player.Back(6);
			Assert.Equal(backs + 1, Run.Log().Split("Use Back Key").Length);
			Assert.Equal("ProdScene", Screen());
			GameObject prod = SceneCreator.Instance.nowScene;
			Drag(4000);
			Assert.Equal(-28.4f, CamY(), 3);
			Player.Back();
			Assert.Same(prod, SceneCreator.Instance.nowScene);
			Drag(-4000);
			Tap("PurchaseButton");
			Tap("BoostStart");
			Assert.NotNull(GameObject.Find("BoostPopup"));
			Player.Drag(500);
			Assert.Equal(0f, CamY(), 3);
			Tap("BoostPopup/Popup/bt_close");
			Assert.Null(GameObject.Find("BoostPopup"));
			Drag(500);
			Assert.True(CamY() < 0);
			Tap("ProdButton");
			Assert.Equal("ProdScene", Screen());
			Assert.Empty(Player.Errors);
		}
	}

	[Fact]
	public void StatusCharaGrowsLevelsUpWithProdAndTellsItsName () {
		using (GameServer.Server server = Boot.StartServer()) {
			Run.StartInMain(server);
			DataManager DM = DataManager.Instance;
			Tap("StatusButton", 1f);
			Sprite first = GameObject.Find("StatusScene/Chara0").GetComponent<SpriteRenderer>().sprite;
			DM.Prod = 3;
			Player.RunSeconds(0.2f);
			GameObject chara = GameObject.Find("StatusScene/Chara1");
			Assert.NotSame(first, chara.GetComponent<SpriteRenderer>().sprite);
			Assert.Equal(1.3f, chara.transform.localScale.x, 3);
			DM.Prod = 4;
			Player.RunSeconds(0.2f);
			Assert.Equal(1.4f, chara.transform.localScale.x, 3);
			Tap("StatusScene/Chara1");
			Assert.Equal("見習い", Run.Text("Popup/Title"));
			Assert.Equal("\n少し慣れてきた。", Run.Text("Popup/Explain"));
			Tap("Popup/bt_close");
			Assert.False(Run.PopupOpen());
			DM.Prod = 100000;
			Player.RunSeconds(0.5f);
			// Prod 100000 renames the same object to Chara4 and sets charaLevel to 4.
			Assert.Equal("Chara4", chara.name);
			Assert.Equal(4, DM.charaLevel);
			Assert.Empty(Player.Errors);
		}
	}
}
