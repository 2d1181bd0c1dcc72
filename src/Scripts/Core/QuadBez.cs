/*
 * Evaluates a quadratic Bezier curve: t=0 gives point0 and t=1 gives point2, while point1 only
 * bends the curve.
 */
using UnityEngine;

// Quadratic Bezier curve.
public class QuadBez
{
	public Vector3 point0;
	public Vector3 point1;
	public Vector3 point2;

	public Vector3 Interp(float t)
	{
		float u = 1f - t;
		return u * u * point0 + 2f * u * t * point1 + t * t * point2;
	}
}
