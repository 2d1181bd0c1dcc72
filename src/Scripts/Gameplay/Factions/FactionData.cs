using System.Collections.Generic;
using UnityEngine;

// The saved part of the player's side: its resources and its stored elements (structures, constructions).
public class FactionData : MonoBehaviour
{
	public Faction faction;
	// Prefabs of the elements that can be saved; an element is saved with its prefab's index here.
	public Target[] prefabs;

	private int cachedResources;
	private List<int> cachedPrefabs = new List<int>();
	private List<string> cachedElements = new List<string>();

	private static string RESOURCES {
		get { return string.Format("scenario.{0}.faction.resources", Scenario.session); }
	}

	private static string PREFABS {
		get { return string.Format("scenario.{0}.faction.prefabs", Scenario.session); }
	}

	private static string ELEMENT(int index)
	{
		return string.Format("scenario.{0}.faction.element.{1}", Scenario.session, index);
	}

	// Takes the faction's state at the end of a phase.
	public void SaveInCache()
	{
		cachedResources = faction.resources;
		cachedPrefabs.Clear();
		cachedElements.Clear();
		for (int i = 0; i < faction.elements.Count; i++) {
			Target element = faction.elements[i];
			StoredComponent storedComponent = element as StoredComponent;
			if (storedComponent != null && element.alive) {
				int prefabIndex = GetPrefabIndex(element.gameObject);
				if (prefabIndex >= 0) {
					cachedPrefabs.Add(prefabIndex);
					cachedElements.Add(storedComponent.Save());
				} else {
					Debug.Log("Prefab of " + element.name + " is not in FactionData.");
				}
			}
		}
	}

	// Writes the cached state (when the app pauses or quits).
	public void SaveCache()
	{
		PlayerPrefs.SetInt(RESOURCES, cachedResources);
		PlayerPrefsX.SetIntArray(PREFABS, cachedPrefabs.ToArray());
		for (int i = 0; i < cachedElements.Count; i++) {
			PlayerPrefs.SetString(ELEMENT(i), cachedElements[i]);
		}
	}

	// Sets the resources and rebuilds each element through its prefab.
	public void Load()
	{
		faction.resources = PlayerPrefs.GetInt(RESOURCES, faction.resources);
		int[] prefabIndices = PlayerPrefsX.GetIntArray(PREFABS);
		for (int i = 0; i < prefabIndices.Length; i++) {
			StoredComponent prefab = prefabs[prefabIndices[i]] as StoredComponent;
			prefab.Load(PlayerPrefs.GetString(ELEMENT(i)));
		}
	}

	// Index of the prefab that the instance comes from (through pooled copies of copies).
	private int GetPrefabIndex(GameObject instance)
	{
		for (GameObject source = instance; source != null; source = SceneResources.GetPrefab(source)) {
			for (int i = 0; i < prefabs.Length; i++) {
				if (prefabs[i].gameObject == source) {
					return i;
				}
			}
		}
		return -1;
	}
}
