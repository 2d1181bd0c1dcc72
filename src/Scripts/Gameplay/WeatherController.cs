/*
 * Keeps a target number of sandstorms spread over the map tiles inside the building area. Tiles
 * arrive from the map after it initializes. Each building-area change rebuilds the active tile
 * list, recounts storms per tile and redraws the target. On ticks that pass GetTick, the target
 * may be redrawn and at most one storm starts, placed on a least-stormy tile. Finished storms are
 * uncounted and removed.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class WeatherController : AObject
{
	private const int DELAY = 100;

	/// <summary>
	/// Cached by Find, so only the first call scans the scene.
	/// </summary>
	private static WeatherController controllerReference = null;


	public Map map;

	public SandStorm sandStormPrefab;

	public List<MapTile> activeTiles = new List<MapTile>();
	private MapTile[] tilesMap;
	/// <summary>
	/// stormsMap[i] counts storms on activeTiles[i], so the two must stay index-aligned.
	/// </summary>
	private int[] stormsMap;

	public Interval countUpdateDelay;
	public Interval stormRate;

	private float timer;

	public int stormsCount = 0;
	public List<SandStorm> storms;

	public static WeatherController Find()
	{
		if (controllerReference == null)
		{
			controllerReference = FindObjectOfType(typeof(WeatherController)) as WeatherController;
		}
		return controllerReference;
	}

	void Awake()
	{
		map.onInitCompleted += OnMapInitCompleted;
		BuildingBorder border = BuildingBorder.Find();
		if (border != null)
		{
			border.onBuildingAreaUpdated += OnBuildingAreaUpdated;
		}
	}

	private void OnBuildingAreaUpdated(BuildingBorder buildingBorder)
	{
		activeTiles.Clear();
		for (int i = 0; i < tilesMap.Length; i++)
		{
			MapTile tile = tilesMap[i];
			if (buildingBorder.BuildingAreaContains(tile.position))
			{
				activeTiles.Add(tile);
			}
		}

		// The counts array is reallocated to the new tile count, and existing storms are counted
		// again.
		stormsMap = new int[activeTiles.Count];

		for (int s = 0; s < storms.Count; s++)
		{
			SandStorm storm = storms[s];
			for (int i = 0; i < activeTiles.Count; i++)
			{
				MapTile tile = activeTiles[i];
				if (tile.Contains(storm.position))
				{
					stormsMap[i]++;
				}
			}
		}

		// For example, a draw of 0.1 with 30 active tiles targets 3 storms.
		stormsCount = Mathf.RoundToInt(stormRate.random * activeTiles.Count);
	}

	void OnMapInitCompleted(Map map)
	{
		tilesMap = map.mapGenerator.tilesMap;
	}

	void FixedUpdate()
	{
		if (GetTick(DELAY))
		{
			timer -= Time.deltaTime * DELAY;
			if (timer <= 0)
			{
				stormsCount = Mathf.RoundToInt(stormRate.random * activeTiles.Count);
				timer = countUpdateDelay.random;
			}

			// Only one storm starts per passing tick, so a larger gap fills over several ticks.
			if (stormsCount > storms.Count)
			{
				StartNewStorm();
			}
		}
	}

	public void StartNewStorm()
	{
		// Two passes are used: the first finds the lowest count, the second collects every tile at
		// that count. With counts [1,0,2,0], the candidates are tiles 1 and 3.
		int min = int.MaxValue;
		for (int i = 0; i < stormsMap.Length; i++)
		{
			if (stormsMap[i] < min)
			{
				min = stormsMap[i];
			}
		}

		List<int> ids = new List<int>();
		for (int i = 0; i < stormsMap.Length; i++)
		{
			if (stormsMap[i] == min)
			{
				ids.Add(i);
			}
		}

		int id = ids[Random.Range(0, ids.Count)];
		stormsMap[id]++;

		MapTile tile = activeTiles[id];
		SandStorm storm = sandStormPrefab.Instantiate<SandStorm>(tile.position, tile.rotation);
		storm.onFinished += OnStormFinished;
		storms.Add(storm);
	}

	public bool CheckStorm(Vector3 point)
	{
		for (int i = 0; i < storms.Count; i++)
		{
			if (storms[i].Contains(point))
			{
				return true;
			}
		}
		return false;
	}

	private void OnStormFinished(SandStorm strom)
	{
		// Unsubscribes, then decrements every active tile containing the storm's position,
		// mirroring how the storms were counted.
		strom.onFinished -= OnStormFinished;
		for (int i = 0; i < activeTiles.Count; i++)
		{
			if (activeTiles[i].Contains(strom.position))
			{
				stormsMap[i]--;
			}
		}
		strom.Remove();
		storms.Remove(strom);
	}
}
