/*
 * Supplies a world location for a given minimap alert.
 */
using UnityEngine;

public interface MiniMapAlertObserver
{
	Vector3 GetAlertLocation(MiniMapAlert alert);
}
