/*
 * Boots the game from Init against an in-process server on a new data folder. With no save, the
 * Story level plays first, and skipping it reaches Main with the first tutorial popup. A save
 * marking every tutorial done goes straight to Main and starts looping BGM0.
 */
using System.IO;
using UnityEngine;
using Xunit;
using App = SylaRiaFramework.App;

public class BootTests {

	[Fact]
	public void FirstRunPlaysStoryZeroThenMainWithTutorialZero () {
		using (GameServer.Server server = Boot.StartServer()) {
			Run.Start(server, Boot.NewDir(), false);
			Assert.Equal("Story", Application.loadedLevelName);
			// The skip tap waits until both Splash and OnAppIndicator are gone, for up to 3
			// seconds of game time.
			Assert.True(Player.RunUntil(() => GameObject.Find("Splash") == null && GameObject.Find("OnAppIndicator") == null, 3f));
			Assert.Equal("bt_story_skip", Player.Tap("bt_story_skip"));
			Assert.True(Player.RunUntil(() => App.tutorialPopup != null, 5f));
			Player.RunSeconds(0.5f);
			Assert.Equal("Main", Application.loadedLevelName);
			Assert.NotNull(GameObject.Find("ProdScene/TouchProd/Food"));
			Assert.Equal("ようこそ", Run.Text("TutorialPopup/Title"));
			Assert.Contains("コミット: 0.0", Run.Text("ProdScene/ProdText"));
			Assert.Empty(Player.Errors);
		}
	}

	[Fact]
	public void LaterRunGoesStraightToMainWithBgm () {
		using (GameServer.Server server = Boot.StartServer()) {
			string dir = Boot.NewDir();
			Run.Start(server, dir, true);
			Player.RunSeconds(2f);
			Assert.Equal("Main", Application.loadedLevelName);
			Assert.NotNull(GameObject.Find("ProdScene"));
			Assert.True(App.tutorialPopup == null);
			Assert.Null(GameObject.Find("Init"));
			Assert.Contains("Audio play BGM0 (loop)", File.ReadAllText(Path.Combine(dir, "log.txt")));
			Assert.Empty(Player.Errors);
		}
	}
}
