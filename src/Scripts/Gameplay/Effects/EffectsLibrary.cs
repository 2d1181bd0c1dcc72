/*
 * Emits single particles of shared effects. Each overload looks up the scene's particle system for
 * an effect type and emits one particle at the given position. Any size, lifetime, velocity or
 * colour that a call leaves out is taken from that system's start settings, and velocity defaults
 * to zero.
 */
using UnityEngine;

// Particle effects shared by all mounts: one particle system per effect type, each call emits one particle.
public class EffectsLibrary : MonoBehaviour
{
	/// <summary>
	/// These values are cast to indices into particleSystems, so that array must list its systems
	/// in this same order.
	/// </summary>
	public enum EffectType
	{
		ShellExplosion,
		GraySmoke,
		Scorch,
		Tracer,
		Glow,
		RocketSmoke,
		WhiteSmoke
	}

	private static EffectsLibrary libraryReference;

	// Indexed by EffectType.
	public ParticleSystem[] particleSystems;

	/// <summary>
	/// The result of the first scene search is cached; once that object is destroyed the cached
	/// reference compares equal to null, and the search runs again.
	/// </summary>
	public static EffectsLibrary Find()
	{
		if (libraryReference == null)
		{
			libraryReference = (EffectsLibrary)FindObjectOfType(typeof(EffectsLibrary));
		}
		return libraryReference;
	}

	public void Emit(EffectType type, Vector3 position)
	{
		ParticleSystem system = particleSystems[(int)type];
		system.Emit(position, Vector3.zero, system.startSize, system.startLifetime, system.startColor);
	}

	public void Emit(EffectType type, Vector3 position, float size)
	{
		ParticleSystem system = particleSystems[(int)type];
		system.Emit(position, Vector3.zero, size, system.startLifetime, system.startColor);
	}

	public void Emit(EffectType type, Vector3 position, Vector3 velocity)
	{
		ParticleSystem system = particleSystems[(int)type];
		system.Emit(position, velocity, system.startSize, system.startLifetime, system.startColor);
	}

	public void Emit(EffectType type, Vector3 position, Vector3 velocity, float time)
	{
		ParticleSystem system = particleSystems[(int)type];
		// Here time replaces the system's start lifetime as the particle's lifetime.
		system.Emit(position, velocity, system.startSize, time, system.startColor);
	}

	public void Emit(EffectType type, Vector3 position, Vector3 velocity, float size, float time)
	{
		ParticleSystem system = particleSystems[(int)type];
		system.Emit(position, velocity, size, time, system.startColor);
	}

	public void Emit(EffectType type, Vector3 position, Color color)
	{
		ParticleSystem system = particleSystems[(int)type];
		system.Emit(position, Vector3.zero, system.startSize, system.startLifetime, color);
	}
}
