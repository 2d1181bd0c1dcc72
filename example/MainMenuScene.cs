// Part of the example, a stand-in for the host (Unity's scenes, prefabs and player loop): it builds the scenes in code and runs the game.
using System.Collections.Generic;
using UnityEngine;

namespace Example
{
	// The MainMenu scene: the menu (rank, free points, Resume / New game / Upgrades / Achievements /
	// More games), the upgrades and achievements screens, the exit and rate dialogs, the loading screen,
	// the achievements and the UI sounds. MainMenu.Start shows the menu (or the rate dialog).
	public static class MainMenuScene
	{
		#region Values (stated once)

		// The battle rank (0-based, as Player.battleRank) at which the rate dialog shows, once.
		private const int RATE_APP_BATTLE_RANK = 3;
		// Rows of the achievements screen (the controller has fewer: the rest hide).
		private const int ACHIEVEMENT_VIEWS = 6;
		private const float ROW_HEIGHT = 70f;

		private static readonly string[] UPGRADES = { "Damage", "Armor", "Ammo", "Income", "Resources", "Intelligence" };

		#endregion

		public static void Build()
		{
			UIController controller = UiKit.Controller("UI");
			Transform root = controller.transform;
			// The menu hears through the UI camera (the map through its game camera); MainMenu applies the sound setting.
			controller.uiCamera.gameObject.AddComponent<AudioListener>();
			UiKit.Part<QualityConfigure>("QualityConfigure", root);

			MainMenu menu = UiKit.AddScreen<MainMenu>("MainMenu", controller, true);
			menu.rateAppBattleRank = RATE_APP_BATTLE_RANK;
			UiKit.Label("Title", menu.transform, 0f, 270f, "Binary Wars");
			menu.rankLabel = UiKit.Label("Rank", menu.transform, -420f, 270f);
			menu.pointsLabel = UiKit.Label("Points", menu.transform, 420f, 270f);
			menu.resumeGameButton = UiKit.Button("Resume", menu.transform, 0f, 150f, "Resume");
			menu.newGameButton = UiKit.Button("NewGame", menu.transform, 0f, 70f, "New game");
			menu.upgradesButton = UiKit.Button("Upgrades", menu.transform, 0f, -10f, "Upgrades");
			menu.achievementButton = UiKit.Button("Achievements", menu.transform, 0f, -90f, "Achievements");
			menu.moreGamesButton = UiKit.Button("MoreGames", menu.transform, 0f, -170f, "More games");

			menu.upgradesScreen = BuildUpgradesScreen(controller);
			menu.achievementsScreen = BuildAchievementsScreen(controller);
			menu.exitDialog = UiKit.Dialog("ExitDialog", controller, "Exit the game?", "Exit", "Cancel");
			menu.rateDialog = UiKit.Dialog("RateDialog", controller, "Do you like the game? Rate it!", "Rate", "Later");
			menu.loadingScreen = UiKit.Loading(controller);

			UiKit.Achievements(root);

			BuildSounds(root, menu);
		}

		private static UpgradesScreen BuildUpgradesScreen(UIController controller)
		{
			UpgradesScreen screen = UiKit.AddScreen<UpgradesScreen>("UpgradesScreen", controller, false);
			Transform t = screen.transform;
			UiKit.Label("Title", t, 0f, 270f, "Upgrades");
			screen.pointsLabel = UiKit.Label("Points", t, 0f, 220f);
			screen.closeButton = UiKit.Button("Close", t, 470f, 270f, "Close", UiKit.SMALL_BUTTON_SIZE);

			UIText[] levels = new UIText[UPGRADES.Length];
			UIButton[] buttons = new UIButton[UPGRADES.Length];
			for (int i = 0; i < UPGRADES.Length; i++) {
				float y = 140f - i * ROW_HEIGHT;
				UiKit.Label(UPGRADES[i], t, -300f, y, UPGRADES[i]);
				levels[i] = UiKit.Label(UPGRADES[i] + "Level", t, 0f, y);
				buttons[i] = UiKit.Button(UPGRADES[i] + "Upgrade", t, 300f, y, "Upgrade", UiKit.SMALL_BUTTON_SIZE);
			}
			screen.damageLevelLabel = levels[0];
			screen.armorLevelLabel = levels[1];
			screen.ammoLevelLabel = levels[2];
			screen.incomeLevelLabel = levels[3];
			screen.resourcesLevelLabel = levels[4];
			screen.intelligenceLevelLabel = levels[5];
			screen.damageButton = buttons[0];
			screen.armorButton = buttons[1];
			screen.ammoButton = buttons[2];
			screen.incomeButton = buttons[3];
			screen.resourcesButton = buttons[4];
			screen.intelligenceButton = buttons[5];
			return screen;
		}

		private static AchievementsScreen BuildAchievementsScreen(UIController controller)
		{
			AchievementsScreen screen = UiKit.AddScreen<AchievementsScreen>("AchievementsScreen", controller, false);
			Transform t = screen.transform;
			UiKit.Label("Title", t, 0f, 270f, "Achievements");
			screen.closeButton = UiKit.Button("Close", t, 470f, 270f, "Close", UiKit.SMALL_BUTTON_SIZE);
			screen.achievementViews = new AchievementView[ACHIEVEMENT_VIEWS];
			for (int i = 0; i < ACHIEVEMENT_VIEWS; i++) {
				AchievementView view = UiKit.Element<AchievementView>("Achievement" + i, t, 0f, 180f - i * ROW_HEIGHT);
				view.iconView = UiKit.Indicator("Icon", view.transform, -360f, 0f, "[ ]", "[done]");
				view.textLabel = UiKit.Label("Description", view.transform, 0f, 0f);
				screen.achievementViews[i] = view;
			}
			return screen;
		}

		// Clicks of every button, dialogs opening and closing.
		private static void BuildSounds(Transform root, MainMenu menu)
		{
			UiKit.Sounds(root, root.GetComponentsInChildren<UIButton>(true), "Dialog",
				new UIScreen[] { menu.exitDialog, menu.rateDialog, menu.upgradesScreen, menu.achievementsScreen });
		}
	}
}
