/*
 * Turret that keeps up to maxTargetsCount targets inside a cone of maxAttackAngle around its
 * weapon's facing. It aims at the targets' average position and fires one volley at all of them
 * per unit of ammo. UpdateTarget prunes and refills the list, and Update aims and attacks each
 * frame.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MultiTurret : Turret
{
	public List<Target> targets;
	public int maxTargetsCount = 1;
	public float maxAttackAngle = 30f;
	private float aimRatio;

	protected override void OnTurretReset()
	{
		// Converts degrees to radians, then takes the cosine: a 30 degree limit gives about 0.866,
		// which is compared against dot products of unit vectors.
		aimRatio = Mathf.Cos(maxAttackAngle * 0.017453292f);
		targets.Clear();
		weapon.Reset();
	}

	protected override void UpdateTarget()
	{
		int i = 0;
		// A target is removed only when it is dead, out of range or outside the cone around
		// weapon.forward; i advances only when a target is kept.
		while (i < targets.Count) {
			Target target = targets[i];
			if (target.alive) {
				if (target.position.IsRangeLow(position, range)) {
					Vector3 normalized = (target.position - position).normalized;
					if (Vector3.Dot(weapon.forward, normalized) < aimRatio) {
						targets.RemoveAt(i);
					} else {
						i++;
					}
				} else {
					targets.RemoveAt(i);
				}
			} else {
				targets.RemoveAt(i);
			}
		}
		// The first target is the nearest one in range. Later ones must also lie within the cone
		// around the direction to the current aim point, which keeps the group together. Filling
		// stops when no candidate is found.
		while (targets.Count < maxTargetsCount) {
			if (targets.Count == 0) {
				Target target = GetTarget(position, range);
				if (target != null) {
					targets.Add(target);
				} else {
					break;
				}
			} else {
				Vector3 normalized = (GetAimPoint() - position).normalized;
				Target target = GetTarget(position, range, normalized);
				if (target != null) {
					targets.Add(target);
				} else {
					break;
				}
			}
		}
	}

	protected override void SetPriorityTarget(Target target)
	{
		if (alive && weapon.CheckTarget(target) && position.IsRangeLow(target.position, range)) {
			targets.Clear();
			targets.Add(target);
			// The forced target can still be dropped here if it lies outside the weapon's cone.
			UpdateTarget();
		}
	}

	private void Update()
	{
		if (ammo > 0 && targets.Count > 0) {
			weapon.Aim(GetAimPoint());
			if (weapon.ready && weapon.aimed) {
				weapon.Attack(targets);
				UseAmmo(1);
				if (ammo <= 0) {
					targets.Clear();
				}
			}
		}
	}

	private Vector3 GetAimPoint()
	{
		if (targets.Count > 0) {
			Vector3 vector = Vector3.zero;
			for (int i = 0; i < targets.Count; i++) {
				vector += targets[i].position;
			}
			return vector / (float)targets.Count;
		}
		return Vector3.zero;
	}

	private Target GetTarget(Vector3 point, float range, Vector3 direction)
	{
		Target result = null;
		float num = range * range;
		List<Target> enemies = faction.enemies;
		for (int i = 0; i < enemies.Count; i++) {
			Target target = enemies[i];
			if (target.visible && weapon.CheckTarget(target)) {
				// A candidate with lower attackPriority than the best so far is skipped. Otherwise
				// it wins only by being strictly closer, starting from range squared.
				if (!(result == null) && target.attackPriority < result.attackPriority) {
					continue;
				}
				if (targets.Contains(target)) {
					continue;
				}
				float sqrMagnitude = (point - target.position).sqrMagnitude;
				if (!(sqrMagnitude >= num)) {
					Vector3 normalized = (target.position - point).normalized;
					if (Vector3.Dot(direction, normalized) > aimRatio) {
						num = sqrMagnitude;
						result = target;
					}
				}
			}
		}
		return result;
	}

	private Target GetTarget(Vector3 point, float range)
	{
		Target result = null;
		float num = range * range;
		List<Target> enemies = faction.enemies;
		for (int i = 0; i < enemies.Count; i++) {
			Target target = enemies[i];
			if (target.visible && weapon.CheckTarget(target)) {
				if (!(result == null) && target.attackPriority < result.attackPriority) {
					continue;
				}
				float sqrMagnitude = (point - target.position).sqrMagnitude;
				if (!(sqrMagnitude >= num)) {
					num = sqrMagnitude;
					result = target;
				}
			}
		}
		return result;
	}
}
