using UnityEngine;

// A fog dispeller at the object's position: clears the fog within its range while active,
// and shows the enemies in that range when it is an observer.
public class DefaultFogDispeller : AObject, FogDispeller
{
	public float range;
	public bool active = true;
	public bool observer = true;

	private FogOfWar fogOfWarReference;

	protected FogOfWar fogOfWar
	{
		get
		{
			if (fogOfWarReference == null)
			{
				fogOfWarReference = FogOfWar.Find();
			}
			return fogOfWarReference;
		}
	}

	#region FogDispeller
	public bool IsActive()
	{
		return active;
	}

	public bool IsObserver()
	{
		return observer;
	}

	public Vector3 GetPosition()
	{
		return position;
	}

	public float GetRange()
	{
		return range;
	}
	#endregion
}
