using System.Linq;
using Example;
using UnityEngine;
using UnityHost;
using Xunit;

// Jobs 5, 8, 12: oil income, barrels, supply.
public class EconomyTests
{
	// Job 5: the tower's truck loads in phases, drives to the nearest storage, unloads there, and the
	// side's resources rise by what it carried; then it comes back for more.
	[Fact]
	public void OilTruckLoadsDrivesToTheNearestStorageAndUnloads()
	{
		App.NewGame();
		OilTower tower = App.One<OilTower>();
		ResourcesStorage storage = App.Build<ResourcesStorage>("Storage", tower.position * 0.6f);

		Assert.True(App.Until(() => tower.truck != null && tower.truck.containersCount == 5, 6f));
		Truck truck = tower.truck;
		Assert.Equal(50, truck.resources);
		Assert.Equal(300, App.Side.resources);
		Assert.True(App.Until(() => storage.uploadingTruck == truck, 20f));
		Assert.True(App.Until(() => tower.state == OilTower.State.Return, 6f));
		Assert.Equal(350, App.Side.resources);
		Assert.Equal(450, tower.resourcesPoint.resources);
		Assert.Equal(50, App.Scenario.statistics.resources);
		Assert.Equal(0, truck.resources);
		Assert.True(App.Until(() => tower.state == OilTower.State.Loading, 20f));
		Driver.Wait(1.1f);
		Assert.Equal(10, truck.resources);
		Assert.Equal("$350", App.Hud.playerInfoBar.resourcesLabel.text);
	}

	// Job 5: a storage drops a queued truck that is destroyed, and when it is destroyed itself it sends
	// the trucks still queued on to another storage.
	[Fact]
	public void StorageDropsDestroyedTrucksAndSendsItsQueueOnWhenDestroyed()
	{
		App.NewGame();
		OilTower tower = App.One<OilTower>();
		ResourcesStorage storage = App.Build<ResourcesStorage>("Storage", tower.position * 0.6f);
		Truck first = Loaded(tower, storage), lost = Loaded(tower, storage);
		lost.Explose();
		Assert.True(App.Until(() => tower.state == OilTower.State.Return, 30f));
		Assert.Equal(400, App.Side.resources);   // first's 50 and the tower's truck's (lost's, recycled)

		Assert.True(App.Until(() => tower.state == OilTower.State.Follow, 20f));
		Truck blocker = Loaded(tower, storage);
		Assert.True(App.Until(() => tower.state == OilTower.State.Uploading, 10f));
		Assert.Equal(blocker, storage.uploadingTruck);
		storage.Hit(new Damage(storage.health));
		Assert.True(App.Until(() => MainBase.Find().uploadingTruck == tower.truck, 30f));
	}

	// A truck of the tower's kind with five containers of 10, queued at the storage.
	private static Truck Loaded(OilTower tower, ResourcesStorage storage)
	{
		Truck truck = tower.truckPrefab.Instantiate<Truck>(storage.position, Quaternion.identity);
		truck.Init();
		truck.containerCapacity = 10;
		for (int i = 0; i < 5; i++) {
			truck.Load(10);
		}
		storage.Upload(truck);
		return truck;
	}

	// Job 5: a tower whose truck finds no spot on the navmesh (lifted off it) tries again.
	[Fact]
	public void TowerTriesAgainWhenItsTruckFindsNoSpot()
	{
		App.NewGame();
		OilTower tower = App.One<OilTower>();
		tower.position += Vector3.up * 10f;
		Driver.Wait(1f);
		Assert.Null(tower.truck);
		tower.position -= Vector3.up * 10f;
		Assert.True(App.Until(() => tower.truck != null, 1f));
	}

	// Job 5: when the main base, the last storage, falls while the truck loads, the truck stops loading
	// when it is full and waits; the point gives no more.
	[Fact]
	public void TruckWaitsFullWhenTheLastStorageFalls()
	{
		App.NewGame();
		OilTower tower = App.One<OilTower>();
		Assert.True(App.Until(() => tower.truck != null && tower.truck.containersCount == 4, 6f));
		MainBase.Find().Hit(new Damage(MainBase.Find().health));
		Driver.Wait(1.5f);
		Assert.Equal(OilTower.State.Loading, tower.state);
		Assert.Equal(50, tower.truck.resources);
		Assert.Equal(450, tower.resourcesPoint.resources);
	}

	// Job 8: a killed enemy drops a barrel; tapped, even near a structure, it gives its oil.
	[Fact]
	public void BarrelOfAKilledEnemyIsTappedForIncome()
	{
		App.NewGame();
		App.StopOil();
		Tank tank = App.Enemy<Tank>(new Vector3(8f, 0f, -8f));
		tank.bonusChance = 1f;   // Random.value < 1: always
		Host.Step();
		tank.Hit(new Damage(tank.health));
		Assert.False(tank.show);
		Assert.Equal(1, App.Scenario.statistics.targets);
		Barrel barrel = App.One<Barrel>();
		Assert.Equal(5, barrel.amount);
		Driver.Wait(1f);

		// Beside a storage, a tap nearer the storage still takes the barrel: a barrel comes before a structure.
		App.Build<ResourcesStorage>("Storage", barrel.position + new Vector3(1.4f, 0f, 0f));
		App.TapWorld(barrel.position + new Vector3(0.9f, 0f, 0f));
		Assert.Equal(305, App.Side.resources);
		Assert.Null(App.One<Barrel>());
		Assert.Contains("Sound: PickUpResources", Host.printed);

		Helicopter helicopter = App.Enemy<Helicopter>(new Vector3(8f, 0f, -8f));
		helicopter.bonusChance = 1f;
		Host.Step();
		helicopter.Hit(new Damage(helicopter.health));
		Assert.NotNull(App.One<Barrel>());
	}

	// Job 12: the warehouse's truck takes ammo to the neediest turret in range first, then to the next.
	[Fact]
	public void WarehouseTruckResuppliesTheNeediestTurretFirst()
	{
		App.NewGame();
		App.StopOil();
		Warehouse warehouse = App.Build<Warehouse>("Warehouse", new Vector3(-6f, 0f, -6f));
		// No spot for its truck on the navmesh at first (lifted off it): it tries again later.
		warehouse.position += Vector3.up * 10f;
		Driver.Wait(1f);
		Assert.Null(warehouse.truck);
		warehouse.position -= Vector3.up * 10f;
		Turret needy = App.Build<Turret>("CannonTurret", new Vector3(6f, 0f, -6f));
		Turret other = App.Build<Turret>("RocketTurret", new Vector3(-6f, 0f, 6f));
		needy.ammo = 5;
		other.ammo = 15;

		Assert.True(App.Until(() => needy.ammo == needy.maxAmmo, 20f));
		Assert.Equal(15, other.ammo);
		Assert.True(App.Until(() => other.ammo == other.maxAmmo, 30f));
	}
}
