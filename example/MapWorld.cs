// Part of the example, a stand-in for the host (Unity's scenes, prefabs and player loop): it builds the scenes in code and runs the game.
using System.Collections.Generic;
using UnityEngine;

namespace Example
{
	// The world part of the Map scene: scenario, factions, map, enemies, structures, units, effects,
	// fog, weather, camera and ground, with their prefabs. MapUi builds the UI part after it.
	public static partial class MapWorld
	{
		#region Values (stated once)

		// Sides: the tags of the two factions' GameObjects (and of everything that belongs to them).
		public const string PLAYER_TAG = "Player";
		public const string ENEMY_TAG = "Enemy";

		// Scenario and player.
		private const int START_RESOURCES = 300;
		private const int PHASE_COUNT = 10;
		private const float MAX_EXP_PER_BATTLE = 10f;

		// Map: (2 * MAP_RADIUS + 1)^2 tiles of TILE_SIZE, resource points on the first rings.
		private const int MAP_RADIUS = 10;
		private const int RESOURCES_RADIUS = 5;
		private const float RESOURCES_RATE = 0.3f;
		private const float TILE_SIZE = 20f;
		private const int TILE_KINDS = 4;
		private const float RESOURCE_OFFSET = 5f;
		private const int RESOURCES_PER_POINT = 500;
		private static readonly Vector2 RESOURCES_POINT_SIZE = new Vector2(3f, 3f);
		private const float WORLD_SIZE = 400f;

		// Camera: a perspective camera looking down at the rig, zoom between two heights.
		private const float CAMERA_PITCH = 60f;
		private const float CAMERA_FIELD_OF_VIEW = 60f;
		// DynamicCamera turns pixels into world units with it: a drag moves the ground about with the finger.
		private const float CAMERA_ORTHOGRAPHIC_SIZE = 8f;
		private const float CAMERA_MIN_SENSITIVITY = 1f;
		private const float CAMERA_MAX_SENSITIVITY = 3f;
		private const float CAMERA_ZOOM_SENSITIVITY = 0.05f;
		private const float CAMERA_MIN_DAMPING = 5f;
		private const float CAMERA_MAX_DAMPING = 15f;
		private const float CAMERA_MIN_ACCELERATION = 0.1f;
		private const float CAMERA_GLUING_RANGE = 10f;
		private const float CAMERA_MIN_HEIGHT = 20f;
		private const float CAMERA_MAX_HEIGHT = 30f;
		private const float CAMERA_BORDER = 200f;
		// The minimap shows MINI_MAP_SIZE around the camera; its fog texture covers the world.
		private const float MINI_MAP_SIZE = 50f;
		private const int MINI_MAP_FOG_PIXELS = 256;
		private const int MINI_MAP_FOG_FADE_PIXELS = 2;
		private const float ALERT_RANGE = 8f;

		// Enemies: phase and wave timers (first phase -> last phase), pack sizes.
		private const float MIN_PHASE_COOLDOWN = 30f;
		private const float MAX_PHASE_COOLDOWN = 20f;
		private const float MIN_WAVE_COOLDOWN = 10f;
		private const float MAX_WAVE_COOLDOWN = 5f;
		private const int MIN_UNITS = 2;
		private const int MAX_UNITS = 10;
		private const int MIN_WAVES = 1;
		private const int MAX_WAVES = 5;
		private const int MIN_ATTACK_POINTS = 1;
		private const int MAX_ATTACK_POINTS = 3;
		private const float SPAWN_OFFSET = 60f;
		private const float SPAWN_POINT_OFFSET = 3f;

		// Structures: price, health, platform size, bound (taps, hits), interactive radius (trucks), fog range.
		private const int MAIN_BASE_PRICE = 250;
		private const float MAIN_BASE_HEALTH = 1000f;
		private static readonly Vector2 MAIN_BASE_SIZE = new Vector2(4f, 4f);
		private const float MAIN_BASE_BOUND = 3f;
		private const float MAIN_BASE_RADIUS = 5f;
		private const float MAIN_BASE_FOG = 30f;
		private static readonly float[] BUILDING_AREA_BY_LEVEL = { 50f, 70f, 90f, 110f };
		private static readonly Vector2 BUILDING_SIZE = new Vector2(3f, 3f);
		private const float BUILDING_BOUND = 2f;
		private const float BUILDING_RADIUS = 4f;
		private const float BUILDING_FOG = 15f;
		private const float REPAIR_PRICE_RATE = 0.75f;
		private const float REPAIR_SPEED_RATE = 0.05f;
		private const int OIL_TOWER_PRICE = 100;
		private const float OIL_TOWER_HEALTH = 300f;
		private const int OIL_INCOME = 10;
		private const float OIL_LOADING_TIME = 5f;
		private const int OIL_LOADING_PHASES = 5;
		private const int STORAGE_PRICE = 120;
		private const float STORAGE_HEALTH = 400f;
		private const float UPLOADING_TIME = 1f;
		private const int WAREHOUSE_PRICE = 150;
		private const float WAREHOUSE_HEALTH = 400f;
		private const float WAREHOUSE_LOAD_TIME = 1f;
		private const float SUPPLY_RANGE = 50f;
		private const float TRUCK_RESPAWN = 5f;
		private const float TRUCK_SPEED = 4f;
		private const float TRUCK_HEALTH = 50f;
		private const float TRUCK_BOUND = 1f;

		// Turrets: price, health, range, damage, cooldown, ammo; a level 2 turret has UPGRADE_RATE times the health and damage.
		private static readonly Vector2 TURRET_SIZE = new Vector2(2f, 2f);
		private const float TURRET_BOUND = 1.5f;
		private const float TURRET_RADIUS = 3f;
		private const float TURRET_FOG = 20f;
		private const float UPGRADE_RATE = 1.5f;
		private const int CANNON_PRICE = 100;
		private const int CANNON2_PRICE = 150;
		private const float CANNON_HEALTH = 300f;
		private const float CANNON_RANGE = 15f;
		private const float CANNON_DAMAGE = 25f;
		private const float CANNON_COOLDOWN = 1.5f;
		private const int CANNON_AMMO = 30;
		private const int ROCKET_PRICE = 150;
		private const int ROCKET2_PRICE = 200;
		private const float ROCKET_HEALTH = 250f;
		private const float ROCKET_RANGE = 18f;
		private const float ROCKET_DAMAGE = 15f;
		private const float ROCKET_COOLDOWN = 2f;
		private const int ROCKET_AMMO = 20;
		private const int ROCKETS = 2;
		private const int ROCKETS2 = 4;
		private const int MISSILE_PRICE = 200;
		private const float MISSILE_HEALTH = 250f;
		private const float MISSILE_RANGE = 22f;
		private const float MISSILE_DAMAGE = 15f;
		private const float MISSILE_COOLDOWN = 3f;
		private const int MISSILE_AMMO = 20;
		private const int MISSILES = 4;
		private const int MISSILE_TARGETS = 3;
		private const float MISSILE_ATTACK_ANGLE = 30f;
		// Weapons: turning speed (degrees a second), the angle within which they fire.
		private const float WEAPON_TURN_SPEED = 180f;
		private const float WEAPON_ATTACK_ANGLE = 10f;

		// Mounts: speeds, blast ranges (they hit every element of the target's side in range).
		private const float SHELL_SPEED = 20f;
		private const float BULLET_SPEED = 40f;
		private const float ROCKET_SPEED = 15f;
		private const float BOMB_FALL_SPEED = 15f;
		private const float BLAST_RANGE = 3f;
		private const float BOMB_BLAST_RANGE = 4f;

		// Constructions: build time and refund.
		private const float TURRET_BUILD_TIME = 10f;
		private const float STRUCTURE_BUILD_TIME = 15f;
		private const float CONSTRUCTION_HEALTH = 150f;
		private const float REFUND_RATE = 0.5f;

		// Units: health (first phase -> last phase), speed, bound, damage, cooldown, ranges.
		private const float TANK_MIN_HEALTH = 100f;
		private const float TANK_MAX_HEALTH = 300f;
		private const float TANK_SPEED = 3f;
		private const float TANK_BOUND = 1.5f;
		private const float TANK_DAMAGE = 20f;
		private const float TANK_COOLDOWN = 2f;
		private const float SOLDIER_MIN_HEALTH = 20f;
		private const float SOLDIER_MAX_HEALTH = 60f;
		private const float SOLDIER_SPEED = 2f;
		private const float SOLDIER_BOUND = 0.75f;
		private const float SOLDIER_DAMAGE = 5f;
		private const float SOLDIER_COOLDOWN = 1f;
		private const float SOLDIER_MAX_ATTACK_RANGE = 6f;
		private const float SOLDIER_MIN_ATTACK_RANGE = 5f;
		private const float HELICOPTER_MIN_HEALTH = 80f;
		private const float HELICOPTER_MAX_HEALTH = 200f;
		private const float HELICOPTER_SPEED = 5f;
		private const float HELICOPTER_BOUND = 2f;
		private const float HELICOPTER_HEIGHT = 4f;
		private const float HELICOPTER_DAMAGE = 10f;
		private const float HELICOPTER_COOLDOWN = 3f;
		private const float BOMBER_MIN_HEALTH = 100f;
		private const float BOMBER_MAX_HEALTH = 250f;
		private const float BOMBER_SPEED = 6f;
		// Turns fast enough to pass its route's points (an orbit's radius is about speed / (1.5 * turn)).
		private const float BOMBER_TURN = 10f;
		private const float BOMBER_BOUND = 2.5f;
		private const float BOMBER_DAMAGE = 50f;
		private const float BOMBING_COOLDOWN = 0.5f;
		private const float BOMBING_MIN_LINE = 20f;
		private const float BOMBING_MAX_LINE = 30f;
		private const float AGRO_DISTANCE = 15f;
		private const float MAX_ATTACK_RANGE = 10f;
		private const float MIN_ATTACK_RANGE = 8f;
		// A killed tank or helicopter drops a barrel when Random.value < BARREL_CHANCE.
		private const float BARREL_CHANCE = 0.6f;
		private const int BARREL_REWARD = 5;
		private const float BARREL_SPEED = 4f;

		// Effects.
		private const float EXPLOSION_TIME = 2f;
		private const float WRECK_TIME = 10f;

		// Weather: storms last STORM_TIME; every STORM_UPDATE their count is set to STORM_RATE times the tiles of the building area.
		private const float STORM_MIN_TIME = 15f;
		private const float STORM_MAX_TIME = 30f;
		private const float STORM_MIN_UPDATE = 20f;
		private const float STORM_MAX_UPDATE = 40f;
		private const float STORM_MIN_RATE = 0.1f;
		private const float STORM_MAX_RATE = 0.4f;

		#endregion

		#region Prefabs and scene objects for the UI and the tests

		// One construction per buildable structure, in the action bar's order.
		public static Construction[] constructions;
		// Every structure prefab (incl. upgrades), every truck prefab: their status bars come from MapUi.
		public static List<Structure> structures = new List<Structure>();
		public static List<Truck> trucks = new List<Truck>();
		// Unit prefabs (enemies) and the parachute that drops a soldier.
		public static List<Unit> units = new List<Unit>();
		public static Parachute parachute;

		public static Scenario scenario;
		public static PlayerController playerController;
		public static DynamicCamera dynamicCamera;
		public static Camera gameCamera;
		public static Camera miniMapCamera;
		// The ground plane (y = 0) that touches are cast on.
		public static BoxCollider ground;

		#endregion

		// Builds the world of the Map scene (called by Scenes before MapUi.Build).
		public static void Build()
		{
			structures = new List<Structure>();
			trucks = new List<Truck>();
			units = new List<Unit>();

			BuildScene();
		}
	}
}
