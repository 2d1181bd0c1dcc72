// Stand-in for the Unity engine (Unity 5 API): navigation. The navmesh is the ground plane y = 0,
// all of it walkable (area 0); an agent drives straight to its destination, turning to face its way.
using System;

namespace UnityEngine
{
	public enum NavMeshPathStatus
	{
		PathComplete,
		PathInvalid
	}

	public struct NavMeshHit
	{
		public Vector3 position { get; set; }
	}

	public static class NavMesh
	{
		public const int AllAreas = -1;
		private const int WALKABLE = 1;

		// The point of the ground under or over sourcePosition, if within maxDistance and the mask has its area.
		public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
		{
			float distance = Math.Abs(sourcePosition.y);
			if ((areaMask & WALKABLE) == 0 || distance > maxDistance) {
				hit = new NavMeshHit { position = new Vector3(float.PositiveInfinity, float.PositiveInfinity, float.PositiveInfinity) };
				return false;
			}
			hit = new NavMeshHit { position = OnMesh(sourcePosition) };
			return true;
		}

		internal static Vector3 OnMesh(Vector3 point)
		{
			return new Vector3(point.x, 0f, point.z);
		}
	}

	public class NavMeshAgent : Behaviour
	{
		public float speed { get; set; } = 3.5f;
		public float angularSpeed { get; set; } = 120f;
		public float stoppingDistance { get; set; }
		public int avoidancePriority { get; set; } = 50;

		[NonSerialized] private Vector3 m_Destination;
		[NonSerialized] private Vector3 m_Velocity;
		[NonSerialized] private bool m_HasPath;
		[NonSerialized] private bool m_Stopped;

		// The destination set, or with no path the agent's own place on the navmesh.
		public Vector3 destination
		{
			get { return m_HasPath ? m_Destination : NavMesh.OnMesh(transform.position); }
		}

		public Vector3 velocity { get { return m_Velocity; } }
		public NavMeshPathStatus pathStatus { get { return NavMeshPathStatus.PathComplete; } }

		// As Unity 5: does not resume a stopped agent; fails on a disabled one.
		public bool SetDestination(Vector3 target)
		{
			if (!isActiveAndEnabled) {
				Debug.LogError("\"SetDestination\" can only be called on an active agent that has been placed on a NavMesh.");
				return false;
			}
			m_Destination = NavMesh.OnMesh(target);
			m_HasPath = true;
			return true;
		}

		public void Stop()
		{
			m_Stopped = true;
			m_Velocity = Vector3.zero;
		}

		public void Resume()
		{
			m_Stopped = false;
		}

		public void ResetPath()
		{
			m_HasPath = false;
			m_Velocity = Vector3.zero;
		}

		internal override void SendDisable()
		{
			ResetPath();
		}

		internal override bool hasEngineUpdate { get { return true; } }

		internal override void EngineUpdate()
		{
			float dt = Time.deltaTime;
			if (dt <= 0f) {
				return;
			}
			Transform t = transform;
			Vector3 position = t.position;
			Vector3 way = m_Destination - position;
			way.y = 0f;
			float distance = way.magnitude;
			if (!m_HasPath || m_Stopped || distance <= Mathf.Max(stoppingDistance, 1e-4f)) {
				m_Velocity = Vector3.zero;
				return;
			}
			Vector3 direction = way / distance;
			float step = Mathf.Min(speed * dt, distance);
			Vector3 next = position + direction * step;
			next.y = m_Destination.y;
			t.position = next;
			m_Velocity = direction * (step / dt);

			Quaternion facing = Quaternion.LookRotation(direction, Vector3.up);
			float angle = Quaternion.Angle(t.rotation, facing);
			float turn = angularSpeed * dt;
			t.rotation = angle <= turn ? facing : Quaternion.Slerp(t.rotation, facing, turn / angle);
		}
	}

	public class NavMeshObstacle : Behaviour
	{
	}
}
