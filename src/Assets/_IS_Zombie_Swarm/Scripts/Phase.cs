/*
 * Runs one attack phase: Init reads the wave count and cooldown from the commander's difficulty
 * data for the given progress, picks attack directions and shows a non-locatable minimap alert for
 * each. When the cooldown expires the alerts are removed and up to one wave per direction is
 * launched. Each finished wave is replaced by the next one, with directions taken round-robin,
 * until wavesCount runs out. onCompleted fires once the last wave has finished and none are left
 * to send.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Phase : AObject, MiniMapAlertObserver
{
	public Wave wavePrefab;
	public List<Wave> waves;
	public List<Vector3> attackDirections;

	public Commander commander;

	public float progress;

	private const int MAX_UNITS_IN_ROW = 10;
	private const float ALERT_LOCATION_OFFET = 100f;

	private int attackDirectionIndex;

	private MiniMapAlertSystem alertSystem;

	private Dictionary<MiniMapAlert, Vector3> alertsDictionary = new Dictionary<MiniMapAlert, Vector3>();

	public event Action<Phase, Wave> onWaveAdded;

	public event Action<Phase> onCompleted;

	public int wavesCount { get; private set; }

	public float cooldown { get; private set; }

	/// <summary>
	/// Gets a copy of this object's GameObject from SceneResources at the origin and activates it;
	/// Remove deactivates the object and hands it back.
	/// </summary>
	public Phase Instantiate()
	{
		GameObject gameObject = SceneResources.Pop(base.gameObject, Vector3.zero, Quaternion.identity);
		gameObject.gameObject.SetActive(true);
		return gameObject.GetComponent<Phase>();
	}

	public void Remove()
	{
		base.gameObject.SetActive(false);
		SceneResources.Push(base.gameObject);
	}

	public void Init(Commander commander, float progress)
	{
		this.commander = commander;
		this.progress = progress;
		cooldown = commander.enemiesData.GetWaveCooldown(progress);
		wavesCount = commander.enemiesData.GetWavesCount(progress);
		// Capping the direction count at wavesCount lets the first launch give each direction a
		// wave of its own.
		attackDirections = commander.GetAttackDirections(Mathf.Min(commander.enemiesData.GetAttackPointsCount(progress), wavesCount));
		attackDirectionIndex = 0;

		if (alertSystem == null) alertSystem = MiniMapAlertSystem.Find();

		for (int i = 0; i < attackDirections.Count; i++)
		{
			MiniMapAlert alert = alertSystem.AddAlert(this);
			alert.locatable = false;
			alertsDictionary.Add(alert, attackDirections[i]);
			alertSystem.UpdateAlertPosition(alert);
		}
	}

	private void FixedUpdate()
	{
		// The cooldown test stops the countdown after the launch, so SpawnWaves runs only once
		// from here; inside FixedUpdate, Time.deltaTime reports the fixed step.
		if (wavesCount > 0 && cooldown > 0f)
		{
			cooldown -= Time.deltaTime;
			if (cooldown <= 0f) SpawnWaves();
		}
	}

	/// <summary>
	/// Places the alert ALERT_LOCATION_OFFET units back from the nearest structure along its
	/// direction, without the border clamp used for spawning.
	/// </summary>
	public Vector3 GetAlertLocation(MiniMapAlert alert)
	{
		return commander.spawnLocation.GetSpawnPoint(alertsDictionary[alert], ALERT_LOCATION_OFFET);
	}

	private void SpawnWaves()
	{
		foreach (MiniMapAlert alert in alertsDictionary.Keys)
		{
			alertSystem.RemoveAlert(alert);
		}
		alertsDictionary.Clear();

		// Stops once each direction has an active wave or the waves run out; the rest are sent one
		// at a time from OnWaveFinished.
		while (wavesCount > 0 && waves.Count < attackDirections.Count)
		{
			Vector3 direction = attackDirections[attackDirectionIndex % attackDirections.Count];
			SpawnWave(direction);

			++attackDirectionIndex;
			--wavesCount;
		}
	}

	public void SpawnWave(Vector3 direction)
	{
		List<Unit> prefabs = commander.enemiesData.GetUnitsPack(progress);
		List<Vector3> points = commander.spawnLocation.GetSpawnPoints(direction, prefabs.Count, Mathf.Min(prefabs.Count, MAX_UNITS_IN_ROW));
		Wave wave = wavePrefab.Instantiate(points[0], Quaternion.identity);
		wave.Init(prefabs, points, direction, progress);
		wave.onWaveFinished += OnWaveFinished;
		waves.Add(wave);
		if (onWaveAdded != null) onWaveAdded(this, wave);
	}

	/// <summary>
	/// Completion needs both no waves left to send and no waves still active.
	/// </summary>
	private void OnWaveFinished(Wave wave)
	{
		wave.onWaveFinished -= OnWaveFinished;
		waves.Remove(wave);

		wave.Remove();

		if (wavesCount > 0)
		{
			Vector3 direction = attackDirections[attackDirectionIndex % attackDirections.Count];
			SpawnWave(direction);

			++attackDirectionIndex;
			--wavesCount;
		}
		else if (waves.Count == 0)
		{
			Complete();
		}
	}

	public void Complete()
	{
		if (onCompleted != null) onCompleted(this);
	}
}
