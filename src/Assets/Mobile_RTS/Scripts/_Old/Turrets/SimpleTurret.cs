/*
 * Single-target turret. It keeps one target until that target dies or leaves range, then
 * reacquires the nearest visible enemy the weapon accepts, spending one ammo per attack.
 */
using System.Collections.Generic;
using UnityEngine;

public class SimpleTurret : Turret
{
	public Target target;

	protected override void UpdateTarget()
	{
		// Only acquires a target when idle; Update does the retargeting for lost targets.
		if (target == null) {
			target = GetTarget(position, range);
		}
	}

	protected override void OnTurretReset()
	{
		target = null;
		weapon.Reset();
	}

	protected override void SetPriorityTarget(Target target)
	{
		if (alive && weapon.CheckTarget(target) && position.IsRangeLow(target.position, range)) {
			this.target = target;
		}
	}

	private void Update()
	{
		if (target != null && ammo > 0) {
			if (target.alive) {
				if (position.IsRangeLow(target.position, range)) {
					weapon.Aim(target.position);
					if (weapon.ready && weapon.aimed) {
						weapon.Attack(target);
						UseAmmo(1);
						if (ammo <= 0) {
							target = null;
						}
					}
				} else {
					target = GetTarget(position, range);
				}
			} else {
				target = GetTarget(position, range);
			}
		}
	}

	private Target GetTarget(Vector3 point, float range)
	{
		Target result = null;
		float num = range * range;
		List<Target> enemies = faction.enemies;
		for (int i = 0; i < enemies.Count; i++) {
			Target target = enemies[i];
			if (target.visible && weapon.CheckTarget(target)) {
				// A candidate with lower priority than the current best is skipped. Otherwise only
				// a strictly closer target within range replaces the best.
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
