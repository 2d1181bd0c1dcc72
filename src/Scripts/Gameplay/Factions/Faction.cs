/*
 * Holds one side's resources and live elements, and raises events when either changes. Income and
 * Payment adjust the resources. AddElement subscribes to each element's destruction, so a
 * destroyed element leaves the list by itself. Sides are found by tag through a static cache, and
 * the opponent is found by searching for a Faction other than this one.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// One side of the battle, on a GameObject with the side's tag.
public class Faction : MonoBehaviour
{
	public int resources;
	public List<Target> elements = new List<Target>();

	private Faction enemyReference;

	private static Dictionary<string, Faction> factionReferences = new Dictionary<string, Faction>();

	public event Action<Faction, int> onIncome;
	public event Action<Faction, int> onResourcesUpdated;
	public event Action<Faction, Target> onElementAdded;
	public event Action<Faction, Target> onElementRemoved;
	public event Action<Faction, Target> onSetPriorityTarget;

	// The other side.
	public Faction enemy {
		get {
			if (enemyReference == null) {
				// With more than two factions in the scene, the last other faction found is taken.
				foreach (Faction faction in (Faction[])FindObjectsOfType(typeof(Faction))) {
					if (faction != this) {
						enemyReference = faction;
					}
				}
			}
			return enemyReference;
		}
	}

	// The other side's elements.
	public List<Target> enemies {
		get { return enemy.elements; }
	}

	public static Faction Find(string tag)
	{
		Faction faction;
		// A cached entry whose object was destroyed compares equal to null, so it is searched
		// again. A tag with no matching faction is stored as null and searched again on every
		// call.
		if (!factionReferences.TryGetValue(tag, out faction) || faction == null) {
			faction = null;
			foreach (Faction factionBuf in (Faction[])FindObjectsOfType(typeof(Faction))) {
				if (factionBuf.tag == tag) {
					faction = factionBuf;
				}
			}
			factionReferences[tag] = faction;
		}
		return faction;
	}

	public void Income(int value)
	{
		resources += value;
		if (onIncome != null) {
			onIncome(this, value);
		}
		if (onResourcesUpdated != null) {
			onResourcesUpdated(this, resources);
		}
	}

	// True when the resources suffice; unless check, takes the price.
	public bool Payment(int price, bool check = false)
	{
		if (resources < price) {
			return false;
		}
		if (!check) {
			resources -= price;
			if (onResourcesUpdated != null) {
				onResourcesUpdated(this, resources);
			}
		}
		return true;
	}

	public void AddElement(Target element)
	{
		// This check keeps an element from being listed and subscribed twice.
		if (!elements.Contains(element)) {
			elements.Add(element);
			element.onDestroyed += OnElementDestroyed;
			if (onElementAdded != null) {
				onElementAdded(this, element);
			}
		}
	}

	private void OnElementDestroyed(Target element)
	{
		// Unsubscribing here keeps handlers from piling up if the same element is added again
		// later.
		element.onDestroyed -= OnElementDestroyed;
		elements.Remove(element);
		if (onElementRemoved != null) {
			onElementRemoved(this, element);
		}
	}
}
