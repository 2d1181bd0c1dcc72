/*
 * Pooled game element with health and accumulated injury. Hit adds damage until injury reaches
 * health, then calls Explose, which subclasses override. Remaining health is reported as heathRate
 * through onHealthUpdated. Init registers the element with the faction found by its tag; Destroy
 * notifies listeners and unregisters, and Remove returns the object to the pool.
 */
using System;
using UnityEngine;

public class Target : InteractiveElement
{
	public int id;
	public Type type;
	public float health;
	public bool obstacle;
	public int attackPriority;
	private Faction factionReference;

	public float injury {
		get;
		protected set;
	}

	public bool visible {
		get;
		protected set;
	}

	public Faction faction {
		get {
			if (factionReference == null) {
				factionReference = Faction.Find(base.tag);
			}
			return factionReference;
		}
	}

	public virtual bool alive {
		get {
			return show && health > injury;
		}
	}

	public virtual float heathRate {
		get {
			return 1f - injury / health;
		}
	}

	public event Action<Target> onInitiated;
	public event Action<Target> onDestroyed;
	public event Action<Target, Damage> onHit;
	public event Action<Target, float> onHealthUpdated;

	public T Instantiate<T>(Vector3 position, Quaternion rotation) where T : Target
	{
		GameObject gameObject = SceneResources.Pop(base.gameObject, position, rotation);
		gameObject.gameObject.SetActive(true);
		return gameObject.GetComponent<T>();
	}

	public virtual void Init()
	{
		faction.AddElement(this);
		if (onInitiated != null) {
			onInitiated(this);
		}
		RegisterElement();
	}

	public virtual void Hit(Damage damage)
	{
		if (alive) {
			float num;
			// With health 100 and injury 90, a hit of 15 makes injury 105, so Explose runs and
			// onHit is not raised.
			injury = (num = injury + damage.value);
			if (num >= health) {
				Explose();
			} else {
				if (onHit != null) {
					onHit(this, damage);
				}
				if (onHealthUpdated != null) {
					onHealthUpdated(this, heathRate);
				}
			}
		}
	}

	public virtual void Explose()
	{
	}

	public virtual void Destroy()
	{
		if (onDestroyed != null) {
			onDestroyed(this);
		}
		UnregisterElement();
	}

	public virtual void Remove()
	{
		gameObject.SetActive(false);
		SceneResources.Push(gameObject);
	}

	public virtual void SetHealthRate(float rate = 1f)
	{
		injury = Mathf.Clamp(health * (1f - rate), 0f, health);
		if (onHealthUpdated != null) {
			onHealthUpdated(this, heathRate);
		}
	}

	public virtual void RestoreHealth(float rate = 1f)
	{
		// rate is the fraction of full health restored: health 200, injury 150 and rate 0.5 leave
		// injury 50, so heathRate is 0.75.
		injury = Mathf.Clamp(Mathf.Min(injury, health) - health * rate, 0f, health);
		if (onHealthUpdated != null) {
			onHealthUpdated(this, heathRate);
		}
	}

	public enum Type
	{
		Land,
		LowAir,
		HighAir
	}
}
