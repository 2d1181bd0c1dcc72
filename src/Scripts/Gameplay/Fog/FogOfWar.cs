using System.Collections.Generic;
using UnityEngine;

// Keeps the fog dispellers of the player's side (the faction of this GameObject's tag)
// and shows the enemy units that an observing dispeller has in range.
public class FogOfWar : AObject
{
	private const int DELAY = 5;

	private static FogOfWar fogOfWarReference;

	private List<FogDispeller> dispellers = new List<FogDispeller>();
	private Faction faction;

	public event System.Action<FogOfWar, Vector3, float> onDispellerLocarionUpdated;

	public static FogOfWar Find()
	{
		if (fogOfWarReference == null)
		{
			fogOfWarReference = (FogOfWar)FindObjectOfType(typeof(FogOfWar));
		}
		return fogOfWarReference;
	}

	#region Unity methods
	void FixedUpdate()
	{
		if (GetTick(DELAY))
		{
			if (faction == null)
			{
				faction = Faction.Find(tag);
			}
			List<Target> enemies = faction.enemies;
			for (int i = 0; i < enemies.Count; i++)
			{
				Unit unit = enemies[i] as Unit;
				if (unit != null)
				{
					unit.SetVisible(CheckVisibility(unit.position, true));
				}
			}
		}
	}
	#endregion

	#region Methods
	public void AddDispeller(FogDispeller dispeller)
	{
		dispellers.Add(dispeller);
		if (onDispellerLocarionUpdated != null)
		{
			onDispellerLocarionUpdated(this, dispeller.GetPosition(), dispeller.GetRange());
		}
	}

	public void RemoveDispeller(FogDispeller dispeller)
	{
		dispellers.Remove(dispeller);
	}

	// True when the point is in the range of an active dispeller.
	public bool CheckVisibility(Vector3 point)
	{
		return CheckVisibility(point, false);
	}

	private bool CheckVisibility(Vector3 point, bool observersOnly)
	{
		for (int i = 0; i < dispellers.Count; i++)
		{
			FogDispeller dispeller = dispellers[i];
			if (dispeller.IsActive() && (!observersOnly || dispeller.IsObserver()))
			{
				Vector3 offset = point - dispeller.GetPosition();
				float range = dispeller.GetRange();
				if (offset.x * offset.x + offset.z * offset.z < range * range)
				{
					return true;
				}
			}
		}
		return false;
	}
	#endregion
}
