/*
 * Supplies a location and range, and receives each discovered enemy.
 */
using UnityEngine;

public interface EnemiesObserver
{
	Vector3 GetLocation();
	float GetRange();
	void OnEnemyDiscovered(Target enemy);
}
