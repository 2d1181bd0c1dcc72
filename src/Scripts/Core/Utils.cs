using System.Globalization;
using UnityEngine;

public static class Utils
{
	private const char VECTOR_SEPARATOR = ',';

	// "x,y,z" in the invariant culture: no ':' so that saves can join fields with it.
	public static string Vector3ToString(this Vector3 value)
	{
		return value.x.ToString("R", CultureInfo.InvariantCulture) + VECTOR_SEPARATOR +
			value.y.ToString("R", CultureInfo.InvariantCulture) + VECTOR_SEPARATOR +
			value.z.ToString("R", CultureInfo.InvariantCulture);
	}

	public static Vector3 ParseVector3(this string text)
	{
		string[] components = text.Split(VECTOR_SEPARATOR);
		return new Vector3(ParseFloat(components[0]), ParseFloat(components[1]), ParseFloat(components[2]));
	}

	public static bool IsRangeLow(this Vector3 point0, Vector3 point1, float range)
	{
		return (point0 - point1).sqrMagnitude < range * range;
	}

	public static bool IsRangeHigh(this Vector3 point0, Vector3 point1, float range)
	{
		return (point0 - point1).sqrMagnitude > range * range;
	}

	public static bool IsDistanceLow(this Vector3 point0, Vector3 point1, float distance)
	{
		return Vector3.Distance(point0, point1) < distance;
	}

	public static bool IsDistanceHigh(this Vector3 point0, Vector3 point1, float distance)
	{
		return Vector3.Distance(point0, point1) > distance;
	}

	// Inside the square of that half-size around point1 on the ground plane.
	public static bool IsQuadRangeLow(this Vector3 point0, Vector3 point1, float range)
	{
		return Mathf.Abs(point0.x - point1.x) < range && Mathf.Abs(point0.z - point1.z) < range;
	}

	// The point at height y of the line through point along direction.
	public static Vector3 GetPointOnRay(Vector3 point, Vector3 direction, float y)
	{
		return point + direction * ((y - point.y) / direction.y);
	}

	private static float ParseFloat(string text)
	{
		return float.Parse(text, NumberStyles.Float, CultureInfo.InvariantCulture);
	}
}
