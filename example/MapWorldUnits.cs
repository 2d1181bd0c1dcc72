// Part of the example, a stand-in for the host (Unity's scenes, prefabs and player loop): it builds the scenes in code and runs the game.
using UnityEngine;
using UnityHost;

namespace Example
{
	// The enemy units (tank, soldier, helicopter, bomber, their wreck, the parachute), their weapons and mounts.
	public static partial class MapWorld
	{
		/// <summary>
		/// These four prefab references start null and are filled by BuildMounts. AddCannon,
		/// AddRocketLauncher, AddRifle and BuildBomber copy them into their weapons, so BuildMounts
		/// has to run before any of those builders or the weapons would get a null mountPrefab.
		/// </summary>
		private static Shell shellPrefab;
		private static Bullet bulletPrefab;
		private static Rocket rocketPrefab;
		private static Bomb bombPrefab;

		#region Mounts

		/// <summary>
		/// Builds the four projectile prefabs in one pattern: create the part, set its fields, then
		/// register it with UiKit.Prefab. Shell, rocket and bomb share the explosion sound and get
		/// a "Model" mesh child.
		/// </summary>
		private static void BuildMounts()
		{
			shellPrefab = Part<Shell>("Shell");
			shellPrefab.speed = SHELL_SPEED;
			shellPrefab.heightRate = 0.2f;
			shellPrefab.obstacleBoundOffset = 0.5f;
			shellPrefab.explosionRange = BLAST_RANGE;
			shellPrefab.soundEffect = explosionSoundPrefab;
			Mesh("Model", shellPrefab.transform);
			UiKit.Prefab(shellPrefab);

			// The bullet gets only a speed: no mesh, explosion range or sound, unlike the other
			// three mounts.
			bulletPrefab = Part<Bullet>("Bullet");
			bulletPrefab.speed = BULLET_SPEED;
			UiKit.Prefab(bulletPrefab);

			rocketPrefab = Part<Rocket>("Rocket");
			rocketPrefab.speed = ROCKET_SPEED;
			rocketPrefab.startAimRatio = 1f;
			rocketPrefab.aimSpeed = 5f;
			rocketPrefab.explosionRange = BLAST_RANGE;
			rocketPrefab.soundEffect = explosionSoundPrefab;
			Mesh("Model", rocketPrefab.transform);
			UiKit.Prefab(rocketPrefab);

			bombPrefab = Part<Bomb>("Bomb");
			// The bomb's gravity is a straight downward vector whose length is BOMB_FALL_SPEED, so
			// it has no sideways part.
			bombPrefab.gravity = Vector3.down * BOMB_FALL_SPEED;
			bombPrefab.rotateSmooth = 2f;
			// Bombs use their own BOMB_BLAST_RANGE, while shells and rockets share BLAST_RANGE.
			bombPrefab.explosionRange = BOMB_BLAST_RANGE;
			bombPrefab.soundEffect = explosionSoundPrefab;
			Mesh("Model", bombPrefab.transform);
			UiKit.Prefab(bombPrefab);
		}

		#endregion

		#region Weapons (parts of a unit's or a turret's tree)

		// A cannon on its own node with one barrel per fire point; fires shells.
		private static Cannon AddCannon(Transform parent, Transform platform, Weapon.Type type, int barrels, Vector3 localPosition)
		{
			// The parent decides where the cannon sits in the tree, for example the tank's model
			// node. The platform is passed separately; the tank passes its root transform here.
			Cannon cannon = Part<Cannon>("Cannon", parent, localPosition);
			cannon.type = type;
			cannon.rotateSpeed = WEAPON_TURN_SPEED;
			cannon.attackAngle = WEAPON_ATTACK_ANGLE;
			cannon.platform = platform;
			cannon.mountPrefab = shellPrefab;
			// firePoints and barrelTransforms are both sized to the barrel count and filled in the
			// same loop, so index i in each array refers to the same barrel.
			cannon.firePoints = new Transform[barrels];
			CannonAnimation animation = cannon.gameObject.AddComponent<CannonAnimation>();
			animation.animationCurve = Bump();
			animation.animationTime = 0.3f;
			// fireVector points backward along local z, opposite to the fire points, which sit at
			// +z on each barrel.
			animation.fireVector = new Vector3(0f, 0f, -0.3f);
			animation.barrelTransforms = new Transform[barrels];
			for (int i = 0; i < barrels; i++) {
				// Spaces the barrels 0.4 apart, centred on x = 0. For 3 barrels, i = 0, 1, 2 gives
				// (0-1)*0.4 = -0.4, then 0, then 0.4; for 2 barrels it gives -0.2 and 0.2. A
				// single barrel sits at 0.
				float x = barrels > 1 ? (i - (barrels - 1) / 2f) * 0.4f : 0f;
				Transform barrel = Mesh("Barrel" + i, cannon.transform, new Vector3(x, 0f, 0.5f)).transform;
				animation.barrelTransforms[i] = barrel;
				// The fire point is a child of the barrel, one unit ahead of it, so it moves with
				// whatever the animation does to that barrel.
				cannon.firePoints[i] = Node("FirePoint" + i, barrel, new Vector3(0f, 0f, 1f)).transform;
			}
			cannon.fireAnimation = animation;
			// Two audio sources and two shot clips; each shot's pitch falls within the 0.9 to 1.1
			// interval.
			cannon.audioSources = UiKit.Sources(cannon.transform, 2);
			cannon.audioClips = Clips("CannonShot1", "CannonShot2");
			cannon.soundPitch = new Interval(0.9f, 1.1f);
			return cannon;
		}

		// A launcher with that many rockets on its pods; fires them one after another at one target.
		private static RocketLauncher AddRocketLauncher(Transform parent, Transform platform, Weapon.Type type, int rockets, Vector3 localPosition)
		{
			// This differs from AddMultiRocketLauncher only in its component type, its 0.1 s
			// launch delay (against 0.15 s) and its clip name.
			RocketLauncher launcher = Part<RocketLauncher>("RocketLauncher", parent, localPosition);
			launcher.type = type;
			launcher.rotateSpeed = WEAPON_TURN_SPEED;
			launcher.attackAngle = WEAPON_ATTACK_ANGLE;
			launcher.platform = platform;
			launcher.mountPrefab = rocketPrefab;
			launcher.launchDelay = 0.1f;
			// Each launch point also carries a visible "Rocket" mesh, so the pods show as many
			// rockets as the count passed in.
			launcher.launchPoints = LaunchPoints(launcher.transform, rockets);
			launcher.audioSources = UiKit.Sources(launcher.transform, 2);
			launcher.audioClip = UiKit.Clip("RocketLaunch");
			launcher.soundPitch = new Interval(0.9f, 1.1f);
			return launcher;
		}

		// A launcher that fires its rockets at several targets.
		private static MultiRocketLauncher AddMultiRocketLauncher(Transform parent, Transform platform, Weapon.Type type, int rockets, Vector3 localPosition)
		{
			MultiRocketLauncher launcher = Part<MultiRocketLauncher>("MultiRocketLauncher", parent, localPosition);
			launcher.type = type;
			launcher.rotateSpeed = WEAPON_TURN_SPEED;
			launcher.attackAngle = WEAPON_ATTACK_ANGLE;
			launcher.platform = platform;
			launcher.mountPrefab = rocketPrefab;
			launcher.launchDelay = 0.15f;
			launcher.launchPoints = LaunchPoints(launcher.transform, rockets);
			launcher.audioSources = UiKit.Sources(launcher.transform, 2);
			launcher.audioClip = UiKit.Clip("MissileLaunch");
			launcher.soundPitch = new Interval(0.9f, 1.1f);
			return launcher;
		}

		/// <summary>
		/// Places count launch points 0.3 apart in x, centred on the launcher, each 0.2 up and 0.5
		/// ahead. For count 4, x runs -0.45, -0.15, 0.15 and 0.45. A count of 0 returns an empty
		/// array.
		/// </summary>
		private static AObject[] LaunchPoints(Transform parent, int count)
		{
			AObject[] points = new AObject[count];
			for (int i = 0; i < count; i++) {
				float x = (i - (count - 1) / 2f) * 0.3f;
				points[i] = Point("LaunchPoint" + i, parent, new Vector3(x, 0.2f, 0.5f));
				Mesh("Rocket", points[i].transform);
			}
			return points;
		}

		// A rifle whose animator goes Idle -Aim-> Aimed and back with Reset.
		private static Rifle AddRifle(Transform parent, Transform platform)
		{
			// The rifle always sits at chest height under the given parent and is always a Land
			// weapon. It turns twice as fast as the other weapons.
			Rifle rifle = Part<Rifle>("Rifle", parent, new Vector3(0f, 1.2f, 0.2f));
			rifle.type = Weapon.Type.Land;
			rifle.rotateSpeed = WEAPON_TURN_SPEED * 2f;
			rifle.attackAngle = WEAPON_ATTACK_ANGLE;
			rifle.platform = platform;
			rifle.mountPrefab = bulletPrefab;
			rifle.firePoint = Node("FirePoint", rifle.transform, new Vector3(0f, 0f, 0.6f)).transform;
			rifle.fireDelay = 0.1f;
			rifle.animator = rifle.gameObject.AddComponent<Animator>();
			// Fire loops back to the current state in both Idle and Aimed, so shooting never
			// changes the aim state. Aim while already Aimed and Reset while Idle are also no-ops.
			rifle.animator.runtimeAnimatorController = Host.AnimatorController("Idle",
				"Idle -Aim-> Aimed", "Idle -Fire-> Idle", "Idle -Reset-> Idle",
				"Aimed -Aim-> Aimed", "Aimed -Fire-> Aimed", "Aimed -Reset-> Idle");
			return rifle;
		}

		#endregion

		#region Units

		// A navmesh agent and the Movement that drives it, on the unit's (or truck's) root.
		private static Movement AddMovement(Target unit, float speed, Movement.PitchEffect pitchEffect, Transform model)
		{
			// The agent and the Movement get the same speed value, so the two stay in step. The
			// agent turns up to 360 degrees per second and stops 0.25 units short of its
			// destination.
			NavMeshAgent agent = unit.gameObject.AddComponent<NavMeshAgent>();
			agent.speed = speed;
			agent.angularSpeed = 360f;
			agent.stoppingDistance = 0.25f;
			Movement movement = unit.gameObject.AddComponent<Movement>();
			movement.navMeshAgent = agent;
			movement.speed = speed;
			movement.pitchEffect = pitchEffect;
			// Movement tilts this model node rather than the unit's root. The tank passes
			// PitchEffect.Land, the soldier None and the helicopter Air.
			movement.model = model;
			movement.maxPitchAngle = 10f;
			movement.pitchSmoothRatio = 1f;
			return movement;
		}

		/// <summary>
		/// Shared setup for every enemy unit. Every unit gets priority 1, and attackPriority comes
		/// from the caller: soldier 1, tank and helicopter 2, bomber 3.
		/// </summary>
		private static void SetUnit(Unit unit, Target.Type type, float bound, float minHealth, float maxHealth, int attackPriority)
		{
			unit.gameObject.tag = ENEMY_TAG;
			unit.type = type;
			unit.bound = bound;
			unit.priority = 1;
			unit.attackPriority = attackPriority;
			// Mounts home on air units (obstacles) and hit the ground near land units.
			unit.obstacle = type != Target.Type.Land;
			// Taps go to the player's structures and to the ground, not to enemies.
			unit.disable = true;
			unit.minHealth = minHealth;
			unit.maxHealth = maxHealth;
			// Each unit starts at its minHealth; maxHealth is stored separately as the upper
			// value.
			unit.health = minHealth;
			unit.miniMapAlert = true;
			unit.battleExperience = 1f;
		}

		/// <summary>
		/// Builds the tank as a root with a Model node under it holding the view, the hull and the
		/// cannon. The root carries the movement, the engine sound and the unit settings.
		/// </summary>
		private static Tank BuildTank()
		{
			Tank tank = Part<Tank>("Tank");
			SetUnit(tank, Target.Type.Land, TANK_BOUND, TANK_MIN_HEALTH, TANK_MAX_HEALTH, 2);
			Transform model = Node("Model", tank.transform).transform;
			model.gameObject.AddComponent<UnitView>();
			Mesh("Hull", model);
			tank.movement = AddMovement(tank, TANK_SPEED, Movement.PitchEffect.Land, model);
			tank.center = Vector3.up;
			tank.weapon = AddCannon(model, tank.transform, Weapon.Type.Land, 1, new Vector3(0f, 1f, 0f));
			// Renderers are collected after the cannon is attached, so the barrel meshes under the
			// model are included; passing true also picks up inactive children.
			tank.renderers = model.GetComponentsInChildren<Renderer>(true);
			tank.damage = TANK_DAMAGE;
			tank.cooldown = TANK_COOLDOWN;
			tank.agroDistance = AGRO_DISTANCE;
			tank.maxAttackRange = MAX_ATTACK_RANGE;
			tank.minAttackRange = MIN_ATTACK_RANGE;
			tank.explosionEffect = explosionPrefab;
			tank.bonusChance = BARREL_CHANCE;
			tank.bonusReward = BARREL_REWARD;
			tank.barrelPrefab = barrelPrefab;
			tank.audioSource = Sound("Engine", tank.transform, UiKit.Clip("TankEngine"));
			tank.enginePitchRange = new Interval(0.5f, 1f);
			tank.engineVolumeRange = new Interval(0.5f, 1f);
			return UiKit.Prefab(tank);
		}

		/// <summary>
		/// The soldier's animator starts in Run and can reach Dead from any state through Die.
		/// </summary>
		private static Soldier BuildSoldier()
		{
			Soldier soldier = Part<Soldier>("Soldier");
			SetUnit(soldier, Target.Type.Land, SOLDIER_BOUND, SOLDIER_MIN_HEALTH, SOLDIER_MAX_HEALTH, 1);
			Transform model = Node("Model", soldier.transform).transform;
			model.gameObject.AddComponent<UnitView>();
			Mesh("Body", model);
			soldier.movement = AddMovement(soldier, SOLDIER_SPEED, Movement.PitchEffect.None, model);
			soldier.center = Vector3.up;
			soldier.animator = model.gameObject.AddComponent<Animator>();
			soldier.animator.runtimeAnimatorController = Host.AnimatorController("Run", "Any -Die-> Dead");
			soldier.weapon = AddRifle(model, soldier.transform);
			soldier.renderers = model.GetComponentsInChildren<Renderer>(true);
			soldier.damage = SOLDIER_DAMAGE;
			soldier.cooldown = SOLDIER_COOLDOWN;
			soldier.agroDistance = AGRO_DISTANCE;
			soldier.maxAttackRange = SOLDIER_MAX_ATTACK_RANGE;
			soldier.minAttackRange = SOLDIER_MIN_ATTACK_RANGE;
			soldier.shadow = Mesh("Shadow", soldier.transform).transform;
			soldier.audioSources = UiKit.Sources(soldier.transform, 2);
			soldier.attackClip = UiKit.Clip("RifleShot");
			soldier.deadClips = Clips("SoldierDeath1", "SoldierDeath2");
			soldier.soundPitch = new Interval(0.9f, 1.1f);
			return UiKit.Prefab(soldier);
		}

		private static Helicopter BuildHelicopter()
		{
			Helicopter helicopter = Part<Helicopter>("Helicopter");
			SetUnit(helicopter, Target.Type.LowAir, HELICOPTER_BOUND, HELICOPTER_MIN_HEALTH, HELICOPTER_MAX_HEALTH, 2);
			Transform model = Node("Model", helicopter.transform, Vector3.up * HELICOPTER_HEIGHT).transform;
			helicopter.modelTransform = model;
			model.gameObject.AddComponent<UnitView>();
			helicopter.mainEngine = Mesh("MainRotor", model, new Vector3(0f, 0.8f, 0f)).transform;
			helicopter.tailEngine = Mesh("TailRotor", model, new Vector3(0f, 0.3f, -2f)).transform;
			Mesh("Body", model);
			helicopter.movement = AddMovement(helicopter, HELICOPTER_SPEED, Movement.PitchEffect.Air, model);
			helicopter.center = Vector3.up * HELICOPTER_HEIGHT;
			// The helicopter's rocket launcher is a Land weapon with ROCKETS rockets, mounted
			// below and slightly ahead of the body.
			helicopter.weapon = AddRocketLauncher(model, helicopter.transform, Weapon.Type.Land, ROCKETS, new Vector3(0f, -0.5f, 0.5f));
			helicopter.damage = HELICOPTER_DAMAGE;
			helicopter.cooldown = HELICOPTER_COOLDOWN;
			helicopter.agroDistance = AGRO_DISTANCE;
			helicopter.maxAttackRange = MAX_ATTACK_RANGE;
			helicopter.minAttackRange = MIN_ATTACK_RANGE;
			helicopter.explosionEffect = explosionPrefab;
			helicopter.barrelPrefab = barrelPrefab;
			helicopter.bonusChance = BARREL_CHANCE;
			helicopter.bonusReward = BARREL_REWARD;
			helicopter.audioSource = Sound("Engine", helicopter.transform, UiKit.Clip("HelicopterEngine"));
			// The main rotor spins about y and the tail rotor about x, each by the 1080-degree
			// vector set here.
			helicopter.mainEngineRotateAngle = new Vector3(0f, 1080f, 0f);
			helicopter.tailEngineRotateAngle = new Vector3(1080f, 0f, 0f);
			helicopter.enginePitchRange = new Interval(0.8f, 0.9f);
			// Collected only after the rotors, body and launcher are attached, so their renderers
			// are included; the shadow added next, under the root, is not.
			helicopter.renderers = model.GetComponentsInChildren<Renderer>(true);
			helicopter.shadowTransform = Mesh("Shadow", helicopter.transform).transform;
			helicopter.shadowDefaultScale = Vector3.one;
			helicopter.shadowPitchScale = new Vector3(1f, 1f, 0.8f);
			return UiKit.Prefab(helicopter);
		}

		// The falling wreck a bomber leaves.
		private static ShotDownAirplane BuildShotDownAirplane()
		{
			// The wreck is not a Unit and never passes through SetUnit, so it gets no tag, health
			// or priority.
			ShotDownAirplane wreck = Part<ShotDownAirplane>("ShotDownAirplane");
			wreck.explosionEffect = explosionPrefab;
			wreck.viewTranform = Node("View", wreck.transform).transform;
			Mesh("Body", wreck.viewTranform);
			wreck.shadowTransform = Mesh("Shadow", wreck.transform).transform;
			wreck.enginesTransforms = new Transform[] {
				Mesh("Engine0", wreck.viewTranform, new Vector3(-1.5f, 0f, 0.5f)).transform,
				Mesh("Engine1", wreck.viewTranform, new Vector3(1.5f, 0f, 0.5f)).transform
			};
			wreck.engineRotate = new Vector3(0f, 0f, 720f);
			wreck.smokeDeltaTime = 0.1f;
			wreck.smokeDeltaPosition = 0.5f;
			wreck.smokeColor = Color.gray;
			wreck.groundHeight = 0f;
			wreck.gravity = new Vector3(0f, -4f, 0f);
			// The wreck moves at three quarters of the bomber's speed; for example, a BOMBER_SPEED
			// of 8 gives 6.
			wreck.speed = BOMBER_SPEED * 0.75f;
			return UiKit.Prefab(wreck);
		}

		/// <summary>
		/// Takes the wreck prefab as a parameter, which is why BuildUnits builds the wreck first.
		/// Unlike the other units, the bomber gets no AddMovement; it is given its own speed, turn
		/// and pitch settings instead.
		/// </summary>
		private static Bomber BuildBomber(ShotDownAirplane wreck)
		{
			Bomber bomber = Part<Bomber>("Bomber");
			SetUnit(bomber, Target.Type.HighAir, BOMBER_BOUND, BOMBER_MIN_HEALTH, BOMBER_MAX_HEALTH, 3);
			bomber.viewTransform = Node("View", bomber.transform).transform;
			bomber.viewTransform.gameObject.AddComponent<UnitView>();
			bomber.shadowTransform = Mesh("Shadow", bomber.transform).transform;
			bomber.enginesTransforms = new Transform[] {
				Mesh("Engine0", bomber.viewTransform, new Vector3(-1.5f, 0f, 0.5f)).transform,
				Mesh("Engine1", bomber.viewTransform, new Vector3(1.5f, 0f, 0.5f)).transform
			};
			Mesh("Body", bomber.viewTransform);
			// Body is added just before this line so that it is included; the shadow sits under
			// the root and is left out.
			bomber.renderers = bomber.viewTransform.GetComponentsInChildren<Renderer>(true);
			bomber.engineRotateAngle = new Vector3(0f, 0f, 1080f);
			bomber.minShadowSize = 0.7f;
			bomber.speed = BOMBER_SPEED;
			bomber.smoothRotation = BOMBER_TURN;
			bomber.maxPitchAngle = 30f;
			bomber.pitchSmooth = 1f;
			bomber.shotDownAirplane = wreck;
			bomber.bombPrefab = bombPrefab;
			// The two bomb spawn points sit under the view, 0.5 to each side and 0.5 below it.
			bomber.bombSpawnerPoints = new Transform[] {
				Node("BombPoint0", bomber.viewTransform, new Vector3(-0.5f, -0.5f, 0f)).transform,
				Node("BombPoint1", bomber.viewTransform, new Vector3(0.5f, -0.5f, 0f)).transform
			};
			bomber.bombingCooldown = BOMBING_COOLDOWN;
			bomber.bombingLineDistance = new Interval(BOMBING_MIN_LINE, BOMBING_MAX_LINE);
			bomber.damage = BOMBER_DAMAGE;
			return UiKit.Prefab(bomber);
		}

		// A soldier that comes down by parachute (nothing in the game drops one; the tests may).
		private static Parachute BuildParachute(Unit soldier)
		{
			// The chute shows a soldier mesh under a canopy placed 2 units above it, and holds the
			// soldier prefab passed in as its unitPrefab.
			Parachute chute = Part<Parachute>("Parachute");
			chute.viewTransform = Node("View", chute.transform).transform;
			chute.unitView = Mesh("Soldier", chute.viewTransform).gameObject;
			chute.parachuteTransform = Mesh("Canopy", chute.viewTransform, new Vector3(0f, 2f, 0f)).transform;
			chute.shadowTransform = Mesh("Shadow", chute.transform).transform;
			chute.wavingCurve = UiKit.Linear();
			chute.wavingAngle = new Vector3(0f, 0f, 10f);
			chute.appearScaleCurve = UiKit.Linear();
			chute.shadowAppearScaleCurve = UiKit.Linear();
			chute.shadowScaleCurve = UiKit.Linear();
			chute.disappearScaleCurve = AnimationCurve.Linear(0f, 1f, 1f, 0f);
			chute.shadowDisappearScaleCurve = AnimationCurve.Linear(0f, 1f, 1f, 0f);
			chute.unitPrefab = soldier;
			chute.appearTime = 0.25f;
			chute.gravity = 3f;
			return UiKit.Prefab(chute);
		}

		/// <summary>
		/// BuildMounts has to come first, because every unit builder reads the mount prefabs. The
		/// units are then appended in the order soldier, tank, helicopter, bomber.
		/// </summary>
		private static void BuildUnits()
		{
			BuildMounts();
			units.Add(BuildSoldier());
			units.Add(BuildTank());
			units.Add(BuildHelicopter());
			units.Add(BuildBomber(BuildShotDownAirplane()));
			// units[0] is the soldier added above only if the list was empty when BuildUnits
			// began.
			parachute = BuildParachute(units[0]);
		}

		#endregion
	}
}
