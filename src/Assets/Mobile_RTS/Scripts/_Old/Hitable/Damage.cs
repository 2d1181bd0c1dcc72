/*
 * Value carrying the amount of damage that Target.Hit adds to injury.
 */
using UnityEngine;

public struct Damage
{
	public float value;

	public Damage(float value)
	{
		this.value = value;
	}
}
