// Stand-in for the Unity engine: Ray as Unity has it (the direction is kept normalized).
namespace UnityEngine
{
	public struct Ray
	{
		private Vector3 m_Direction;

		public Ray(Vector3 origin, Vector3 direction)
		{
			this.origin = origin;
			m_Direction = direction.normalized;
		}

		public Vector3 origin { get; set; }
		public Vector3 direction { get { return m_Direction; } }

		public Vector3 GetPoint(float distance)
		{
			return origin + m_Direction * distance;
		}
	}
}
