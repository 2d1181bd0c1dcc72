using System.Linq;
using Example;
using UnityEngine;
using UnityHost;
using Xunit;

// Jobs 1-3: the main menu, the upgrades screen, the achievements.
public class MenuTests
{
	// Job 1: rank and free points, Resume disabled with no game, More games, the rate dialog once at its
	// rank, Escape -> exit dialog -> quit.
	[Fact]
	public void MainMenuShowsRankAndPointsRatesOnceAndQuitsThroughExitDialog()
	{
		string prefs = App.Start(null, () => Player.exp = 3.5f);
		MainMenu menu = UIController.Find<MainMenu>();
		Assert.True(menu.rateDialog.show);
		Assert.False(menu.show);
		App.Tap(menu.rateDialog.confirmButton);
		Assert.Contains("OpenURL https://play.google.com/store/apps/details?id=" + AppStoreController.PACKAGE_NAME, Host.printed);
		Assert.True(menu.show);
		Assert.Equal("Rank 4", menu.rankLabel.text);
		Assert.Equal("Points : 9", menu.pointsLabel.text);
		Assert.True(menu.resumeGameButton.disable);

		App.Tap(menu.moreGamesButton);
		Assert.Contains("OpenURL https://play.google.com/store/apps/developer?id=" + AppStoreController.PUBLISHER_NAME, Host.printed);

		// The rate dialog is not shown again, even at a higher rank.
		PlayerPrefs.Save();
		App.Start(prefs, () => Player.exp = 5f);
		menu = UIController.Find<MainMenu>();
		Assert.True(menu.show);
		Assert.False(menu.rateDialog.show);
		Assert.Equal("Rank 6", menu.rankLabel.text);

		Driver.Key("Escape");
		Assert.True(menu.exitDialog.show);
		Assert.False(Host.quitRequested);
		App.Tap(menu.exitDialog.confirmButton);
		Assert.True(Host.quitRequested);
	}

	// Job 2: six upgrades bought with free points, refused without them or past MAX_LEVEL; the upgrades
	// achievement at level 30.
	[Fact]
	public void UpgradesAreBoughtWithFreePointsAndTheAchievementCompletesAtLevelThirty()
	{
		App.Start(null, () => {
			Player.exp = 29f;   // 87 points
			PlayerPrefs.SetInt("game.rate.completed", 1);
			Player.UpgradeDamageLevel(5);
			Player.UpgradeArmorLevel(5);
			Player.UpgradeAmmoLevel(5);
			Player.UpgradeIncomeLevel(5);
			Player.UpgradeResourcesLevel(3);
			Player.UpgradeIntelligenceLevel(3);   // 72 used, 15 free
		});
		MainMenu menu = UIController.Find<MainMenu>();
		UpgradesScreen screen = menu.upgradesScreen;
		App.Tap(menu.upgradesButton);
		Assert.True(screen.show);
		Assert.Equal("Points : 15", screen.pointsLabel.text);
		Assert.True(screen.damageButton.disable);
		Assert.Equal("5/5", screen.damageLevelLabel.text);

		App.Tap(screen.resourcesButton);     // 4 points
		App.Tap(screen.resourcesButton);     // 5 points
		App.Tap(screen.intelligenceButton);  // 4 points
		Assert.Equal(5, Player.resourcesLevel);
		Assert.Equal(4, Player.intelligenceLevel);
		Assert.Equal("Points : 2", screen.pointsLabel.text);
		Assert.True(screen.intelligenceButton.disable);

		// Refused: not enough points; past the top level.
		App.Tap(screen.intelligenceButton);
		App.Tap(screen.damageButton);
		Assert.Equal(4, Player.intelligenceLevel);
		Assert.Equal(5, Player.damageLevel);
		Assert.Equal(2, Player.GetFreePoints());
		Assert.Equal(0, PlayerPrefs.GetInt("achievement.upgrades"));

		// One more rank: the last level, the achievement and its notification.
		Player.exp = 30f;
		App.Tap(screen.closeButton);
		App.Tap(menu.upgradesButton);
		Host.printed.Clear();
		App.Tap(screen.intelligenceButton);
		Assert.Equal(30, Player.totalLevel);
		Assert.Equal("Points : 0", screen.pointsLabel.text);
		Assert.Equal(1, PlayerPrefs.GetInt("achievement.upgrades"));
		Assert.Contains("Sound: Notification", Host.printed);
	}

	// Job 3: the resources achievement completes when the oil fields run dry and the HUD says so; the
	// progress one with the first completed phase; the menu's screen lists them with their state.
	[Fact]
	public void AchievementsCompleteNotifyAndAreListed()
	{
		string prefs = App.NewGame();
		foreach (ResourcesPoint point in App.Scenario.map.resourcesPoints) {
			point.Extract(point.resources);
		}
		UIGameMessanger messanger = App.Hud.gameMessanger;
		Assert.True(App.Until(() => messanger.show, 6f));
		Assert.Equal("Every oil field drained", messanger.textLabel.text);
		Assert.Equal(1, PlayerPrefs.GetInt("achievement.resources"));

		Assert.True(App.Until(() => App.Scenario.activePhase != null, 31f));
		App.Scenario.activePhase.Complete();
		Assert.Equal(1, PlayerPrefs.GetInt("achievement.phase.1"));
		Assert.Equal(0, PlayerPrefs.GetInt("achievement.phase.5"));

		Game.LoadMainMenu();
		Driver.Wait(0.1f);
		MainMenu menu = UIController.Find<MainMenu>();
		App.Tap(menu.achievementButton);
		AchievementView[] views = menu.achievementsScreen.achievementViews;
		Assert.Equal(new[] { "First wave repelled", "Five waves repelled", "All waves repelled", "Every oil field drained", "Every upgrade at its top level" },
			views.Take(5).Select(v => v.textLabel.text));
		Assert.Equal(new[] { 1, 0, 0, 1, 0 }, views.Take(5).Select(v => v.iconView.state));
		Assert.False(views[5].show);
	}
}
