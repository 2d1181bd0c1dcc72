/*
 * Ammo-limited structure base. It sizes its magazine from baseAmmo and the player's ammo level,
 * spends ammo through UseAmmo, refills through Resupply or SetAmmoRate, and mirrors the ammo
 * fraction into status slot 1. Subclasses supply targeting through UpdateTarget, SetPriorityTarget
 * and OnTurretReset, which are called from OnEnable, FixedUpdate and the faction's priority event.
 * Upgrade, Load and Save carry health and ammo as rates, so these values survive a change of
 * maxAmmo.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class Turret : Structure
{
	private const float DAMAGE_PER_LEVEL = 0.2f;
	private const float AMMO_PER_LEVEL = 0.2f;
	private const int AMMO_STATUS = 1;
	private const int DELAY = 10;
	public Renderer rangeRenderer;
	public Weapon weapon;
	public float range;
	public float damage;
	public float cooldown;
	public int baseAmmo;
	public int maxAmmo;
	public int ammo;
	/// <summary>
	/// Float division, so a maxAmmo of 0 yields NaN or infinity rather than an exception.
	/// </summary>
	public float ammoRate { get { return (float)ammo / (float)maxAmmo; } }

	public class ResupplyPriorityComparer : Comparer<Turret>
	{
		public Vector3 point;
		public float range;

		/// <summary>
		/// Sorts in descending order of need times nearness. With range 50, a turret 10 away at
		/// half ammo scores 0.5 * 0.8 = 0.4 and comes before an empty turret 40 away, which scores
		/// 1 * 0.2 = 0.2. Turrets at or beyond range score 0.
		/// </summary>
		public override int Compare(Turret a, Turret b)
		{
			float aMagnitude = (a.position - point).magnitude;
			float bMagnitude = (b.position - point).magnitude;
			float num = (1f - a.ammoRate) * Mathf.Clamp01((range - aMagnitude) / range);
			float num2 = (1f - b.ammoRate) * Mathf.Clamp01((range - bMagnitude) / range);
			return (num > num2) ? (-1) : ((num < num2) ? 1 : 0);
		}
	}

	private void OnEnable()
	{
		OnTurretReset();
		rangeRenderer.enabled = false;
	}

	public override void Init()
	{
		base.Init();
		// With baseAmmo 50 and ammoLevel 2: 50 + round(20) = 70.
		maxAmmo = baseAmmo + Mathf.RoundToInt(baseAmmo * 0.2f * Player.ammoLevel);
		ammo = maxAmmo;
		repairing = false;
		statusBar.SetStatus(1, ammoRate);
	}

	public override void Upgrade()
    {
        Turret t = upgrade.Instantiate<Turret>(position, rotation);
		// Init must come before SetAmmoRate, because Init refills ammo to the new maxAmmo.
		t.Init();
		t.SetPlatform(platform);
		t.SetHealthRate(heathRate);
		t.SetAmmoRate(ammoRate);
		t.weapon.SetRotation(weapon.rotation);
		if (repairing) {
			t.Repair(true);
		}
		Destroy();
	}

	public void SetAmmoRate(float rate) {
		ammo = Mathf.RoundToInt(rate * maxAmmo);
		statusBar.SetStatus(1, ammoRate);
	}

	private void Start()
	{
		faction.onSetPriorityTarget += OnSetPriorityTarget;
		// Damage grows 20% per level: damage 10 at level 3 becomes 16.
		weapon.Init(damage + damage * 0.2f * Player.damageLevel, cooldown);
	}

	private void OnSetPriorityTarget(Faction faction, Target target)
	{
		SetPriorityTarget(target);
	}

	private void FixedUpdate()
	{
		// Targeting runs only while ammo remains and GetTick(DELAY) returns true; repair logic
		// runs on every fixed step.
		if (ammo > 0 && GetTick(DELAY)) {
			UpdateTarget();
		}
		UpdateRepairLogic(Time.deltaTime);
	}

	public override void SetSelect(bool value)
	{
		if (rangeRenderer != null) {
			rangeRenderer.enabled = value;
		}
	}

	public void Resupply() {
		ammo = maxAmmo;
		statusBar.SetStatus(1, ammoRate);
		NotifyStatusUpdate();
	}

	protected virtual void UpdateTarget()
	{
	}

	protected virtual void SetPriorityTarget(Target target)
	{
	}

	protected virtual void OnTurretReset()
	{
	}

	protected virtual void OnTurretDestroy()
	{
	}

	protected void UseAmmo(int value = 1)
	{
		ammo -= value;
		statusBar.SetStatus(1, ammoRate);
		NotifyStatusUpdate();
	}

	public override void Explose()
	{
		OnTurretDestroy();
		if (explosionEffect != null) {
			explosionEffect.Instantiate(position, new Quaternion[] { rotation, weapon.rotation });
		}
		if (platform != null) {
			platform.Remove(true);
		}
		Destroy();
	}

	private void OnDrawGizmosSelected()
	{
		Gizmos.color = Color.yellow;
		Gizmos.DrawWireSphere(position, bound);
		Gizmos.color = Color.green;
		Gizmos.DrawWireSphere(position, range);
	}

	/// <summary>
	/// Expects "position:health:ammo" as written by Save, so the position text must not contain
	/// ':'. Builds a new Turret with Construct rather than changing this one.
	/// </summary>
	public override void Load(string data)
	{
		string[] args = data.Split(':');
		if (args.Length == 3)
			{
			Vector3 position = args[0].ParseVector3();
			float health = float.Parse(args[1]);
			float ammo = float.Parse(args[2]);

			Turret structure = Construct<Turret>(position);
			structure.SetHealthRate(health);
			structure.SetAmmoRate(ammo);
		} else {
			Debug.Log("Error of loading Turret prefab.");
		}
	}

	public override string Save()
	{
		return string.Format("{0}{3}{1}{3}{2}", position.Vector3ToString(), heathRate, ammoRate, ':');
	}

}
