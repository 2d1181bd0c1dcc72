using System.Linq;
using Example;
using UnityEngine;
using UnityHost;
using Xunit;

// The rules the jobs rest on: payment, building area and cells, repair, upgrades,
// weapon types, ammo, truck phases, phase completion and its save, FactionData, touch dispatch.
public class RulesTests
{
	// A price is taken only when the resources suffice (all of them included); the check-only payment
	// that sets the action bar's availability takes nothing; an unaffordable construction can't be dragged.
	[Fact]
	public void PaymentTakesOnlyAffordablePricesAndTheCheckTakesNothing()
	{
		App.NewGame();
		App.StopOil();
		Faction side = App.Side;
		Assert.True(side.Payment(180));
		Assert.Equal(120, side.resources);
		Assert.Equal(new[] { false, true, true, false, false, true }, App.Hud.actionBar.elements.Take(6).Select(e => e.disable));
		Assert.True(side.Payment(120, true));
		Assert.False(side.Payment(121));
		Assert.Equal(120, side.resources);

		App.DragTo(1, new Vector3(5f, 0f, 5f));   // Rockets, 150
		Assert.Null(App.One<Construction>());
		Assert.Equal(120, side.resources);
		Assert.True(side.Payment(120));
		Assert.Equal(0, side.resources);
		Assert.All(App.Hud.actionBar.elements.Take(6), e => Assert.True(e.disable));
	}

	// A rectangle is in the building area when it lies wholly inside it; cells are busy under every
	// platform (counted, so overlapping ones free them only together) and free again when it goes.
	[Fact]
	public void BuildingAreaHoldsWholeRectanglesAndPlatformsHoldTheirCells()
	{
		App.NewGame();
		BuildingGrid grid = App.One<BuildingGrid>();
		float half = App.Scenario.mainBase.buildingArea / 2f;
		Vector2 size = new Vector2(2f, 2f);
		Assert.True(grid.CheckBuildingArea(new Vector3(half - 1f, 0f, 1f - half), size));
		Assert.False(grid.CheckBuildingArea(new Vector3(half - 0.5f, 0f, 0f), size));
		Assert.False(grid.CheckBuildingArea(new Vector3(0f, 0f, 0.5f - half), size));

		// The main base's platform is 4 wide at the centre.
		Assert.False(grid.CheckRange(new Vector3(2.5f, 0f, 0f), size));
		Assert.True(grid.CheckRange(new Vector3(3f, 0f, 0f), size));
		Assert.False(grid.CheckRange(new Vector3(1000f, 0f, 0f), size));

		Turret turret = App.Build<Turret>("CannonTurret", new Vector3(3f, 0f, 0f));
		Host.Step();
		grid.SetRange(new Vector3(4f, 0f, 0f), size, true);
		Assert.False(grid.CheckRange(new Vector3(3f, 0f, 0f), size));
		Assert.True(grid.CheckRange(new Vector3(6f, 0f, 0f), size));
		turret.Explose();
		Assert.False(grid.CheckRange(new Vector3(3f, 0f, 0f), size));
		grid.SetRange(new Vector3(4f, 0f, 0f), size, false);
		Assert.True(grid.CheckRange(new Vector3(3f, 0f, 0f), size));
	}

	// Repair restores 5 % of the health a second for that share of 75 % of the price, until full health or
	// until the money runs out.
	[Theory]
	[InlineData(100, 150f, 60, 0f)]    // 10 ticks at 4
	[InlineData(100, 20f, 95, 0f)]     // 4, then the last 5 health for 1
	[InlineData(10, 150f, 2, 120f)]    // 2 ticks, then not enough
	public void RepairIsPaidTickByTickAndStopsWhenMoneyRunsOut(int resources, float injury, int resourcesLeft, float injuryLeft)
	{
		App.NewGame();
		App.StopOil();
		Turret cannon = App.Build<Turret>("CannonTurret", new Vector3(5f, 0f, 5f));   // 300 health, price 100
		App.Side.resources = resources;
		cannon.Hit(new Damage(injury));
		cannon.Repair(true);
		Driver.Wait(0.9f);
		Assert.Equal(resources, App.Side.resources);
		Driver.Wait(11f);
		Assert.False(cannon.repairing);
		Assert.Equal(resourcesLeft, App.Side.resources);
		Assert.Equal(injuryLeft, cannon.injury, 3);
	}

	// Free points: 3 a rank (ranks up to 98, points up to 90) less 1 + 2 + ... + level for each upgrade,
	// never below 0; the next level costs level + 1 points, at most MAX_LEVEL.
	[Theory]
	[InlineData(5f, 2, 1, 11, 3)]
	[InlineData(1f, 2, 0, 0, 3)]
	[InlineData(200f, 5, 4, 65, 5)]
	public void FreePointsAndUpgradeCostsFollowRankAndLevels(float exp, int damage, int armor, int freePoints, int damageCost)
	{
		App.Start(null, () => { Player.exp = exp; Player.UpgradeDamageLevel(damage); Player.UpgradeArmorLevel(armor); });
		Assert.Equal(freePoints, Player.GetFreePoints());
		Assert.Equal(damageCost, Player.GetDamageUpgradePoints());
		Assert.Equal(Mathf.Min(armor + 1, Player.MAX_LEVEL), Player.GetArmorUpgradePoints());
	}

	// A weapon hits targets of its own type and of the lower ones (land < low air < high air).
	[Theory]
	[InlineData(Weapon.Type.LowAir, Target.Type.Land, true)]
	[InlineData(Weapon.Type.LowAir, Target.Type.HighAir, false)]
	public void WeaponHitsItsTypeAndTheLowerOnes(Weapon.Type weaponType, Target.Type targetType, bool hits)
	{
		Host.Reset();
		Weapon weapon = new GameObject("Weapon").AddComponent<Weapon>();
		weapon.type = weaponType;
		Target target = new GameObject("Target").AddComponent<Target>();
		target.type = targetType;
		Assert.Equal(hits, weapon.CheckTarget(target));
	}

	// A turret uses one ammo a shot and stops at none; a resupply fills it; an upgrade keeps its share.
	[Fact]
	public void TurretStopsWithoutAmmoUntilResuppliedAndUpgradesKeepTheAmmoShare()
	{
		App.NewGame();
		Turret turret = App.Build<Turret>("CannonTurret", new Vector3(-5f, 0f, 5f));
		turret.ammo = 1;
		Tank tank = App.Enemy<Tank>(new Vector3(-5f, 0f, 17f));
		Assert.True(App.Until(() => tank.injury > 0f, 3f));
		Assert.Equal(0, turret.ammo);
		float injury = tank.injury;
		Driver.Wait(3f);
		Assert.Equal(injury, tank.injury);

		turret.Resupply();
		Assert.Equal(turret.maxAmmo, turret.ammo);
		Assert.True(App.Until(() => tank.injury > injury, 3f));
		Assert.Equal(turret.maxAmmo - 1, turret.ammo);

		Turret other = App.Build<Turret>("RocketTurret", new Vector3(20f, 0f, -20f));
		other.ammo = other.maxAmmo / 4;
		other.Upgrade();
		Turret upgraded = App.All<Turret>().Single(t => t.title == "Rocket battery");
		Assert.Equal(upgraded.maxAmmo / 4, upgraded.ammo);
	}

	// The tower's truck loads one container a phase (income + 1 an income level) until it has them all or
	// the point runs dry; the storage unloads one container a phase.
	[Theory]
	[InlineData(500, 2, 5, 60)]
	[InlineData(25, 0, 3, 25)]
	public void TruckLoadsAndUnloadsInPhases(int pointResources, int incomeLevel, int containers, int oil)
	{
		App.NewGame(() => Player.UpgradeIncomeLevel(incomeLevel));
		OilTower tower = App.One<OilTower>();
		tower.resourcesPoint.resources = pointResources;
		Assert.True(App.Until(() => tower.truck != null, 1f));
		Truck truck = tower.truck;
		Driver.Wait(containers - 0.3f);   // a phase a second
		Assert.Equal(containers - 1, truck.containersCount);
		Assert.True(App.Until(() => tower.state == OilTower.State.Follow, 0.5f));
		Assert.Equal(containers, truck.containersCount);
		Assert.Equal(oil, truck.resources);

		Assert.True(App.Until(() => tower.state == OilTower.State.Uploading, 30f));
		Driver.Wait(containers - 0.5f);
		Assert.Equal(1, truck.containersCount);
		Assert.True(App.Until(() => tower.state == OilTower.State.Return, 1f));
		Assert.Equal(300 + oil, App.Side.resources);
	}

	// Each completed phase adds 1 / phaseCount of progress (up to 1), counts the phase and sets a shorter
	// cooldown; the save keys are written only when the app pauses; a finished scenario is not in progress.
	[Fact]
	public void CompletedPhasesAdvanceProgressAndAreSavedUnderTheSessionKeys()
	{
		App.NewGame(App.TutorialDone);
		App.StopOil();
		Scenario scenario = App.Scenario;
		scenario.phaseCount = 2;
		float cooldown = scenario.cooldown;
		for (int i = 1; i <= 3; i++) {
			Assert.True(App.Until(() => scenario.activePhase != null, cooldown + 0.1f));
			scenario.activePhase.Complete();
			Assert.Equal(Mathf.Min(i / 2f, 1f), scenario.progress);
			Assert.Equal(i, scenario.phaseIndex);
			Assert.True(i < 3 ? scenario.cooldown < cooldown : scenario.cooldown == cooldown);
			cooldown = scenario.cooldown;
			if (i == 1) {
				App.Side.resources = 123;
				Assert.False(PlayerPrefs.HasKey("scenario.1.progress"));
				Driver.Pause(true);
				Assert.Equal(0.5f, PlayerPrefs.GetFloat("scenario.1.progress"));
				Assert.Equal(1, PlayerPrefs.GetInt("scenario.1.phase"));
				Assert.Equal(300, PlayerPrefs.GetInt("scenario.1.faction.resources"));
				Assert.True(Scenario.inProgress);
			}
		}
		Assert.Equal("2/2", App.Hud.playerInfoBar.progressLabel.text);
		scenario.Finish(false);
		Assert.Equal(1, PlayerPrefs.GetInt("scenario.1.finished"));
		Assert.False(Scenario.inProgress);
	}

	// FactionData keeps the resources and each living stored element as its prefab's index and its own
	// data; loading rebuilds them from their prefabs as they were.
	[Fact]
	public void FactionDataSavesAndRebuildsTheStoredElements()
	{
		App.NewGame();
		App.StopOil();
		FactionData data = App.Scenario.factionData;
		Faction side = App.Side;
		App.Scenario.mainBase.SetLevel(2);
		Turret cannon = App.Build<Turret>("CannonTurret", new Vector3(5f, 0f, 5f));
		cannon.Hit(new Damage(cannon.health / 2f));
		cannon.ammo = 6;
		Construction construction = App.Prefab<Construction>("StorageConstruction").Instantiate<Construction>(new Vector3(-6f, 0f, -6f), Quaternion.identity);
		construction.Init();
		Turret dead = App.Build<Turret>("RocketTurret", new Vector3(-6f, 0f, 6f));
		Driver.Wait(5f);
		dead.Explose();
		data.SaveInCache();
		data.SaveCache();

		string[] names = PlayerPrefsX.GetIntArray("scenario.1.faction.prefabs").Select(i => data.prefabs[i].name).ToArray();
		Assert.Equal(new[] { "MainBase", "OilTower", "CannonTurret", "StorageConstruction" }, names);
		Assert.Equal("5,0,5:0.5:0.2", PlayerPrefs.GetString("scenario.1.faction.element.2"));
		Assert.StartsWith("0,0,0:1:2", PlayerPrefs.GetString("scenario.1.faction.element.0"));
		Assert.Equal(300, PlayerPrefs.GetInt("scenario.1.faction.resources"));

		cannon.Explose();
		construction.Explose();
		side.resources = 0;
		data.Load();
		Assert.Equal(300, side.resources);
		Turret loaded = App.All<Turret>().Single();
		App.Near(new Vector3(5f, 0f, 5f), loaded.position);
		Assert.Equal(0.5f, loaded.heathRate, 3);
		Assert.Equal(6, loaded.ammo);
		Assert.Contains(App.All<MainBase>(), b => b.level == 2);
		Construction rebuilt = App.All<Construction>().Single();
		App.Near(new Vector3(-6f, 0f, -6f), rebuilt.position);
		Driver.Wait(10.2f);   // 15 s, 5 of them done before the save
		Assert.False(rebuilt.show);
	}

	// A touch goes to the listener of the highest order that holds it and takes it; its later phases go
	// to the same listener, wherever they are.
	[Fact]
	public void TouchesGoToTheListenerOfHighestOrderThatTakesThem()
	{
		App.NewGame(App.TutorialDone);
		HUD hud = App.Hud;
		InteractiveElementController ground = hud.elementController;
		int groundTouches = 0, miniMapTaps = 0;
		ground.onTouchBegan += p => groundTouches++;
		hud.miniMapView.onTap += (v, p) => miniMapTaps++;

		App.Tap(hud.miniMapView);   // order 10 over the ground's 0
		Assert.Equal(1, miniMapTaps);
		Assert.Equal(0, groundTouches);
		App.Tap(new Vector2(568f, 400f));
		Assert.Equal(1, groundTouches);

		// The action bar takes touches only in its buttons mode, and only on an element.
		App.Side.resources = 0;
		App.Tap(hud.actionBar.elements[0]);
		Assert.Null(App.One<StructureSample>());
		App.TapWorld(App.Scenario.mainBase.pivot);
		groundTouches = 0;
		App.Tap(hud.actionBar.elements[0]);
		Assert.Equal(0, groundTouches);
		App.Tap(App.Ui(hud.actionBar) + new Vector2(hud.actionBar.size.x / 2f - 5f, 0f));
		Assert.Equal(1, groundTouches);

		// A touch begun on the pause button stays with it: moved off and ended there, it clicks nothing and
		// the ground never hears of it.
		Vector2 pause = App.Ui(hud.pauseButton);
		groundTouches = 0;
		App.Touch(pause, TouchPhase.Began);
		App.Touch(new Vector2(568f, 300f), TouchPhase.Moved);
		App.Touch(new Vector2(568f, 300f), TouchPhase.Ended);
		Host.SetTouches();
		Host.Step();
		Assert.False(hud.pauseMenuScreen.show);
		Assert.Equal(0, groundTouches);
		App.Tap(pause);
		Assert.True(hud.pauseMenuScreen.show);
		Assert.Equal(0, groundTouches);
	}
}
