/*
 * Assigns resupply jobs so that each truck holds at most one turret and a turret held by a truck
 * is not offered to another. The turret list grows as the faction found by this object's tag adds
 * turrets, and shrinks when they are destroyed. InitNewTask picks the most urgent nearby turret;
 * GetTask and RemoveTask read and end the assignment.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SupplyManager : MonoBehaviour {
	public float resupplyRange = 50f;
	public List<Turret> turrets;

	private static SupplyManager managerReference;
	private Dictionary<Truck, Turret> tasks = new Dictionary<Truck, Turret>();
	private Turret.ResupplyPriorityComparer resupplyPriorityComparer = new Turret.ResupplyPriorityComparer();

	public static SupplyManager Find() {
		if (managerReference == null) {
			managerReference = (SupplyManager)FindObjectOfType(typeof(SupplyManager));
		}
		return managerReference;
	}

	private void Awake() {
		Faction faction = Faction.Find(tag);
		faction.onElementAdded += OnElementAdded;
	}

	public Turret GetTask(Truck truck) {
		return tasks.ContainsKey(truck) ? tasks[truck] : null;
	}

	public void RemoveTask(Truck truck) {
		if (tasks.ContainsKey(truck)) {
			tasks.Remove(truck);
		}
	}

	/// <summary>
	/// Precondition: the truck has no task yet, since Dictionary.Add throws on a duplicate key.
	/// Returns null and records nothing when no turret qualifies.
	/// </summary>
	public Turret InitNewTask(Truck truck) {
		List<Turret> aTurrets = GetActiveTurrets(truck.position, resupplyRange);
		if (aTurrets.Count > 0) {
			// The shared comparer is reconfigured for this truck before each sort.
			resupplyPriorityComparer.point = truck.position;
			resupplyPriorityComparer.range = resupplyRange;
			aTurrets.Sort(resupplyPriorityComparer);
			Turret turret = aTurrets[0];
			tasks.Add(truck, turret);
			return turret;
		}
		return null;
	}

	private List<Turret> GetActiveTurrets(Vector3 point, float range) {
		List<Turret> list = new List<Turret>();
		for (int i = 0; i < turrets.Count; i++) {
			Turret turret = turrets[i];
			// A turret qualifies only if it is below full ammo, not already assigned and passes
			// IsRangeLow against the truck's position.
			if (turret.ammoRate < 1f && !tasks.ContainsValue(turret) && turret.position.IsRangeLow(point, range)) {
				list.Add(turret);
			}
		}
		return list;
	}

	private void OnElementAdded(Faction faction, Target element) {
		Turret turret = element as Turret;
		if (turret != null) {
			turret.onDestroyed += OnTurretDestroyed;
			turrets.Add(turret);
		}
	}

	private void OnTurretDestroyed(Target target) {
		target.onDestroyed -= OnTurretDestroyed;
		turrets.Remove((Turret)target);
	}
}
