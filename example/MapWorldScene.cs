// Part of the example, a stand-in for the host (Unity's scenes, prefabs and player loop): it builds the scenes in code and runs the game.
using System.Collections.Generic;
using UnityEngine;

namespace Example
{
	// The scene objects of the world: sides, managers, map, enemies, scenario, camera rig, weather, tutorial.
	public static partial class MapWorld
	{
		/// <summary>
		/// These fields are filled by earlier Build steps and read by later ones, which is why
		/// BuildScene keeps its order of calls.
		/// </summary>
		private static Faction playerFaction;
		private static Faction enemyFaction;
		private static Map map;
		private static Player player;
		private static BuildingGrid buildingGrid;
		private static FogOfWar fogOfWar;

		// The building grid's cells (BuildingGrid's CELL_SIZE).
		private const float BUILDING_CELL = 0.5f;

		// A platform's fog dispeller: its range, and whether it shows the enemies in it.
		private static void SetDispeller(DefaultFogDispeller dispeller, float range, bool observer)
		{
			// active is always set to true here; the callers choose only the range and whether the
			// dispeller is an observer.
			dispeller.range = range;
			dispeller.active = true;
			dispeller.observer = observer;
		}

		/// <summary>
		/// The order matters: factions come before enemies and the scenario, effects before
		/// structures, units before BuildEnemiesData (which copies the units list), and structures
		/// before the scenario and the building tool. The managers (fog, grid), the map and the
		/// player must all exist before the steps that read them.
		/// </summary>
		private static void BuildScene()
		{
			BuildFactions();
			BuildGround();
			BuildManagers();
			BuildEffects();
			BuildUnits();
			BuildStructures();
			BuildMap();
			Commander commander = BuildEnemies();
			BuildScenario(commander);
			BuildCamera();
			BuildWeather();
			BuildTutorial();
			BuildObstacles();
			BuildExtras();
		}

		#region Sides

		private static void BuildFactions()
		{
			playerFaction = Part<Faction>("PlayerFaction");
			playerFaction.gameObject.tag = PLAYER_TAG;
			// The player's side starts with 300 resources and the enemy's side with none.
			playerFaction.resources = START_RESOURCES;

			enemyFaction = Part<Faction>("EnemyFaction");
			enemyFaction.gameObject.tag = ENEMY_TAG;
			enemyFaction.resources = 0;
		}

		#endregion

		#region Ground and managers

		// A box whose top face is the ground plane y = 0: touches are cast on it.
		private static void BuildGround()
		{
			ground = Part<BoxCollider>("Ground");
			// The box is 1 unit high and centred at y = -0.5, so it spans from -1 to 0 and its top
			// face lies exactly on y = 0.
			ground.center = new Vector3(0f, -0.5f, 0f);
			// The box is twice WORLD_SIZE on each side: 800 by 800, centred on the origin, so it
			// covers -400 to 400 along x and z.
			ground.size = new Vector3(WORLD_SIZE * 2f, 1f, WORLD_SIZE * 2f);
		}

		private static void BuildManagers()
		{
			Part<MovementManager>("MovementManager");

			Part<AirRouteManager>("AirRouteManager");

			SupplyManager supplyManager = Part<SupplyManager>("SupplyManager");
			// The tag puts the supply manager on the player's side; trucks resupply within 50
			// units.
			supplyManager.gameObject.tag = PLAYER_TAG;
			supplyManager.resupplyRange = SUPPLY_RANGE;

			BuildFog();
			BuildBuildingGrid();
		}

		private static void BuildFog()
		{
			fogOfWar = Part<FogOfWar>("FogOfWar");
			// It shows the enemies of the side of its tag.
			fogOfWar.gameObject.tag = PLAYER_TAG;

			VisibilityMap visibilityMap = Part<VisibilityMap>("VisibilityMap");
			// The visibility map size is 400 / 2 = 200.
			visibilityMap.size = (int)(WORLD_SIZE / 2f);

			MiniMapController miniMap = Part<MiniMapController>("MiniMapFog");
			miniMap.fogRenderer = Mesh("Fog", miniMap.transform);
			// The 256-pixel fog texture spreads over areaSize 400, which is about 1.56 world units
			// per pixel, and it fades over 2 pixels.
			miniMap.fogTextureSize = MINI_MAP_FOG_PIXELS;
			miniMap.fogFadePixels = MINI_MAP_FOG_FADE_PIXELS;
			miniMap.areaSize = WORLD_SIZE;
		}

		private static void BuildBuildingGrid()
		{
			buildingGrid = Part<BuildingGrid>("BuildingGrid");
			// Each side has 400 / 2 / 0.5 = 400 cells; at 0.5 units a cell, the grid measures 200
			// by 200 world units.
			buildingGrid.columns = (int)(WORLD_SIZE / 2f / BUILDING_CELL);
			buildingGrid.rows = (int)(WORLD_SIZE / 2f / BUILDING_CELL);

			// A unit square frame, scaled to the building area.
			BuildingBorder border = Part<BuildingBorder>("BuildingBorder");
			Mesh("Frame", border.transform);
		}

		#endregion

		#region Map

		private static MapTile BuildTile(string name, params Vector3[] resourcesPoints)
		{
			MapTile tile = Part<MapTile>(name);
			tile.resourcesPoints = resourcesPoints;
			// A tile prefab holds only the local positions of its resource points; the generator's
			// resourcesPointPrefab supplies the point objects.
			return UiKit.Prefab(tile);
		}

		private static ResourcesPoint BuildResourcesPoint()
		{
			ResourcesPoint point = Part<ResourcesPoint>("ResourcesPoint");
			point.size = RESOURCES_POINT_SIZE;
			point.maxResources = RESOURCES_PER_POINT;
			// A point starts full, with 500 of its 500 resources.
			point.resources = RESOURCES_PER_POINT;
			point.puddleRenderer = Mesh("Puddle", point.transform);
			point.miniMapPuddleRenderer = Mesh("MiniMapPuddle", point.transform);
			return UiKit.Prefab(point);
		}

		private static void BuildMap()
		{
			map = Part<Map>("Map");
			// A radius of 10 gives 21 × 21 = 441 tiles; at 20 units a tile the map is 420 units
			// across.
			map.mapRadius = MAP_RADIUS;
			map.resourcesRadius = RESOURCES_RADIUS;
			map.resourcesRate = RESOURCES_RATE;

			MapGenerator generator = Part<MapGenerator>("MapGenerator", map.transform);
			generator.tileSize = TILE_SIZE;
			generator.startTilePrefab = BuildTile("StartTile");
			generator.resourcesPointPrefab = BuildResourcesPoint();
			generator.tilesPrefabs = new List<MapTile>();
			float d = RESOURCE_OFFSET;
			// One resource point a tile kind: a save keeps only the tile of each point (MapGenerator.Save).
			Vector3[] points = {
				new Vector3(-d, 0f, -d), new Vector3(d, 0f, -d), new Vector3(0f, 0f, d), new Vector3(-d, 0f, 0f)
			};
			for (int i = 0; i < TILE_KINDS; i++) {
				// With four tile kinds and four points, the i % points.Length index gives each
				// kind its own point: Tile0 has (-5, 0, -5) and Tile3 has (-5, 0, 0). If there
				// were more kinds than points, the points would repeat in a cycle.
				generator.tilesPrefabs.Add(BuildTile("Tile" + i, points[i % points.Length]));
			}
			generator.resourcesPoints = new List<ResourcesPoint>();
			// The generator starts with no placed tiles and no resource points.
			generator.tilesMap = new MapTile[0];
			map.mapGenerator = generator;
		}

		#endregion

		#region Enemies

		private static EnemiesData.UnitsSet UnitsSet(params EnemiesData.UnitsSet.Group[] groups)
		{
			EnemiesData.UnitsSet set = new EnemiesData.UnitsSet();
			// The groups are copied into a new list, so the set does not hold on to the params
			// array.
			set.groups = new List<EnemiesData.UnitsSet.Group>(groups);
			return set;
		}

		// A group of unit kinds (indexes into the units list) with their shares.
		private static EnemiesData.UnitsSet.Group Group(int[] indexes, float[] rates)
		{
			EnemiesData.UnitsSet.Group group = new EnemiesData.UnitsSet.Group();
			// indexes and rates are parallel lists. In every group built here the rates add up to
			// 1, for example 0.4 + 0.4 + 0.2.
			group.indexes = new List<int>(indexes);
			group.rates = new List<float>(rates);
			return group;
		}

		private static EnemiesData BuildEnemiesData()
		{
			EnemiesData data = ScriptableObject.CreateInstance<EnemiesData>();
			data.name = "EnemiesData";
			// units: 0 soldier, 1 tank, 2 helicopter, 3 bomber
			data.unitsPrefabs = new List<Unit>(units);
			// There are four sets, and each later one brings in a stronger kind. The last two have
			// a second group that leaves soldiers out.
			data.unitsSets = new List<EnemiesData.UnitsSet> {
				UnitsSet(Group(new[] { 0 }, new[] { 1f })),
				UnitsSet(Group(new[] { 0, 1 }, new[] { 0.6f, 0.4f })),
				UnitsSet(Group(new[] { 0, 1, 2 }, new[] { 0.4f, 0.4f, 0.2f }), Group(new[] { 1, 2 }, new[] { 0.6f, 0.4f })),
				UnitsSet(Group(new[] { 0, 1, 2, 3 }, new[] { 0.3f, 0.3f, 0.2f, 0.2f }), Group(new[] { 1, 2, 3 }, new[] { 0.4f, 0.3f, 0.3f }))
			};
			// Every curve is linear, so each min and max pair below moves evenly from the first
			// phase's value to the last phase's value.
			data.unitsSetsCurve = UiKit.Linear();
			data.unitsCountCurve = UiKit.Linear();
			data.waveCooldownCurve = UiKit.Linear();
			data.phaseCooldownCurve = UiKit.Linear();
			data.wavesCountCurve = UiKit.Linear();
			data.attackPointsCountCurve = UiKit.Linear();
			data.minUnitsCount = MIN_UNITS;
			data.maxUnitsCount = MAX_UNITS;
			// Here min is larger than max (10 against 5, and 30 against 20): the min values belong
			// to the first phase, so the waits get shorter as the phases go on.
			data.minWaveCooldown = MIN_WAVE_COOLDOWN;
			data.maxWaveCooldown = MAX_WAVE_COOLDOWN;
			data.minPhaseCooldown = MIN_PHASE_COOLDOWN;
			data.maxPhaseCooldown = MAX_PHASE_COOLDOWN;
			data.minWavesCount = MIN_WAVES;
			data.maxWavesCount = MAX_WAVES;
			data.minAttackPointsCount = MIN_ATTACK_POINTS;
			data.maxAttackPointsCount = MAX_ATTACK_POINTS;
			return data;
		}

		private static Wave BuildWave()
		{
			Wave wave = Part<Wave>("Wave");
			wave.gameObject.tag = ENEMY_TAG;
			wave.miniMapRenderer = Mesh("MiniMapMark", wave.transform);
			wave.units = new List<Unit>();
			return UiKit.Prefab(wave);
		}

		private static Phase BuildPhase(Commander commander)
		{
			Phase phase = Part<Phase>("Phase");
			phase.gameObject.tag = ENEMY_TAG;
			// Each phase prefab carries its own wave prefab, and both are tagged as the enemy
			// side.
			phase.wavePrefab = BuildWave();
			phase.waves = new List<Wave>();
			phase.attackDirections = new List<Vector3>();
			return UiKit.Prefab(phase);
		}

		private static Commander BuildEnemies()
		{
			SpawnLocation spawnLocation = Part<SpawnLocation>("SpawnLocation");
			spawnLocation.gameObject.tag = ENEMY_TAG;
			spawnLocation.faction = enemyFaction;
			// Spawning covers the whole 400 by 400 world, set in 60 units from its border, with
			// spawn points 3 units apart from each other.
			spawnLocation.size = new Vector2(WORLD_SIZE, WORLD_SIZE);
			spawnLocation.borderOffset = SPAWN_OFFSET;
			spawnLocation.spawnPointOffset = SPAWN_POINT_OFFSET;

			Commander commander = Part<Commander>("Commander");
			commander.gameObject.tag = ENEMY_TAG;
			commander.faction = enemyFaction;
			commander.spawnLocation = spawnLocation;
			commander.enemiesData = BuildEnemiesData();
			commander.targets = new List<Target>();
			commander.turrets = new List<Turret>();
			return commander;
		}

		#endregion

		#region Scenario

		private static void BuildScenario(Commander commander)
		{
			GameObject node = Node("Scenario");
			// The scenario, its statistics and the faction data all sit on this one node.
			scenario = node.AddComponent<Scenario>();
			scenario.map = map;
			// These prefabs come from BuildStructures; they would be null if the scenario were
			// built before it.
			scenario.mainBasePrefab = mainBasePrefab;
			scenario.oilTowerPrefab = oilTowerPrefab;
			scenario.phasePrefab = BuildPhase(commander);
			scenario.enemyCommander = commander;
			scenario.phaseCount = PHASE_COUNT;
			scenario.debugMode = false;

			ScenarioStatistics statistics = node.AddComponent<ScenarioStatistics>();
			statistics.playerFaction = playerFaction;
			scenario.statistics = statistics;

			// BuildFactionData reads the structures and constructions that BuildStructures has
			// filled in.
			scenario.factionData = BuildFactionData(node);

			player = Part<Player>("Player");
			player.experienceCurve = UiKit.Linear();
			player.maxExpPerBattle = MAX_EXP_PER_BATTLE;
		}

		// Every structure and construction the player's side can save.
		private static FactionData BuildFactionData(GameObject node)
		{
			FactionData data = node.AddComponent<FactionData>();
			data.faction = playerFaction;
			// The prefab list holds the structures list (the nine structures from BuildStructures)
			// followed by the six constructions, in that order.
			List<Target> prefabs = new List<Target>(structures);
			prefabs.AddRange(constructions);
			data.prefabs = prefabs.ToArray();
			return data;
		}

		#endregion

		#region Camera

		// The rig moves on the ground; the camera looks down at it from the zoom's height.
		private static void BuildCamera()
		{
			CameraBorder border = Part<CameraBorder>("CameraBorder");
			// The border is a 200 by 200 area.
			border.width = CAMERA_BORDER;
			border.height = CAMERA_BORDER;

			dynamicCamera = Part<DynamicCamera>("DynamicCamera");
			dynamicCamera.kinetic = true;
			dynamicCamera.dampingRange = new Interval(CAMERA_MIN_DAMPING, CAMERA_MAX_DAMPING);
			dynamicCamera.minAcceleration = CAMERA_MIN_ACCELERATION;
			dynamicCamera.gluingCurve = UiKit.Linear();
			dynamicCamera.gluingRange = CAMERA_GLUING_RANGE;
			dynamicCamera.sensitivityRange = new Interval(CAMERA_MIN_SENSITIVITY, CAMERA_MAX_SENSITIVITY);
			dynamicCamera.zoomRange = new Interval(CAMERA_MIN_HEIGHT, CAMERA_MAX_HEIGHT);
			dynamicCamera.zoomSensitivityRate = CAMERA_ZOOM_SENSITIVITY;

			gameCamera = Part<Camera>("MainCamera", dynamicCamera.transform);
			gameCamera.gameObject.tag = "MainCamera";
			gameCamera.orthographic = false;
			gameCamera.fieldOfView = CAMERA_FIELD_OF_VIEW;
			// The orthographic size is set even though the camera is perspective, because
			// DynamicCamera reads it to turn pixels into world units.
			gameCamera.orthographicSize = CAMERA_ORTHOGRAPHIC_SIZE;
			gameCamera.nearClipPlane = 0.3f;
			gameCamera.transform.localRotation = Quaternion.Euler(CAMERA_PITCH, 0f, 0f);
			float height = (CAMERA_MIN_HEIGHT + CAMERA_MAX_HEIGHT) / 2f;
			// The height is (20 + 30) / 2 = 25, and the camera is pulled back by tan(30°) × 25 ≈
			// 14.43, to z ≈ -14.43. Pitched 60° down from there, its line of sight meets the
			// ground at the rig's origin.
			gameCamera.transform.localPosition = new Vector3(0f, height, -Mathf.Tan(Mathf.Deg2Rad * (90f - CAMERA_PITCH)) * height);
			// The audio listener rides on the game camera, so sounds are heard from the camera's
			// position.
			gameCamera.gameObject.AddComponent<AudioListener>();
			dynamicCamera.gameCamera = gameCamera;

			// The minimap shows the ground around the rig from above.
			miniMapCamera = Part<Camera>("MiniMapCamera", dynamicCamera.transform, Vector3.up * 100f);
			miniMapCamera.orthographic = true;
			// An orthographic size of 50 is half the view height: the camera looking straight down
			// from 100 units above shows 100 by 100 units around the rig.
			miniMapCamera.orthographicSize = MINI_MAP_SIZE;
			miniMapCamera.transform.localRotation = Quaternion.Euler(90f, 0f, 0f);

			MiniMapAlertSystem alertSystem = Part<MiniMapAlertSystem>("MiniMapAlertSystem", dynamicCamera.transform);
			alertSystem.size = new Vector2(MINI_MAP_SIZE, MINI_MAP_SIZE);
			// The border is 50 - 8 / 2 = 46 on each axis.
			alertSystem.border = new Vector2(MINI_MAP_SIZE - ALERT_RANGE / 2f, MINI_MAP_SIZE - ALERT_RANGE / 2f);
			alertSystem.alertPrefab = BuildAlert();
			alertSystem.alerts = new List<MiniMapAlert>();

			// The player's controller rides the rig: minimap taps are read around it.
			playerController = Part<PlayerController>("PlayerController", dynamicCamera.transform);
			playerController.gameObject.tag = PLAYER_TAG;
			playerController.player = player;
			playerController.dynamicCamera = dynamicCamera;
			// BuildBuildingTool clones the constructions array, so BuildStructures must already
			// have run.
			playerController.buildingTool = BuildBuildingTool();
			playerController.buildingGrid = buildingGrid;
			playerController.targetSelectionPrefab = targetSelectionPrefab;
			playerController.cancelButtonAsset = new ActionBar.ElementAssets("Cancel", UiKit.Texture("Cancel"));
			playerController.repairButtonAsset = new ActionBar.ElementAssets("Repair", UiKit.Texture("Repair"));
			playerController.destroyButtonAsset = new ActionBar.ElementAssets("Destroy", UiKit.Texture("Destroy"));
			playerController.upgradeButtonAsset = new ActionBar.ElementAssets("Upgrade", UiKit.Texture("Upgrade"));
			playerController.defaultPhaseColor = Color.blue;
			playerController.battlePhaseColor = Color.red;
			playerController.miniMapSize = MINI_MAP_SIZE;
		}

		private static BuildingTool BuildBuildingTool()
		{
			BuildingTool tool = Part<BuildingTool>("BuildingTool");
			// The array is cloned shallowly: the tool gets its own array, but it holds the same
			// construction prefabs as the static one.
			tool.constructions = (Construction[])constructions.Clone();
			return tool;
		}

		#endregion

		#region Weather, tutorial, obstacles

		private static void BuildWeather()
		{
			WeatherController weather = Part<WeatherController>("WeatherController");
			weather.map = map;
			weather.sandStormPrefab = BuildSandStorm();
			weather.activeTiles = new List<MapTile>();
			// The number of storms is recomputed every 20 to 40 seconds, at a rate between 0.1 and
			// 0.4 of the building area's tiles.
			weather.countUpdateDelay = new Interval(STORM_MIN_UPDATE, STORM_MAX_UPDATE);
			weather.stormRate = new Interval(STORM_MIN_RATE, STORM_MAX_RATE);
			weather.storms = new List<SandStorm>();
		}

		private static void BuildTutorial()
		{
			TutorialManager manager = Part<TutorialManager>("TutorialManager");
			TutorialPhaseStartedStage started = Part<TutorialPhaseStartedStage>("TutorialTurrets", manager.transform);
			started.phaseIndex = 0;
			TutorialPhaseCompletedStage completed = Part<TutorialPhaseCompletedStage>("TutorialSupply", manager.transform);
			completed.phaseIndex = 1;
			// The stages are listed in this order: the stage for the start of phase 0 comes before
			// the stage for the end of phase 1.
			manager.stages = new List<TutorialStage> { started, completed };
		}

		// A few rocks outside the first building area: they hold their cells of the grid.
		private static void BuildObstacles()
		{
			// These rocks lie about 54, 53 and 57 units from the origin.
			Vector3[] places = { new Vector3(-45f, 0f, 30f), new Vector3(40f, 0f, -35f), new Vector3(35f, 0f, 45f) };
			for (int i = 0; i < places.Length; i++) {
				Obstacle rock = Part<Obstacle>("Rock" + i);
				rock.transform.position = places[i];
				rock.navMeshObstacle = rock.gameObject.AddComponent<NavMeshObstacle>();
				Mesh("Model", rock.transform);
			}
		}

		// Parts nothing in the game's flow calls, held by the scene as in the game: the quality settings,
		// the demo's fog reference and the landscape generator beside the map.
		private static void BuildExtras()
		{
			Part<QualityConfigure>("QualityConfigure");
			MonoDemo demo = Part<MonoDemo>("MonoDemo");
			demo.fogOfWar = fogOfWar;
			// The landscape generator is added to the map's own GameObject, not to a node of its
			// own.
			LandscapeGenerator landscape = map.gameObject.AddComponent<LandscapeGenerator>();
			landscape.flat = false;
			landscape.grainRatio = 8f;
		}

		#endregion
	}
}
