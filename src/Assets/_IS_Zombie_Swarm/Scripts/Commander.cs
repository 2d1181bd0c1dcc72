/*
 * Plans attacks for the spawning side: it tracks the opposing side's structures and turrets as
 * they are added and destroyed, picks attack directions that avoid turret coverage, and feeds
 * enemy sightings to registered observers. The targets and turrets lists fill from the faction
 * event subscribed in Awake and drain through each entry's onDestroyed event, and both the
 * direction search and the nearest-point queries read them. FixedUpdate rechecks one observer per
 * physics step in round-robin order, keeping enemiesMap as each observer's current set of enemies
 * in range. Assistance marks count, per target, how many attackers have claimed it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

public class Commander : AObject
{
	private const float DIRECTION_ANGLE = 30f;
	private const float MIN_RANDOM_ANGLE = 30f;
	private const float MAX_RANDOM_ANGLE = 60f;
	private const float AGRO_RANGE = 5f;

	private const float RESPAWN_CHANCE = 0.25f;

	public Faction faction;
	public SpawnLocation spawnLocation;
	public EnemiesData enemiesData;

	public List<Target> targets;
	public List<Turret> turrets;

	private Vector3 previousAttackDirection = Vector3.forward;

	private List<EnemiesObserver> observers = new List<EnemiesObserver>();
	private Dictionary<Target, int> assistanceMarks = new Dictionary<Target, int>();

	private Dictionary<EnemiesObserver, List<Target>> enemiesMap = new Dictionary<EnemiesObserver, List<Target>>();

	private static Commander commanderReference;

	/// <summary>
	/// Grows by one each FixedUpdate and is taken modulo the observer count to pick whose view is
	/// refreshed.
	/// </summary>
	private int observerIndex;

	/// <summary>
	/// Caches the first instance found, so the scene search repeats only while the cache is null.
	/// </summary>
	public static Commander Find()
	{
		if (commanderReference == null) commanderReference = (Commander)FindObjectOfType(typeof(Commander));
		return commanderReference;
	}

	private void Awake()
	{
		faction.enemy.onElementAdded += OnEnemyElementAdded;
	}

	/// <summary>
	/// Returns the position of the nearest entry in targets by squared distance, or Vector3.zero
	/// when the list is empty.
	/// </summary>
	private Vector3 GetAttackPoint(Vector3 location)
	{
		Vector3 result = Vector3.zero;
		float distance = float.PositiveInfinity;
		for (int i = 0; i < targets.Count; i++)
		{
			Vector3 targetPosition = targets[i].position;

			float currentDistance = (location - targetPosition).sqrMagnitude;
			if (currentDistance < distance)
			{
				result = targetPosition;
				distance = currentDistance;
			}
		}
		return result;
	}

	/// <summary>
	/// Same nearest search as GetAttackPoint, but over turrets.
	/// </summary>
	private Vector3 GetAttackTurret(Vector3 location)
	{
		Vector3 result = Vector3.zero;
		float distance = float.PositiveInfinity;
		for (int i = 0; i < turrets.Count; i++)
		{
			Vector3 turretPosition = turrets[i].position;

			float currentDistance = (location - turretPosition).sqrMagnitude;
			if (currentDistance < distance)
			{
				result = turretPosition;
				distance = currentDistance;
			}
		}
		return result;
	}

	public Vector3 GetAttackPoint(Unit unit)
	{
		return GetAttackPoint(unit.position);
	}

	public Vector3 GetAttackTurret(Unit unit)
	{
		return GetAttackTurret(unit.position);
	}

	/// <summary>
	/// Each observer must be added only once, because Dictionary.Add throws on a second
	/// registration, and GetTargets and FixedUpdate both rely on the map entry existing.
	/// </summary>
	public void AddObserver(EnemiesObserver observer)
	{
		observers.Add(observer);
		enemiesMap.Add(observer, new List<Target>());
	}

	public void RemoveObserver(EnemiesObserver observer)
	{
		observers.Remove(observer);
		enemiesMap.Remove(observer);
	}

	/// <summary>
	/// Rebuilds the observer's list from scratch and calls OnEnemyDiscovered for every enemy now in
	/// range, including ones it already knew.
	/// </summary>
	public void ReviewObserver(EnemiesObserver observer)
	{
		enemiesMap[observer].Clear();

		List<Target> enemies = faction.enemies;
		for (int i = 0; i < enemies.Count; i++)
		{
			Target enemy = enemies[i];
			if (Utils.IsRangeLow(observer.GetLocation(), enemy.position, observer.GetRange()))
			{
				observer.OnEnemyDiscovered(enemy);
				enemiesMap[observer].Add(enemy);
			}
		}
	}

	public List<Target> GetTargets(EnemiesObserver observer)
	{
		return enemiesMap[observer];
	}

	/// <summary>
	/// Refreshes a single observer per step, so with N observers each is rechecked every N steps.
	/// Enemies newly in range are announced through OnEnemyDiscovered, while ones that left range
	/// are dropped without a callback.
	/// </summary>
	private void FixedUpdate()
	{
		if (observers.Count > 0)
		{
			List<Target> enemies = faction.enemies;
			EnemiesObserver observer = observers[observerIndex++ % observers.Count];
			for (int i = 0; i < enemies.Count; i++)
			{
				Target enemy = enemies[i];
				if (Utils.IsRangeLow(observer.GetLocation(), enemy.position, observer.GetRange()))
				{
					if (!enemiesMap[observer].Contains(enemy))
					{
						observer.OnEnemyDiscovered(enemy);
						enemiesMap[observer].Add(enemy);
					}
				}
				else if (enemiesMap[observer].Contains(enemy))
				{
					enemiesMap[observer].Remove(enemy);
				}
			}
		}
	}

	/// <summary>
	/// The Turret test runs first, so a turret lands only in turrets; other Structure targets go to
	/// targets, and anything else is ignored.
	/// </summary>
	private void OnEnemyElementAdded(Faction faction, Target target)
	{
		Turret turret = target as Turret;
		if (turret != null)
		{
			AddTurret(turret);
		}
		else
		{
			Structure structure = target as Structure;
			if (structure != null)
			{
				AddTarget(structure);
			}
		}
	}

	#region Assist

	/// <summary>
	/// The first mark on a target subscribes to its destruction so the entry is dropped then; later
	/// marks only raise the count.
	/// </summary>
	public void AddAttackAssist(Target target)
	{
		if (assistanceMarks.ContainsKey(target))
		{
			++assistanceMarks[target];
		}
		else
		{
			target.onDestroyed += OnAssistedTargetDestroyed;
			assistanceMarks.Add(target, 1);
		}
	}

	public int GetAssistanceMarks(Target target) { return assistanceMarks.ContainsKey(target) ? assistanceMarks[target] : 0; }

	/// <summary>
	/// The entry stays in the dictionary even at zero, and only the target's destruction removes
	/// it.
	/// </summary>
	public void RemoveAttackAssist(Target target)
	{
		if (assistanceMarks.ContainsKey(target))
		{
			--assistanceMarks[target];
		}
	}

	private void OnAssistedTargetDestroyed(Target target)
	{
		assistanceMarks.Remove(target);
	}

	#endregion

	/// <summary>
	/// The first element is GetAttackDirection's result, and the rest alternate sides around the up
	/// axis in mirrored pairs, with the spread growing by another random 30 to 60 degrees after
	/// each pair. With count 5, angle a, next draw b and starting sign +, the turns are +a, -a,
	/// +(a+b), -(a+b). A count of zero or less still yields one direction.
	/// </summary>
	public List<Vector3> GetAttackDirections(int count)
	{
		List<Vector3> result = new List<Vector3>();

		Vector3 direction = GetAttackDirection();
		result.Add(direction);

		float angle = Random.Range(MIN_RANDOM_ANGLE, MAX_RANDOM_ANGLE);
		// Mathf.Sign returns 1 for zero, so the starting side is always +1 or -1.
		float sign = Mathf.Sign(Random.value - 0.5f);
		for (int i = 1; i < count; i++)
		{
			result.Add(Quaternion.Euler(Vector3.up * sign * angle) * direction);
			sign *= -1f;
			if ((i & 1) == 0) angle += Random.Range(MIN_RANDOM_ANGLE, MAX_RANDOM_ANGLE);
		}

		return result;
	}

	/// <summary>
	/// Half the time it scores 12 headings 30 degrees apart, starting from the previous direction,
	/// and keeps the one with the least turret power. Otherwise it turns the previous direction by
	/// a random 30 to 330 degrees. Either way the result is stored in previousAttackDirection, so
	/// each call builds on the last one.
	/// </summary>
	public Vector3 GetAttackDirection()
	{
		const float ALGM_CHANCE = 0.5f;
		if (Random.value > ALGM_CHANCE)
		{
			Vector3 spawnBestDirection = previousAttackDirection;
			Vector3 spawnDirection = spawnBestDirection;

			Quaternion spawnDeltaRotation = Quaternion.Euler(Vector3.up * DIRECTION_ANGLE);
			int spawnIterations = Mathf.RoundToInt(360f / DIRECTION_ANGLE);
			float spawnPower = float.PositiveInfinity;

			for (int i = 0; i < spawnIterations; i++)
			{
				float tempPower = 0f;
				Vector3 spawnPoint = spawnLocation.GetSpawnPoint(spawnDirection);
				Vector3 attackPoint = GetAttackPoint(spawnPoint);
				Vector3 attackDirection = (attackPoint - spawnPoint).normalized;

				for (int j = 0; j < turrets.Count; j++)
				{
					Turret turret = turrets[j];

					// отсечение башен, которые находятся позади ближайшего обьекта атаки
					if (Vector3.Dot(attackDirection, turret.position - attackPoint) >= 0) continue;

					// рассчет силы башни
					float range = turret.range + AGRO_RANGE;
					// Crossing with the unit attackDirection gives the turret's perpendicular
					// distance from the spawn-to-target line. Example: range 10 plus AGRO_RANGE 5
					// gives 15, so a turret 6 units off the line adds heathRate plus 1 - 6/15 =
					// 0.6.
					float turretRange = Vector3.Cross(attackDirection, turret.position - spawnPoint).magnitude;

					if (turretRange < range)
					{
						tempPower += turret.heathRate + (1f - turretRange / range);
					}
				}

				// поиск направления со слабейшей силой башен
				if (tempPower < spawnPower)
				{
					// The strict comparison keeps the earliest heading on ties, so the previous
					// direction wins unless another heading is strictly weaker.
					spawnPower = tempPower;
					spawnBestDirection = spawnDirection;
				}

				// следующий поворот
				spawnDirection = spawnDeltaRotation * spawnDirection;
			}

			previousAttackDirection = spawnBestDirection;
		}
		else
		{
			previousAttackDirection = GetRandomDirection(previousAttackDirection);
		}
		return previousAttackDirection;
	}

	/// <summary>
	/// The turn is never within 30 degrees of the previous direction on either side.
	/// </summary>
	private Vector3 GetRandomDirection(Vector3 previousAttackDirection)
	{
		const float MIN_ANGLE = 30f;
		Quaternion rotation = Quaternion.Euler(Vector3.up * Random.Range(MIN_ANGLE, 360 - MIN_ANGLE));
		return rotation * previousAttackDirection;
	}

	private void AddTarget(Target target)
	{
		target.onDestroyed += OnEnemyTargetDestroyed;
		targets.Add(target);
	}

	private void AddTurret(Turret turret)
	{
		turret.onDestroyed += OnTurretDestroyed;
		turrets.Add(turret);
	}

	/// <summary>
	/// Unhooks before removing so the handler does not stay attached to the destroyed turret.
	/// </summary>
	private void OnTurretDestroyed(Target target)
	{
		target.onDestroyed -= OnTurretDestroyed;
		turrets.Remove((Turret)target);
	}

	private void OnEnemyTargetDestroyed(Target target)
	{
		target.onDestroyed -= OnEnemyTargetDestroyed;
		targets.Remove(target);
	}
}
