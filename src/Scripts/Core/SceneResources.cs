using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

// Static pool of prefab instances. Weak tables: entries of collected objects go away by themselves.
public static class SceneResources
{
	// Inactive instances by prefab.
	private static ConditionalWeakTable<GameObject, List<GameObject>> pools = new ConditionalWeakTable<GameObject, List<GameObject>>();
	// The prefab of each instance made here.
	private static ConditionalWeakTable<GameObject, GameObject> prefabs = new ConditionalWeakTable<GameObject, GameObject>();

	// A pooled inactive instance placed there, or a new instance; the caller activates it.
	public static GameObject Pop(GameObject prefab, Vector3 position, Quaternion rotation)
	{
		List<GameObject> pool;
		if (pools.TryGetValue(prefab, out pool)) {
			while (pool.Count > 0) {
				GameObject instance = pool[pool.Count - 1];
				pool.RemoveAt(pool.Count - 1);
				// Destroyed by a scene change or taken back into use elsewhere: skip it.
				if (instance != null && !instance.activeSelf) {
					Transform instanceTransform = instance.transform;
					instanceTransform.position = position;
					instanceTransform.rotation = rotation;
					return instance;
				}
			}
		}
		GameObject result = (GameObject)Object.Instantiate(prefab, position, rotation);
		prefabs.AddOrUpdate(result, prefab);
		return result;
	}

	// Returns a deactivated instance to its prefab's pool.
	public static void Push(GameObject instance)
	{
		GameObject prefab = GetPrefab(instance);
		if (prefab != null) {
			List<GameObject> pool = pools.GetValue(prefab, key => new List<GameObject>());
			if (!pool.Contains(instance)) {
				pool.Add(instance);
			}
		}
	}

	// The prefab that the instance was made from, null if it was not made here.
	public static GameObject GetPrefab(GameObject instance)
	{
		GameObject prefab;
		return prefabs.TryGetValue(instance, out prefab) ? prefab : null;
	}
}
