using System.Collections.Generic;
using System.Linq;
using Example;
using UnityEngine;
using UnityHost;
using Xunit;

// Jobs 9, 15, 16, 17, 19, 20: camera, pause menu, game over, tutorial, sounds, status bars.
public class ScreenTests
{
	// Job 9: a drag pans the camera, a pinch zooms it, its border stops it; a minimap tap sends it
	// there, or to the alert tapped on the minimap.
	[Fact]
	public void CameraPansZoomsStopsAtItsBorderAndFollowsMinimapTaps()
	{
		App.NewGame();
		DynamicCamera rig = MapWorld.dynamicCamera;
		Vector3 start = rig.position;
		Driver.Drag(700f, 400f, 500f, 400f);
		Assert.True(rig.position.x > start.x + 3f);
		Assert.Equal(start.z, rig.position.z, 1);

		float height = MapWorld.gameCamera.transform.localPosition.y;
		Driver.Pinch(200f);
		Assert.True(MapWorld.gameCamera.transform.localPosition.y < height);
		Driver.Pinch(-300f);
		Assert.True(MapWorld.gameCamera.transform.localPosition.y > height);

		CameraBorder border = App.One<CameraBorder>();
		for (int i = 0; i < 12; i++) {
			Driver.Drag(1000f, 300f, 100f, 300f);
		}
		Driver.Wait(2f);
		Assert.Equal(border.width / 2f, rig.position.x, 2);

		// Minimap taps: a quarter of the view up and right, then the alert of a wave far to the left.
		MiniMapView view = App.Hud.miniMapView;
		rig.MoveTo(Vector3.zero, false);
		App.Tap(App.Ui(view) + view.size / 4f);
		Driver.Wait(1f);
		App.Near(new Vector3(25f, 0f, 25f), rig.position, 0.5f);

		rig.MoveTo(Vector3.zero, false);
		Wave wave = App.Scenario.phasePrefab.wavePrefab.Instantiate(new Vector3(-80f, 0f, 0f), Quaternion.identity);
		wave.Init(new List<Unit> { MapWorld.units[1] }, new List<Vector3> { new Vector3(-80f, 0f, 0f) }, Vector3.right, 0f);
		Host.Step();
		MiniMapAlert alert = App.One<MiniMapAlertSystem>().alerts.Single();
		Assert.True(alert.visible);
		Vector3 local = alert.localPosition, target = wave.position;
		App.Tap(App.Ui(view) + new Vector2(local.x * view.size.x, local.z * view.size.y) / (2f * MapWorld.playerController.miniMapSize));
		Driver.Wait(1f);
		App.Near(target, rig.position, 0.5f);
	}

	// Job 15: pause (button or Escape) stops the game, resume (button or Escape) goes on, the sound
	// toggle mutes, surrender ends the scenario.
	[Fact]
	public void PauseMenuPausesResumesTogglesSoundAndSurrenders()
	{
		App.NewGame(App.TutorialDone);
		HUD hud = App.Hud;
		PauseMenuScreen pause = hud.pauseMenuScreen;
		App.Tap(hud.pauseButton);
		Assert.True(pause.show);
		Assert.Equal(0f, Time.timeScale);
		string timer = hud.playerInfoBar.timerLabel.text;
		Driver.Wait(3f);
		Assert.Equal(timer, hud.playerInfoBar.timerLabel.text);

		Driver.Key("Escape");
		Assert.False(pause.show);
		Assert.True(hud.show);
		Assert.Equal(1f, Time.timeScale);
		Driver.Key("Escape");
		Assert.True(pause.show);

		App.Tap(pause.soundButton);
		Assert.False(Game.sound);
		Assert.Equal(0f, AudioListener.volume);
		Assert.Equal(1, ((UIIndicatorButtonView)pause.soundButton.view).indicator.state);
		App.Tap(pause.resumeButton);
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal(0f, AudioListener.volume);

		App.Tap(hud.pauseButton);
		App.Tap(pause.exitButton);
		Assert.True(App.Scenario.finished);
		Assert.False(hud.show);
		Assert.False(Scenario.inProgress);
		Assert.True(App.Until(() => hud.gameOverScreen.show, 2.1f));
	}

	// Job 16: the game-over screen shows the battle's numbers and moves the rank bar by the experience
	// earned; Exit goes back to the main menu with the new rank.
	[Fact]
	public void GameOverShowsTheStatisticsAndTheRankExperienceThenExits()
	{
		App.NewGame(() => { App.TutorialDone(); Player.exp = 1.5f; });
		App.StopOil();
		App.Side.Income(40);
		App.Build<Turret>("CannonTurret", new Vector3(5f, 0f, 5f));
		App.Enemy<Tank>(new Vector3(10f, 0f, 10f)).Hit(new Damage(1000f));
		App.Enemy<Soldier>(new Vector3(-10f, 0f, 10f)).Hit(new Damage(1000f));
		Assert.True(App.Until(() => App.Scenario.activePhase != null, 31f));
		App.Scenario.activePhase.Complete();   // progress 0.1: 1 experience point

		App.Scenario.mainBase.Hit(new Damage(100000f));
		GameOverScreen screen = App.Hud.gameOverScreen;
		Assert.True(App.Until(() => screen.show, 2.1f));
		Assert.Equal(0f, Time.timeScale);
		Assert.Equal("00001", screen.structuresLabel.text);
		Assert.Equal("00040", screen.resourcesLabel.text);
		Assert.Equal("00002", screen.unitsLabel.text);
		Assert.Equal("2", screen.battleRankBar.rankLabel.text);
		Assert.Equal(0.5f, screen.battleRankBar.progressBar.progress, 2);
		Assert.Equal(2.5f, Player.exp, 3);
		Driver.Wait(3f);
		Assert.Equal("3", screen.battleRankBar.rankLabel.text);
		Assert.Equal(0.5f, screen.battleRankBar.progressBar.progress, 1);

		App.Tap(screen.exitButton);
		Assert.Equal(Scenes.MAIN_MENU, Host.loadedScene);
		MainMenu menu = UIController.Find<MainMenu>();
		Assert.Equal("Rank 3", menu.rankLabel.text);
		Assert.True(menu.resumeGameButton.disable);
	}

	// Job 17: a tutorial stage's information screen pauses the game; Done resumes it, and the stage is
	// not shown again; the next stage comes after the first completed phase.
	[Fact]
	public void TutorialInformationPausesTheGameUntilDone()
	{
		App.NewGame();
		InformationScreen info = App.Hud.informationScreen;
		Assert.True(App.Until(() => info.show, 32f));
		Assert.Equal(0f, Time.timeScale);
		Assert.Equal("To defend your base you should construct battle turrets.", info.bars[0].textLabel.text);
		Assert.Equal(1, PlayerPrefs.GetInt("tutorial.stage.TutorialTurrets.completed"));
		float cooldown = App.Scenario.activePhase.cooldown;
		Driver.Wait(2f);
		Assert.Equal(cooldown, App.Scenario.activePhase.cooldown);

		App.Tap(info.doneButton);
		Assert.False(info.show);
		Assert.True(App.Hud.show);
		Assert.Equal(1f, Time.timeScale);
		Assert.Contains("Snapshot: Battle", Host.printed);

		App.Scenario.activePhase.Complete();
		Assert.True(App.Until(() => info.show, 5f));
		Assert.StartsWith("The turrets have a limited amount of ammo", info.bars[0].textLabel.text);
	}

	// Job 19: the themes follow the game (menu, game, battle, pause), the game's sounds play where things
	// happen, the UI's sounds on clicks, screens and the action bar; the sound manager lives on.
	[Fact]
	public void SoundThemesEffectsAndUiSoundsFollowTheGame()
	{
		App.Start(null, App.TutorialDone);
		Assert.Equal(new[] { "Snapshot: Menu" }, Host.printed);
		SoundManager sounds = App.One<SoundManager>();
		App.Tap(App.Button("NewGame"));
		Assert.Equal(new[] { "Snapshot: Menu", "Sound: ButtonClick", "Snapshot: Game" }, Host.printed);

		Host.printed.Clear();
		App.DragTo(0, new Vector3(5f, 0f, 5f));
		Construction construction = App.One<Construction>();
		Assert.Contains(sounds.soundSnapshots, s => s.audioSource.clip != null && s.audioSource.clip.name == "StartConstruction" && s.position == construction.position);
		App.Side.resources = 1000;
		App.TapWorld(App.Scenario.mainBase.pivot);
		App.TapAction(1);   // Upgrade
		Assert.Equal(new[] { "Sound: ActionClick", "Sound: ActionFocus", "Sound: ConstructionUpgarde", "Sound: SelectElement", "Sound: StartConstruction",
			"Sound: SwitchElement" }, Host.printed.OrderBy(l => l, System.StringComparer.Ordinal));
		App.TapWorld(construction.pivot);
		App.TapAction(0);   // Cancel: it explodes
		Assert.Contains("Sound: Explosion", Host.printed);

		// The sounds that the game only switches on, fades or pitches start with their objects.
		Assert.True(App.Until(() => App.Scenario.activePhase != null, 31f));
		Assert.Contains("Snapshot: Battle", Host.printed);
		Assert.Contains("Sound: TruckEngine", Host.printed);
		Assert.Contains("Sound: SandStorm", Host.printed);
		Host.printed.Clear();
		App.Tap(App.Hud.pauseButton);
		Assert.Equal(new[] { "Snapshot: Pause", "Sound: ButtonClick", "Sound: ScreenOpen" }, Host.printed.OrderBy(l => l, System.StringComparer.Ordinal));
		App.Tap(App.Hud.pauseMenuScreen.resumeButton);
		Assert.Equal("Snapshot: Battle", Host.printed.Last());

		App.Build<Turret>("CannonTurret", new Vector3(-5f, 0f, 5f));
		App.Enemy<Tank>(new Vector3(-5f, 0f, 17f));
		App.Enemy<Helicopter>(new Vector3(-5f, 0f, 25f));
		Assert.True(App.Until(() => Host.printed.Contains("Sound: Hit"), 3f));   // the shell's hit
		Assert.Contains("Sound: TankEngine", Host.printed);
		Assert.Contains("Sound: HelicopterEngine", Host.printed);

		// Muted by the pause menu's toggle, nothing is heard, but the themes still change, until it is on again.
		App.Tap(App.Hud.pauseButton);
		App.Tap(App.Hud.pauseMenuScreen.soundButton);
		Host.printed.Clear();
		App.Tap(App.Hud.pauseMenuScreen.resumeButton);
		Driver.Wait(2f);
		Assert.DoesNotContain(Host.printed, l => l.StartsWith("Sound:"));
		Assert.Contains("Snapshot: Battle", Host.printed);
		App.Tap(App.Hud.pauseButton);
		App.Tap(App.Hud.pauseMenuScreen.soundButton);
		App.Tap(App.Hud.pauseMenuScreen.resumeButton);
		Assert.Contains("Sound: ScreenClose", Host.printed);

		Game.LoadMainMenu();
		Driver.Wait(0.1f);
		Assert.Same(sounds, App.One<SoundManager>());
		Assert.Equal("Snapshot: Menu", Host.printed.Last());
	}

	// Job 20: the status bars of structures, constructions and trucks stay over them when the camera
	// moves and when the truck drives, and show their progress.
	[Fact]
	public void StatusBarsFollowTheirOwnersAndTheCamera()
	{
		App.NewGame();
		App.DragTo(0, new Vector3(-5f, 0f, 5f));
		Construction construction = App.One<Construction>();
		OilTower tower = App.One<OilTower>();
		Assert.True(App.Until(() => tower.truck != null, 1f));
		Driver.Drag(600f, 300f, 500f, 250f);
		Driver.Wait(6f);   // the truck is loaded and on its way

		Truck truck = tower.truck;
		Assert.True(truck.movement.isMoving);
		UIStatusBar[] bars = App.All<UIStatusBar>();
		AssertOver(bars.OfType<UIStructureStatusBar>().Single(b => b.structure == App.Scenario.mainBase), App.Scenario.mainBase.pivot);
		UIConstructionStatusBar constructionBar = bars.OfType<UIConstructionStatusBar>().Single();
		AssertOver(constructionBar, construction.pivot);
		UITruckStatusBar truckBar = bars.OfType<UITruckStatusBar>().Single();
		AssertOver(truckBar, truck.pivot);
		Assert.Equal(1f, truckBar.progressBars[0].progress);
		float progress = constructionBar.progressBars[0].progress;
		Driver.Wait(1f);
		AssertOver(truckBar, truck.pivot);
		Assert.InRange(constructionBar.progressBars[0].progress - progress, 0.04f, 0.11f);   // 10 s, or 20 in a storm

		// Under the health, the oil tower shows the oil left, the main base its level, a turret its ammo.
		Assert.InRange(bars.OfType<UIStructureStatusBar>().Single(b => b.structure == tower).progressBars[1].progress, 0.5f, 0.99f);
		UIStructureStatusBar baseBar = bars.OfType<UIStructureStatusBar>().Single(b => b.structure == App.Scenario.mainBase);
		Assert.Equal(0f, baseBar.progressBars[1].progress);
		App.Side.resources = 1000;
		App.TapWorld(App.Scenario.mainBase.pivot);
		App.TapAction(1);   // Upgrade
		Assert.Equal(1f / 3f, baseBar.progressBars[1].progress, 3);
		Turret turret = App.Build<Turret>("CannonTurret", new Vector3(5f, 0f, -5f));
		Tank tank = App.Enemy<Tank>(new Vector3(5f, 0f, 7f));
		Assert.True(App.Until(() => tank.injury > 0f, 3f));
		Assert.Equal((float)turret.ammo / turret.maxAmmo, App.All<UIStructureStatusBar>().Single(b => b.structure == turret).progressBars[1].progress);
		Assert.True(turret.ammo < turret.maxAmmo);
	}

	private static void AssertOver(UIStatusBar bar, Vector3 pivot)
	{
		Assert.True((App.Ui(bar) - App.World(pivot)).magnitude < 1f, bar.name + " at " + App.Ui(bar) + ", its owner at " + App.World(pivot));
	}
}
