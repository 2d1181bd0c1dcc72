using System.Linq;
using Example;
using UnityEngine;
using UnityHost;
using Xunit;

// Jobs 4, 6, 7, 13: the new game's base, building from the action bar, structure actions, sandstorms.
public class BuildingTests
{
	// Job 4: a new session with a generated map and resource points, the main base at the centre, an oil
	// tower on the nearest resource point, and the HUD set up.
	[Fact]
	public void NewGameGeneratesTheMapTheBaseAndAnOilTowerOnTheNearestPoint()
	{
		App.NewGame();
		Assert.Equal(1, Scenario.session);
		Map map = App.Scenario.map;
		Assert.Equal(21 * 21, map.mapGenerator.tilesMap.Length);
		Assert.NotEmpty(map.resourcesPoints);

		MainBase mainBase = App.Scenario.mainBase;
		Assert.Equal(Vector3.zero, mainBase.position);
		OilTower tower = App.One<OilTower>();
		ResourcesPoint nearest = map.resourcesPoints.OrderBy(p => p.position.sqrMagnitude).First();
		Assert.Same(nearest, tower.resourcesPoint);
		Assert.Same(tower, nearest.tower);
		Assert.Equal(nearest.position, tower.position);
		Assert.Equal(new Target[] { mainBase, tower }, App.Side.elements.Take(2));

		HUD hud = App.Hud;
		Assert.True(hud.show);
		Assert.Equal("$300", hud.playerInfoBar.resourcesLabel.text);
		Assert.Equal("0/10", hud.playerInfoBar.progressLabel.text);
		Assert.Equal(string.Format("0:{0:00}", (int)App.Scenario.cooldown), hud.playerInfoBar.timerLabel.text);
		Assert.Equal(new[] { "Cannon", "Rockets", "Missile turret", "Oil tower", "Storage", "Supply" },
			hud.actionBar.elements.Select(e => e.headerLabel.text));
		Assert.Equal("$100", hud.actionBar.elements[0].priceLabel.text);
	}

	// Job 6: a construction dragged from the action bar onto free cells of the building area is paid and
	// becomes its structure; a drop outside the area or off a free resource point costs nothing and
	// plays the error sound; the oil tower goes on a free resource point, its sample shown there as the
	// finger comes onto it.
	[Fact]
	public void DroppedConstructionIsPaidAndBecomesItsStructureAndBadDropsCostNothing()
	{
		App.NewGame();
		App.StopOil();
		Faction side = App.Side;
		App.DragTo(0, new Vector3(6.2f, 0f, 4.1f));
		Assert.Equal(200, side.resources);
		Construction construction = App.One<Construction>();
		App.Near(new Vector3(6f, 0f, 4f), construction.position);
		Assert.Contains("Sound: StartConstruction", Host.printed);
		Assert.False(App.Hud.actionBar.elements[0].selected);

		Host.printed.Clear();
		App.DragTo(0, new Vector3(0f, 0f, 0f));          // on the main base
		App.DragTo(4, new Vector3(1f - App.Scenario.mainBase.buildingArea / 2f, 0f, 0f));   // 3 wide, across the area's edge
		App.DragTo(3, new Vector3(-6f, 0f, -6f));        // no resource point
		Assert.Equal(200, side.resources);
		Assert.Equal(3, Host.printed.Count(l => l == "Sound: ConstructionError"));
		Assert.Single(App.All<Construction>());

		// The oil tower: not on the first tower's point, but on a free one (the camera moved over them).
		App.Scenario.mainBase.SetLevel(3);
		Vector3 taken = App.One<OilTower>().position;
		MapWorld.dynamicCamera.MoveTo(taken, false);
		Host.Step();
		App.DragTo(3, taken);
		Assert.Equal(200, side.resources);
		ResourcesPoint point = App.Scenario.map.resourcesPoints.Where(p => p.tower == null).OrderBy(p => p.position.sqrMagnitude).First();
		MapWorld.dynamicCamera.MoveTo(point.position, false);
		Host.Step();
		// The finger straight from the action bar onto the point: the sample shows there, green, until it lifts.
		Vector2 drop = App.World(point.position + new Vector3(0.7f, 0f, -0.6f));
		App.Touch(App.Ui(App.Hud.actionBar.elements[3]), TouchPhase.Began);
		App.Touch(drop, TouchPhase.Moved);
		StructureSample sample = App.One<StructureSample>();
		Assert.NotNull(sample);
		Assert.Equal(Color.green, sample.renderers[0].material.color);
		Driver.Wait(0.5f);
		App.Near(point.position, sample.position);
		App.Touch(drop, TouchPhase.Ended);
		Host.SetTouches();
		OilTowerConstruction towerConstruction = App.One<OilTowerConstruction>();
		App.Near(point.position, towerConstruction.position);
		Assert.Same(towerConstruction, point.construction);
		Assert.Equal(100, side.resources);

		Driver.Wait(10f);
		Structure cannon = App.All<Structure>().Single(s => s.title == "Cannon");
		App.Near(new Vector3(6f, 0f, 4f), cannon.position);
		Assert.Contains("Sound: ConstructionDone", Host.printed);
		Driver.Wait(5f);
		Assert.NotNull(point.tower);
		Assert.Empty(App.All<Construction>());
	}

	// Job 7: a tapped structure offers repair, upgrade and destroy; the main base's upgrade widens the
	// building area; a tapped construction offers cancel, with a refund.
	[Fact]
	public void TappedStructuresAreRepairedUpgradedDestroyedAndConstructionsCancelled()
	{
		App.NewGame();
		App.StopOil();
		Faction side = App.Side;
		side.resources = 1000;
		Turret cannon = App.Build<Turret>("CannonTurret", new Vector3(6f, 0f, 0f));
		cannon.Hit(new Damage(150f));
		ActionBar bar = App.Hud.actionBar;

		App.TapWorld(cannon.pivot);
		Assert.Equal(ActionBar.Mode.Buttons, bar.mode);
		Assert.Equal(new[] { "Repair", "Upgrade", "Destroy" }, bar.elements.Where(e => e.show).Select(e => e.headerLabel.text));
		Assert.Equal("$150", bar.elements[1].priceLabel.text);
		App.TapAction(0);
		Assert.True(cannon.repairing);
		Assert.Equal(ActionBar.Mode.Elements, bar.mode);
		Assert.True(App.Until(() => !cannon.repairing, 11f));
		Assert.Equal(1f, cannon.heathRate);
		Assert.Equal(960, side.resources);

		App.TapWorld(cannon.pivot);
		App.TapAction(1);
		Assert.Equal(810, side.resources);
		Structure upgraded = App.All<Turret>().Single();
		Assert.Equal("Double cannon", upgraded.title);
		App.Near(cannon.position, upgraded.position);

		// The main base's level widens the building area.
		BuildingGrid grid = App.One<BuildingGrid>();
		Vector3 outside = new Vector3(App.Scenario.mainBase.buildingArea / 2f + 1f, 0f, 0f);
		Assert.False(grid.CheckBuildingArea(outside, new Vector2(1f, 1f)));
		App.TapWorld(App.Scenario.mainBase.pivot);
		App.TapAction(1);
		Assert.Equal(1, App.Scenario.mainBase.level);
		Assert.Equal(560, side.resources);
		Assert.True(grid.CheckBuildingArea(outside, new Vector2(1f, 1f)));

		// The top turret has no upgrade: repair and destroy.
		App.TapWorld(upgraded.pivot);
		Assert.Equal(new[] { "Repair", "Destroy" }, bar.elements.Where(e => e.show).Select(e => e.headerLabel.text));
		App.TapAction(1);
		Assert.Empty(App.All<Turret>());

		App.DragTo(4, new Vector3(-6f, 0f, -6f));
		Assert.Equal(440, side.resources);
		App.TapWorld(App.One<Construction>().pivot);
		Assert.Equal(new[] { "Cancel" }, bar.elements.Where(e => e.show).Select(e => e.headerLabel.text));
		App.TapAction(0);
		Assert.Equal(500, side.resources);
		Assert.Null(App.One<Construction>());
		Assert.Contains("Sound: ConstructionRefund", Host.printed);
	}

	// Job 13: sandstorms rise on the tiles of the building area (which grows with the main base); a
	// construction inside one takes twice as long. A construction shows its progress and hands its
	// health rate to its structure.
	[Fact]
	public void SandstormsRiseInTheBuildingAreaAndDoubleConstructionTime()
	{
		App.NewGame();
		WeatherController weather = App.One<WeatherController>();
		Assert.Equal(9, weather.activeTiles.Count);
		Assert.True(App.Until(() => weather.storms.Count > 0, 3f));
		SandStorm storm = weather.storms[0];
		Assert.Contains(weather.activeTiles, t => t.position == storm.position);
		Assert.True(Mathf.Abs(storm.position.x) <= 20f && Mathf.Abs(storm.position.z) <= 20f);

		Construction prefab = App.Prefab<Construction>("CannonConstruction");
		Construction inStorm = prefab.Instantiate<Construction>(storm.position + new Vector3(5f, 0f, 5f), Quaternion.identity);
		inStorm.Init();
		Construction clear = prefab.Instantiate<Construction>(new Vector3(70f, 0f, 70f), Quaternion.identity);
		clear.Init();
		clear.Hit(new Damage(clear.health * 0.3f));
		UIConstructionStatusBar clearBar = App.All<UIConstructionStatusBar>().Single(b => b.construction == clear);
		Driver.Wait(5f);
		Assert.Equal(0.5f, clearBar.progressBars[0].progress, 1);
		Driver.Wait(5.5f);
		Assert.False(clear.show);
		Assert.True(inStorm.show);
		Turret built = App.All<Turret>().Single();
		App.Near(new Vector3(70f, 0f, 70f), built.position);
		Assert.Equal(0.7f, built.heathRate, 3);
		Driver.Wait(10f);
		Assert.False(inStorm.show);
		Assert.Equal(2, App.All<Turret>().Length);

		App.Scenario.mainBase.SetLevel(2);
		Assert.Equal(25, weather.activeTiles.Count);
	}
}
