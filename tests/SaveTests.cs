using System.Linq;
using Example;
using UnityEngine;
using UnityHost;
using Xunit;

// Job 18: save after a completed phase, resume on a restart.
public class SaveTests
{
	// Job 18: what the game held when the last phase was completed is written when the app goes to the
	// background; after a restart, Resume brings back the map, resources, structures and constructions,
	// statistics and camera.
	[Fact]
	public void ResumeRestoresTheGameAsItWasAtTheLastCompletedPhase()
	{
		string prefs = App.NewGame(App.TutorialDone);
		App.StopOil();
		Turret cannon = App.Build<Turret>("CannonTurret", new Vector3(5f, 0f, 5f));
		cannon.Hit(new Damage(cannon.health / 2f));
		MainBase mainBase = App.Scenario.mainBase;
		mainBase.Upgrade();
		mainBase.Hit(new Damage(mainBase.health / 2f));   // its health rate comes back at its level
		App.Prefab<Construction>("StorageConstruction").Instantiate<Construction>(new Vector3(-6f, 0f, -6f), Quaternion.identity).Init();
		App.Side.Income(77);
		MapWorld.dynamicCamera.MoveTo(new Vector3(10f, 0f, -5f), false);
		Assert.True(App.Until(() => App.Scenario.activePhase != null, 31f));
		App.Scenario.activePhase.Complete();

		Map map = App.Scenario.map;
		string[] tiles = map.mapGenerator.tilesMap.Select(t => t.name).ToArray();
		string[] points = map.resourcesPoints.Select(p => p.id + ":" + p.resources + " " + p.position).ToArray();
		string[] structures = Describe();
		ScenarioStatistics statistics = App.Scenario.statistics;
		int[] numbers = { App.Side.resources, statistics.resources, statistics.buildings, statistics.targets };
		App.Side.Income(1000);   // after the save: lost
		MapWorld.dynamicCamera.MoveTo(new Vector3(-30f, 0f, 20f), false);
		Driver.Pause(true);

		App.Start(prefs);
		MainMenu menu = UIController.Find<MainMenu>();
		Assert.False(menu.resumeGameButton.disable);
		App.Tap(menu.resumeGameButton);
		Assert.Equal(Scenes.MAP, Host.loadedScene);
		map = App.Scenario.map;
		statistics = App.Scenario.statistics;
		Assert.Equal(tiles, map.mapGenerator.tilesMap.Select(t => t.name));
		Assert.Equal(structures, Describe());
		Assert.Equal(numbers, new[] { App.Side.resources, statistics.resources, statistics.buildings, statistics.targets });
		Assert.Equal(1, App.Scenario.phaseIndex);
		Assert.Equal("1/10", App.Hud.playerInfoBar.progressLabel.text);
		App.Near(new Vector3(10f, 0f, -5f), MapWorld.dynamicCamera.position);
		OilTower tower = App.One<OilTower>();
		Assert.Same(tower, tower.resourcesPoint.tower);
		// The resource points where they were (the tower on its own).
		Assert.Equal(points, map.resourcesPoints.Select(p => p.id + ":" + p.resources + " " + p.position));
		App.Near(tower.resourcesPoint.position, tower.position);
	}

	// The player's structures and constructions: kind, place, health.
	private static string[] Describe()
	{
		return App.Side.elements.OfType<Target>().Where(t => t is Structure || t is Construction)
			.Select(t => t.GetType().Name + " " + t.name.Replace("(Clone)", "") + " " + t.position + " " + t.heathRate.ToString("0.00"))
			.OrderBy(s => s, System.StringComparer.Ordinal).ToArray();
	}
}
