/*
 * Base weapon holding damage, cooldown, turn speed and a target class. Attack starts the reload
 * timer, and LateUpdate counts it down, calling OnReloaded once it runs out. LateUpdate also turns
 * the weapon toward the aim rotation, or eases localRotation back to identity when there is no
 * aim. An identity aimRotation means no aim, and Reset restores it.
 */
using System.Collections.Generic;
using UnityEngine;

public class Weapon : AObject {

	/// <summary>
	/// The order matters: CheckTarget compares ordinals.
	/// </summary>
	public enum Type {
		Land,
		LowAir,
		HighAir
	}

	public Type type;
	public float cooldown;
	public float damage;
	public float rotateSpeed;
	public float attackAngle;
	public Transform platform;

	protected float reloadTimer;
	protected Quaternion aimRotation;
	
	public virtual bool ready { get { return reloadTimer <= 0f; } }

	/// <summary>
	/// Aimed once within attackAngle degrees of the aim direction.
	/// </summary>
	public virtual bool aimed { get { return Quaternion.Angle(aimRotation, rotation) < attackAngle; } }
	
	public virtual void Init(float damage, float cooldown)
	{
		this.damage = damage;
		this.cooldown = cooldown;
	}

	public virtual void Attack(Target target)
	{
		reloadTimer = cooldown;
	}

	public virtual void Attack(List<Target> targets)
	{
		reloadTimer = cooldown;
	}

	public virtual bool CheckTarget(Target target)
	{
		// Accepts targets whose type ordinal is at most the weapon's, e.g. LowAir (1) accepts
		// ordinals 0 and 1.
		return (int)type >= (int)target.type;
	}

	#region MonoBehaviour

	private void OnEnable()
	{
		aimRotation = Quaternion.identity;
		localRotation = Quaternion.identity;
		reloadTimer = 0f;
	}

	private void LateUpdate()
	{
		float deltaTime = Time.deltaTime;
		if (deltaTime == 0f)
		{
			return;
		}

		// Reload
		if(reloadTimer > 0f)
		{
			reloadTimer -= deltaTime;
			if(reloadTimer <= 0f)
			{
				// Called once, on the frame the timer crosses zero.
				OnReloaded();
			}
		}

		// Aim
		if (aimRotation != Quaternion.identity)
		{
			float angle = Quaternion.Angle(rotation, aimRotation);
			// Each frame turns roughly rotateSpeed * deltaTime degrees, e.g. 180 * 0.02 / 36 gives
			// t 0.1, about 3.6 degrees of 36. Lerp clamps t to 1, so when the step is larger than
			// the remaining angle the weapon snaps onto the aim.
			float t = rotateSpeed * deltaTime / angle; // rotateSpeed / angle * deltaTime
			rotation = Quaternion.Lerp(rotation, aimRotation, t);
		}
		else if(localRotation != Quaternion.identity)
		{
			float angle = Quaternion.Angle(localRotation, Quaternion.identity);
			float t = rotateSpeed * deltaTime / angle; // rotateSpeed / angle * deltaTime
			localRotation = Quaternion.Lerp(localRotation, Quaternion.identity, t);
		}
	}

	#endregion

	public virtual void Aim(Vector3 point)
	{
		// Flattening the point to the weapon's height keeps aiming a horizontal turn about the
		// platform's up axis.
		point.y = position.y;
		aimRotation = Quaternion.LookRotation(point - position, platform.up);
	}

	public void SetRotation(Quaternion value)
	{
		// Snaps the weapon straight to the given rotation and keeps aiming there.
		rotation = aimRotation = value;
	}

	public virtual void Reset()
	{
		aimRotation = Quaternion.identity;
	}

	#region virtual

	protected virtual void OnReloaded() { }

	#endregion
}
