// Part of the example, a stand-in for the host (Unity's scenes, prefabs and player loop): it builds the scenes in code and runs the game.
using UnityEngine;

namespace Example
{
	// The player's structures (main base, oil tower, storage, warehouse, turrets and their upgrades),
	// their platforms, trucks, samples and constructions.
	public static partial class MapWorld
	{
		/// <summary>
		/// BuildStructures fills these fields and BuildScenario hands them to the scenario.
		/// </summary>
		private static MainBase mainBasePrefab;
		private static OilTower oilTowerPrefab;

		#region Parts

		// The ground a structure stands on: it takes its cells of the building grid and clears the fog around it.
		private static Platform BuildPlatform(string name, Vector2 size, float fogRange, bool observer)
		{
			Platform platform = Part<Platform>(name);
			platform.gameObject.tag = PLAYER_TAG;
			platform.size = size;
			// Turret and main-base platforms are observers; the platforms for other buildings and
			// oil towers only clear the fog.
			SetDispeller(platform, fogRange, observer);
			Mesh("Ground", platform.transform);
			return UiKit.Prefab(platform);
		}

		// What follows the finger while a construction is dragged from the action bar.
		private static StructureSample BuildSample(string name, Vector2 size)
		{
			StructureSample sample = Part<StructureSample>(name);
			// The sample has two renderers, its model and its area; the enable and disable colours
			// are green and red.
			sample.renderers = Meshes(sample.transform, "Model", "Area");
			sample.size = size;
			sample.enableColor = Color.green;
			sample.disableColor = Color.red;
			return UiKit.Prefab(sample);
		}

		/// <summary>
		/// NewStructure sets the fields that all structures share and adds the structure to the
		/// structures list. Each caller then sets its own fields and calls UiKit.Prefab. The
		/// explosionPrefab it uses must already exist.
		/// </summary>
		private static T NewStructure<T>(string name, string title, int price, float health, float bound, float interactiveRadius,
			Platform platform, int attackPriority) where T : Structure
		{
			T structure = Part<T>(name);
			structure.gameObject.tag = PLAYER_TAG;
			structure.title = title;
			structure.type = Target.Type.Land;
			structure.baseHealth = health;
			// A structure starts at full health.
			structure.health = health;
			structure.obstacle = true;
			structure.attackPriority = attackPriority;
			structure.bound = bound;
			// Structures get priority 1, below a barrel's priority of 2.
			structure.priority = 1;
			structure.price = price;
			structure.repairPriceRate = REPAIR_PRICE_RATE;
			structure.repairSpeedRate = REPAIR_SPEED_RATE;
			structure.icon = UiKit.Texture(title);
			structure.platform = platform;
			structure.interactiveRadius = interactiveRadius;
			structure.destroyable = true;
			structure.statusBarOffset = 2f;
			structure.explosionEffect = explosionPrefab;
			Mesh("Model", structure.transform);
			structures.Add(structure);
			return structure;
		}

		private static Truck BuildTruck(string name)
		{
			Truck truck = Part<Truck>(name);
			truck.gameObject.tag = PLAYER_TAG;
			truck.type = Target.Type.Land;
			truck.health = TRUCK_HEALTH;
			// Trucks are not obstacles, and their attack priority of 0 is below that of structures
			// (1) and turrets (2).
			truck.obstacle = false;
			truck.attackPriority = 0;
			truck.bound = TRUCK_BOUND;
			truck.disable = true;
			// The body hangs under a separate Model node, and AddMovement receives that node for
			// the land pitch effect.
			Transform model = Node("Model", truck.transform).transform;
			Mesh("Body", model);
			truck.movement = AddMovement(truck, TRUCK_SPEED, Movement.PitchEffect.Land, model);
			truck.explosionEffect = explosionPrefab;
			truck.audioSource = Sound("Engine", truck.transform, UiKit.Clip("TruckEngine"));
			truck.enginePitchRange = new Interval(0.8f, 1.2f);
			truck.engineVolumeRange = new Interval(0.3f, 0.6f);
			// A truck holds five containers, the same count as the oil tower's loading phases and
			// the storages' uploading phases.
			truck.maxContainersCount = OIL_LOADING_PHASES;
			truck.statusBarOffset = 1.5f;
			trucks.Add(truck);
			return UiKit.Prefab(truck);
		}

		/// <summary>
		/// A construction takes its title, bound, price and icon from the structure it builds, but
		/// its health of 150 is its own.
		/// </summary>
		private static T NewConstruction<T>(string name, Structure structure, Platform platform, StructureSample sample, float buildTime) where T : Construction
		{
			T construction = Part<T>(name);
			construction.gameObject.tag = PLAYER_TAG;
			construction.title = structure.title;
			construction.type = Target.Type.Land;
			construction.baseHealth = CONSTRUCTION_HEALTH;
			construction.health = CONSTRUCTION_HEALTH;
			construction.obstacle = true;
			construction.attackPriority = 1;
			construction.bound = structure.bound;
			construction.priority = 1;
			construction.price = structure.price;
			// The refund rate of 0.5 gives, for example, 50 back on a cannon that cost 100.
			construction.refundRate = REFUND_RATE;
			construction.baseConstructTime = buildTime;
			construction.icon = structure.icon;
			construction.platformPrefab = platform;
			construction.structurePrefab = structure;
			construction.sample = sample;
			construction.statusBarOffset = 2f;
			construction.explosionEffect = explosionPrefab;
			Mesh("Scaffold", construction.transform);
			return construction;
		}

		#endregion

		#region Structures

		private static MainBase BuildMainBase()
		{
			Platform platform = BuildPlatform("MainBasePlatform", MAIN_BASE_SIZE, MAIN_BASE_FOG, true);
			MainBase mainBase = NewStructure<MainBase>("MainBase", "Main base", MAIN_BASE_PRICE, MAIN_BASE_HEALTH, MAIN_BASE_BOUND, MAIN_BASE_RADIUS, platform, 1);
			mainBase.resourcesStorage = true;
			// The main base is the one structure that is not destroyable.
			mainBase.destroyable = false;
			mainBase.statusBarOffset = 3f;
			mainBase.basePrice = MAIN_BASE_PRICE;
			// The array is cloned so the prefab does not share the static array. Levels 0 to 3
			// give building areas of 50 to 110.
			mainBase.buildingAreaByLevel = (float[])BUILDING_AREA_BY_LEVEL.Clone();
			mainBase.level = 0;
			mainBase.uploadingTime = UPLOADING_TIME;
			mainBase.baseUploadingPhases = OIL_LOADING_PHASES;
			// Upgrading the main base raises its level (MainBase.Upgrade); the upgrade button shows its own price.
			mainBase.upgrade = mainBase;
			Flag flag = Part<Flag>("Flag", mainBase.transform, new Vector3(1.5f, 4f, 1.5f));
			flag.meshRenderer = Mesh("Cloth", flag.transform);
			flag.points = new Transform[] { Node("Point0", flag.transform).transform, Node("Point1", flag.transform, Vector3.right * 0.5f).transform };
			return UiKit.Prefab(mainBase);
		}

		private static OilTower BuildOilTower()
		{
			// The resource point holds the tower's cells, so its platform takes none.
			Platform platform = BuildPlatform("OilTowerPlatform", Vector2.zero, BUILDING_FOG, false);
			OilTower tower = NewStructure<OilTower>("OilTower", "Oil tower", OIL_TOWER_PRICE, OIL_TOWER_HEALTH, BUILDING_BOUND, BUILDING_RADIUS, platform, 1);
			tower.baseIncome = OIL_INCOME;
			tower.loadingTime = OIL_LOADING_TIME;
			tower.loadingPhases = OIL_LOADING_PHASES;
			// Each oil tower prefab has its own truck prefab, which also goes into the trucks
			// list.
			tower.truckPrefab = BuildTruck("OilTruck");
			tower.truckRespawnCooldown = TRUCK_RESPAWN;
			return UiKit.Prefab(tower);
		}

		private static ResourcesStorage BuildStorage(Platform platform)
		{
			ResourcesStorage storage = NewStructure<ResourcesStorage>("Storage", "Storage", STORAGE_PRICE, STORAGE_HEALTH, BUILDING_BOUND, BUILDING_RADIUS, platform, 1);
			storage.resourcesStorage = true;
			storage.uploadingTime = UPLOADING_TIME;
			storage.baseUploadingPhases = OIL_LOADING_PHASES;
			return UiKit.Prefab(storage);
		}

		private static Warehouse BuildWarehouse(Platform platform)
		{
			Warehouse warehouse = NewStructure<Warehouse>("Warehouse", "Supply", WAREHOUSE_PRICE, WAREHOUSE_HEALTH, BUILDING_BOUND, BUILDING_RADIUS, platform, 1);
			warehouse.resourcesStorage = true;
			warehouse.uploadingTime = UPLOADING_TIME;
			warehouse.baseUploadingPhases = OIL_LOADING_PHASES;
			warehouse.truckPrefab = BuildTruck("SupplyTruck");
			warehouse.truckRespawnCooldown = TRUCK_RESPAWN;
			warehouse.loadTime = WAREHOUSE_LOAD_TIME;
			return UiKit.Prefab(warehouse);
		}

		private static T NewTurret<T>(string name, string title, int price, float health, float range, float damage, float cooldown, int ammo,
			Platform platform, Structure upgrade) where T : Turret
		{
			// Every turret gets attack priority 2, higher than any other structure.
			T turret = NewStructure<T>(name, title, price, health, TURRET_BOUND, TURRET_RADIUS, platform, 2);
			turret.rangeRenderer = Mesh("Range", turret.transform);
			turret.range = range;
			turret.damage = damage;
			turret.cooldown = cooldown;
			turret.baseAmmo = ammo;
			turret.maxAmmo = ammo;
			turret.ammo = ammo;
			turret.upgrade = upgrade;
			// This replaces the explosion that NewStructure set with the turret wreck.
			turret.explosionEffect = wreckPrefab;
			return turret;
		}

		private static SimpleTurret BuildCannonTurret(string name, string title, int price, float health, float damage, int barrels,
			Platform platform, Structure upgrade)
		{
			SimpleTurret turret = NewTurret<SimpleTurret>(name, title, price, health, CANNON_RANGE, damage, CANNON_COOLDOWN, CANNON_AMMO, platform, upgrade);
			// The cannon is mounted one unit up, where the wreck's weapon mesh sits.
			turret.weapon = AddCannon(turret.transform, turret.transform, Weapon.Type.Land, barrels, new Vector3(0f, 1f, 0f));
			return UiKit.Prefab(turret);
		}

		private static SimpleTurret BuildRocketTurret(string name, string title, int price, float health, int rockets, Platform platform, Structure upgrade)
		{
			SimpleTurret turret = NewTurret<SimpleTurret>(name, title, price, health, ROCKET_RANGE, ROCKET_DAMAGE, ROCKET_COOLDOWN, ROCKET_AMMO, platform, upgrade);
			// Rockets target low air (Weapon.Type.LowAir), while the missile turret targets high
			// air.
			turret.weapon = AddRocketLauncher(turret.transform, turret.transform, Weapon.Type.LowAir, rockets, new Vector3(0f, 1f, 0f));
			return UiKit.Prefab(turret);
		}

		private static MultiTurret BuildMissileTurret(Platform platform)
		{
			MultiTurret turret = NewTurret<MultiTurret>("MissileTurret", "Missile turret", MISSILE_PRICE, MISSILE_HEALTH, MISSILE_RANGE,
				MISSILE_DAMAGE, MISSILE_COOLDOWN, MISSILE_AMMO, platform, null);
			turret.maxTargetsCount = MISSILE_TARGETS;
			turret.maxAttackAngle = MISSILE_ATTACK_ANGLE;
			turret.weapon = AddMultiRocketLauncher(turret.transform, turret.transform, Weapon.Type.HighAir, MISSILES, new Vector3(0f, 1f, 0f));
			return UiKit.Prefab(turret);
		}

		#endregion

		// The structures and one construction for each buildable one, in the action bar's order.
		private static void BuildStructures()
		{
			mainBasePrefab = BuildMainBase();
			oilTowerPrefab = BuildOilTower();

			Platform turretPlatform = BuildPlatform("TurretPlatform", TURRET_SIZE, TURRET_FOG, true);
			Platform buildingPlatform = BuildPlatform("BuildingPlatform", BUILDING_SIZE, BUILDING_FOG, false);
			// Oil towers reuse the zero-sized platform of the oil tower prefab.
			Platform towerPlatform = oilTowerPrefab.platform;

			// Upgrades are built before their base turrets so the base turrets can point to them.
			// The double cannon has 300 × 1.5 = 450 health and 25 × 1.5 = 37.5 damage. The rocket
			// battery gains health and rockets (4 instead of 2) but keeps a damage of 15.
			SimpleTurret cannon2 = BuildCannonTurret("CannonTurret2", "Double cannon", CANNON2_PRICE, CANNON_HEALTH * UPGRADE_RATE, CANNON_DAMAGE * UPGRADE_RATE, 2,
				turretPlatform, null);
			SimpleTurret cannon = BuildCannonTurret("CannonTurret", "Cannon", CANNON_PRICE, CANNON_HEALTH, CANNON_DAMAGE, 1, turretPlatform, cannon2);
			SimpleTurret rocket2 = BuildRocketTurret("RocketTurret2", "Rocket battery", ROCKET2_PRICE, ROCKET_HEALTH * UPGRADE_RATE, ROCKETS2, turretPlatform, null);
			SimpleTurret rocket = BuildRocketTurret("RocketTurret", "Rockets", ROCKET_PRICE, ROCKET_HEALTH, ROCKETS, turretPlatform, rocket2);
			MultiTurret missile = BuildMissileTurret(turretPlatform);
			ResourcesStorage storage = BuildStorage(buildingPlatform);
			Warehouse warehouse = BuildWarehouse(buildingPlatform);

			StructureSample turretSample = BuildSample("TurretSample", TURRET_SIZE);
			StructureSample buildingSample = BuildSample("BuildingSample", BUILDING_SIZE);
			// The tower sample has the 3 by 3 size of a resource point, because the tower stands
			// on one.
			StructureSample towerSample = BuildSample("OilTowerSample", RESOURCES_POINT_SIZE);

			Construction cannonConstruction = NewConstruction<Construction>("CannonConstruction", cannon, turretPlatform, turretSample, TURRET_BUILD_TIME);
			Construction rocketConstruction = NewConstruction<Construction>("RocketConstruction", rocket, turretPlatform, turretSample, TURRET_BUILD_TIME);
			Construction missileConstruction = NewConstruction<Construction>("MissileConstruction", missile, turretPlatform, turretSample, TURRET_BUILD_TIME);
			// The missile and warehouse constructions are marked visibleOnly; the others are not.
			missileConstruction.visibleOnly = true;
			OilTowerConstruction towerConstruction = NewConstruction<OilTowerConstruction>("OilTowerConstruction", oilTowerPrefab, towerPlatform, towerSample, STRUCTURE_BUILD_TIME);
			// The oil tower construction is restricted to resource points.
			towerConstruction.resourcePointOnly = true;
			Construction storageConstruction = NewConstruction<Construction>("StorageConstruction", storage, buildingPlatform, buildingSample, STRUCTURE_BUILD_TIME);
			Construction warehouseConstruction = NewConstruction<Construction>("WarehouseConstruction", warehouse, buildingPlatform, buildingSample, STRUCTURE_BUILD_TIME);
			warehouseConstruction.visibleOnly = true;

			// The six constructions are listed in the action bar's order; the main base and the
			// two upgrades have no construction.
			constructions = new Construction[] {
				UiKit.Prefab(cannonConstruction), UiKit.Prefab(rocketConstruction), UiKit.Prefab(missileConstruction),
				UiKit.Prefab(towerConstruction), UiKit.Prefab(storageConstruction), UiKit.Prefab(warehouseConstruction)
			};
		}
	}
}
