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

	// Job 8: a killed enemy drops a barrel; tapped, even near a structure, it gives its oil.
	[Fact]
	public void BarrelOfAKilledEnemyIsTappedForIncome()
	{
		App.NewGame();
		App.StopOil();
		Tank tank = App.Enemy<Tank>(new Vector3(8f, 0f, -8f));
		tank.bonusChance = -1f;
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
	}

	// Job 12: the warehouse's truck takes ammo to the neediest turret in range first, then to the next.
	[Fact]
	public void WarehouseTruckResuppliesTheNeediestTurretFirst()
	{
		App.NewGame();
		App.StopOil();
		App.Build<Warehouse>("Warehouse", new Vector3(-6f, 0f, -6f));
		Turret needy = App.Build<Turret>("CannonTurret", new Vector3(6f, 0f, -6f));
		Turret other = App.Build<Turret>("RocketTurret", new Vector3(-6f, 0f, 6f));
		needy.ammo = 5;
		other.ammo = 15;

		Assert.True(App.Until(() => needy.ammo == needy.maxAmmo, 20f));
		Assert.Equal(15, other.ammo);
		Assert.True(App.Until(() => other.ammo == other.maxAmmo, 30f));
	}
}
