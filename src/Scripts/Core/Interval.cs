/*
 * A float range that gives a random value inside it or a clamped blend from min to max.
 */
using UnityEngine;

[System.Serializable]
public class Interval
{
	public float min;
	public float max;

	public Interval(float min, float max)
	{
		this.min = min;
		this.max = max;
	}

	public float random {
		get { return Random.Range(min, max); }
	}

	public float Lerp(float t)
	{
		return Mathf.Lerp(min, max, t);
	}
}
