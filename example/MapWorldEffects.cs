// Part of the example, a stand-in for the host (Unity's scenes, prefabs and player loop): it builds the scenes in code and runs the game.
using UnityEngine;

namespace Example
{
	// Effects (explosions, wrecks, sounds, particles, sandstorm), barrels, the selection ring, minimap alerts.
	public static partial class MapWorld
	{
		/// <summary>
		/// Set here and read by the structure builders as the explosion of each structure, truck
		/// and construction, so BuildScene has to run BuildEffects before BuildStructures.
		/// </summary>
		private static Effect explosionPrefab;
		/// <summary>
		/// Turrets use this wreck in place of the plain explosion: NewTurret overrides
		/// explosionEffect with it.
		/// </summary>
		private static Effect wreckPrefab;
		private static Effect explosionSoundPrefab;
		private static Barrel barrelPrefab;
		/// <summary>
		/// PlayerController receives this prefab in BuildCamera, which therefore runs after
		/// BuildEffects.
		/// </summary>
		private static TargetSelection targetSelectionPrefab;

		private static void BuildEffects()
		{
			// The effects library is made first but is never passed through UiKit.Prefab: it stays
			// a single object in the scene.
			BuildEffectsLibrary();

			explosionPrefab = Part<Effect>("Explosion");
			explosionPrefab.lifetime = EXPLOSION_TIME;
			Mesh("Fire", explosionPrefab.transform);
			Sound("Sound", explosionPrefab.transform, UiKit.Clip("Explosion"));
			UiKit.Prefab(explosionPrefab);

			// A turret's wreck: its base and its weapon, each turned as they were.
			wreckPrefab = Part<Effect>("TurretWreck");
			wreckPrefab.lifetime = WRECK_TIME;
			Mesh("Base", wreckPrefab.transform);
			// The weapon mesh sits one unit above the base, the same height at which the turret
			// builders mount their weapons at (0, 1, 0).
			Mesh("Weapon", wreckPrefab.transform, Vector3.up);
			Sound("Sound", wreckPrefab.transform, UiKit.Clip("Explosion"));
			UiKit.Prefab(wreckPrefab);

			explosionSoundPrefab = Part<Effect>("ExplosionSound");
			explosionSoundPrefab.lifetime = EXPLOSION_TIME;
			// It has the same two-second lifetime as the explosion but plays the "Hit" clip and
			// has no fire mesh.
			Sound("Sound", explosionSoundPrefab.transform, UiKit.Clip("Hit"));
			UiKit.Prefab(explosionSoundPrefab);

			barrelPrefab = Part<Barrel>("Barrel");
			barrelPrefab.gameObject.tag = PLAYER_TAG;
			barrelPrefab.bound = 1f;
			// A barrel's priority of 2 is above the priority of 1 that structures and
			// constructions get.
			barrelPrefab.priority = 2;
			barrelPrefab.speed = BARREL_SPEED;
			Mesh("Model", barrelPrefab.transform);
			UiKit.Prefab(barrelPrefab);

			targetSelectionPrefab = Part<TargetSelection>("TargetSelection");
			Mesh("Ring", targetSelectionPrefab.transform);
			UiKit.Prefab(targetSelectionPrefab);
		}

		// One particle system per effect type.
		private static void BuildEffectsLibrary()
		{
			EffectsLibrary library = Part<EffectsLibrary>("EffectsLibrary");
			// The array is indexed by (int)type, so the enum's values must run from 0 to Length -
			// 1 for every system to land in its own slot.
			System.Array types = System.Enum.GetValues(typeof(EffectsLibrary.EffectType));
			library.particleSystems = new ParticleSystem[types.Length];
			foreach (EffectsLibrary.EffectType type in types) {
				ParticleSystem system = Part<ParticleSystem>(type.ToString(), library.transform);
				system.startSize = 1f;
				system.startLifetime = 1f;
				system.startColor = Color.white;
				library.particleSystems[(int)type] = system;
			}
		}

		private static MiniMapAlert BuildAlert()
		{
			MiniMapAlert alert = Part<MiniMapAlert>("MiniMapAlert");
			// The alert system in BuildCamera keeps alerts inside a border set in by half of this
			// range, that is MINI_MAP_SIZE - 4.
			alert.range = ALERT_RANGE;
			alert.meshRenderer = Mesh("Arrow", alert.transform);
			alert.blinkAnimation = alert.gameObject.AddComponent<MeshBlinkAnimation>();
			alert.blinkAnimation.meshRenderer = alert.meshRenderer;
			alert.blinkAnimation.frequency = 2f;
			// locatable is set to false so that the alert prefab itself is not treated as
			// something that can be located.
			alert.locatable = false;
			return UiKit.Prefab(alert);
		}

		private static SandStorm BuildSandStorm()
		{
			SandStorm storm = Part<SandStorm>("SandStorm");
			// Each storm lasts for a time chosen between 15 and 30 seconds.
			storm.time = new Interval(STORM_MIN_TIME, STORM_MAX_TIME);
			storm.fadeTime = 5f;
			storm.volume = 0.5f;
			// Because the source plays on awake, the wind sound starts as soon as a storm is
			// enabled.
			storm.audioSource = Sound("Wind", storm.transform, UiKit.Clip("SandStorm"));
			StormAnimation animation = storm.gameObject.AddComponent<StormAnimation>();
			animation.meshRenderer = Mesh("Dust", storm.transform);
			animation.meshRenderer.material.SetColor("_Color", new Color(0.8f, 0.7f, 0.5f, 1f));
			animation.meshRenderer.material.SetColor("_DustColor", new Color(0.9f, 0.8f, 0.6f, 1f));
			animation.wispVelocity = new Vector2(0.1f, 0.05f);
			animation.cloudVelocity = new Vector2(0.05f, 0.02f);
			animation.dustVelocity = new Vector2(0.2f, 0.1f);
			// This fade time matches the storm's own fadeTime of 5, so the dust and the sound fade
			// over the same span.
			animation.fadeTime = 5f;
			storm.stormAnimation = animation;
			return UiKit.Prefab(storm);
		}
	}
}
