/*
 * Works out where attackers enter the map: a direction becomes a point behind the opposing side's
 * structure that lies furthest back along it, optionally clamped to a rectangular border.
 * GetSpawnPoints lays out a formation around that point using a helper transform that faces the
 * direction, and snaps each slot onto the NavMesh.
 */
using System.Collections.Generic;
using UnityEngine;

public class SpawnLocation : AObject
{
	public Faction faction;

	public Vector2 size;
	public float borderOffset;
	public float spawnPointOffset;

	private Transform spawnerLocation;

	private void Awake()
	{
		spawnerLocation = new GameObject("SpawnerLocation").transform;
	}

	/// <summary>
	/// The border is a rectangle of the given size centred on the world origin. A point outside it
	/// is moved along its ray from the origin onto the side its larger coordinate exceeds. Example:
	/// halfSize (50,30) and point (80,0,40) give an angle of atan(40/80), about 26.6 degrees, and
	/// the result (50,0,25).
	/// </summary>
	private Vector3 CheckBorder(Vector3 point)
	{
		Vector2 halfSize = size / 2f;
		if (Mathf.Abs(point.x) > halfSize.x || Mathf.Abs(point.z) > halfSize.y)
		{
			if (Mathf.Abs(point.x) > Mathf.Abs(point.z))
			{
				float direction1 = Vector3.Angle(new Vector2(point.x, point.z), Mathf.Sign(point.x) * Vector2.right);
				point.x = Mathf.Sign(point.x) * halfSize.x;
				point.z = Mathf.Sign(point.z) * halfSize.x * Mathf.Tan(direction1 * Mathf.Deg2Rad);
			}
			else
			{
				float direction2 = Vector3.Angle(new Vector2(point.x, point.z), Mathf.Sign(point.z) * Vector2.up);
				point.z = Mathf.Sign(point.z) * halfSize.y;
				point.x = Mathf.Sign(point.x) * halfSize.y * Mathf.Tan(direction2 * Mathf.Deg2Rad);
			}
		}
		return point;
	}

	/// <summary>
	/// Example: direction (0,0,1) with structures at z 10 and z -20 picks z -20, and an offset of
	/// 100 gives z -120. With no structures, the offset is measured from the origin.
	/// </summary>
	public Vector3 GetSpawnPoint(Vector3 direction, float offset)
	{
		Vector3 result = Vector3.zero;

		List<Target> enemies = faction.enemies;
		float distance = float.PositiveInfinity;
		for (int i = 0; i < enemies.Count; i++)
		{
			Structure structure = enemies[i] as Structure;
			if (structure != null)
			{
				float currentDistance = Vector3.Dot(direction, structure.position);
				if (currentDistance < distance)
				{
					distance = currentDistance;
					result = structure.position;
				}
			}
		}

		return result - direction * offset;
	}

	public Vector3 GetSpawnPoint(Vector3 direction)
	{
		Vector3 result = Vector3.zero;

		List<Target> enemies = faction.enemies;
		float distance = float.PositiveInfinity;
		for (int i = 0; i < enemies.Count; i++)
		{
			Structure structure = enemies[i] as Structure;
			if (structure != null)
			{
				float currentDistance = Vector3.Dot(direction, structure.position);
				if (currentDistance < distance)
				{
					distance = currentDistance;
					result = structure.position;
				}
			}
		}

		return CheckBorder(result - direction * borderOffset);
	}

	/// <summary>
	/// Columns fan out from the centre at 0, +1, -1, +2, -2 spacings, and each row steps back one
	/// spacing. Slots with no NavMesh within half a spacing are skipped, and the loop stops after
	/// count rows, so fewer than count points can come back.
	/// </summary>
	public List<Vector3> GetSpawnPoints(Vector3 direction, int count = 1, int width = 3)
	{
		List<Vector3> points = new List<Vector3>();

		spawnerLocation.position = GetSpawnPoint(direction);
		spawnerLocation.rotation = Quaternion.LookRotation(direction, Vector3.up);
		int d = 0;
		int h = 0;

		while (points.Count < count && h < count)
		{
			Vector3 offset = Vector3.zero;
			offset +=
				((d & 1) > 0 ? Vector3.right * (d + 1) / 2f : Vector3.left * d / 2f)
				* spawnPointOffset;
			offset += Vector3.back * h * spawnPointOffset;
			NavMeshHit hit;
			if (NavMesh.SamplePosition(spawnerLocation.TransformPoint(offset), out hit, spawnPointOffset / 2f, -5))
			{
				points.Add(hit.position);
			}

			if (++d >= width)
			{
				d = 0;
				++h;
			}
		}

		return points;
	}

	private void OnDrawGizmosSelected()
	{
		Gizmos.color = Color.blue;
		Gizmos.DrawWireCube(position, new Vector3(size.x, 0f, size.y));
	}
}
