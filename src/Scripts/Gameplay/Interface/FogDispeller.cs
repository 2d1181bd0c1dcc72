/*
 * Reports active and observer flags plus a position and range.
 */
using UnityEngine;

public interface FogDispeller
{
	bool IsActive();
	bool IsObserver();
	Vector3 GetPosition();
	float GetRange();
}
