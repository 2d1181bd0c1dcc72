/*
 * Hitscan-style rifle driven by an Animator. Aim sets the aim rotation and fires the Aim trigger
 * once. Reset clears the aim and fires the Reset trigger. Attack spawns a projectile and fires the
 * Fire trigger. The rifle counts as aimed only when the angle check passes and the animator's base
 * layer is in its Aimed state.
 */
using UnityEngine;

public class Rifle : Weapon {
	private const string AIMED = "Aimed";

	public Animator animator;

	public Mount mountPrefab;
	public Transform firePoint;
	public float fireDelay;

	private int aimTrigger = Animator.StringToHash("Aim");
	private int fireTrigger = Animator.StringToHash("Fire");
	private int resetTrigger = Animator.StringToHash("Reset");

	private bool isAimState; // Rifle is aimed

	#region Weapon

	public override bool aimed
	{
		get
		{
			// Both conditions are needed, so the rifle cannot fire while the aiming animation is
			// still playing.
			return base.aimed ? animator.GetCurrentAnimatorStateInfo(0).IsName(AIMED) : false;
		}
	}

	#endregion

	#region MonoBehaviour

	void OnEnable()
	{
		aimRotation = Quaternion.identity;
		reloadTimer = 0f;
		isAimState = false;
	}

	/// <summary>
	/// Turning depends on isAimState instead of a non-identity aim. This pass never calls
	/// OnReloaded and never eases localRotation back.
	/// </summary>
	private void LateUpdate()
	{
		float deltaTime = Time.deltaTime;
		// Skipped while time is paused.
		if (deltaTime == 0f)
		{
			return;
		}

		// Reload
		if (reloadTimer > 0f)
		{
			reloadTimer -= deltaTime;
		}

		// Aim
		if (isAimState)
		{
			float angle = Quaternion.Angle(rotation, aimRotation);
			float t = rotateSpeed * deltaTime / angle;
			rotation = Quaternion.Lerp(rotation, aimRotation, t);
		}
	}

	#endregion

	#region Weapon

	public override void Aim(Vector3 point)
	{
		base.Aim(point);

		// The flag stops the Aim trigger from being queued again on every Aim call.
		if (!isAimState)
		{
			animator.SetTrigger(aimTrigger);
			isAimState = true;
		}
	}

	public override void Attack(Target target)
	{
		// Create new Mount
		var mount = mountPrefab.Instantiate(firePoint.position, firePoint.rotation);

		// Init Mount
		mount.Init(target, new Damage(damage));

		base.Attack(target);

		// Play fire animation
		animator.SetTrigger(fireTrigger);
	}

	public override void Reset()
	{
		base.Reset();

		// The Reset trigger is sent only if an aim was actually started.
		if (isAimState)
		{
			animator.SetTrigger(resetTrigger);
			isAimState = false;
		}
	}

	#endregion
}
