using UnityEngine;

// Gives planes their flight heights and turn sides in turn, so they don't share one route.
public class AirRouteManager : MonoBehaviour
{
	public float[] routeHeights = { 4f, 5f, 6f };

	private int heightIndex;
	private int direction = -1;

	private static AirRouteManager airRouteManagerReference;

	public static AirRouteManager Find()
	{
		if (airRouteManagerReference == null) {
			airRouteManagerReference = (AirRouteManager)FindObjectOfType(typeof(AirRouteManager));
		}
		return airRouteManagerReference;
	}

	// The next of the flight heights.
	public float GetRouteHeight()
	{
		float height = routeHeights[heightIndex];
		heightIndex = (heightIndex + 1) % routeHeights.Length;
		return height;
	}

	// +1 or -1 in turn.
	public int GetRouteDirection()
	{
		direction = -direction;
		return direction;
	}
}
