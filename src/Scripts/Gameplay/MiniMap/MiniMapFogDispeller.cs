/*
 * Supplies only a position and range for minimap fog clearing.
 */
using UnityEngine;

public interface MiniMapFogDispeller
{
	Vector3 GetPosition();
	float GetRange();
}
