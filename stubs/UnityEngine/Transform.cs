// Stand-in for the Unity engine: Transform, the place of a GameObject in the hierarchy and the world.
// Left-handed, Y up; a point goes through scale, then rotation, then position, then the parent's.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Keeps each transform's local position, rotation and scale with a parent link and a child
	/// list, and gets world values by recursing up the parents, converting world values set on it
	/// back through the parent's inverse; SetParent saves the world values first so it can restore
	/// them, and tells Runtime when the active state changes. Space here has only Self, unlike
	/// Unity, which also has World.
	/// </summary>
	public enum Space
	{
		Self
	}

	public class Transform : Component, IEnumerable
	{
		private Vector3 m_LocalPosition;
		private Quaternion m_LocalRotation = Quaternion.identity;
		private Vector3 m_LocalScale = Vector3.one;
		private Transform m_Parent;
		private readonly List<Transform> m_Children = new List<Transform>();

		#region Local and world values

		public Vector3 localPosition { get { return m_LocalPosition; } set { m_LocalPosition = value; } }
		public Quaternion localRotation { get { return m_LocalRotation; } set { m_LocalRotation = value; } }
		public Vector3 localScale { get { return m_LocalScale; } set { m_LocalScale = value; } }

		public Vector3 position
		{
			get { return m_Parent == null ? m_LocalPosition : m_Parent.TransformPoint(m_LocalPosition); }
			set { m_LocalPosition = m_Parent == null ? value : m_Parent.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return m_Parent == null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation; }
			set { m_LocalRotation = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value; }
		}

		public Vector3 lossyScale
		{
			get { return m_Parent == null ? m_LocalScale : Vector3.Scale(m_Parent.lossyScale, m_LocalScale); }
		}

		public Vector3 forward
		{
			get { return rotation * Vector3.forward; }
			set { rotation = Quaternion.LookRotation(value, Vector3.up); }
		}

		public Vector3 right { get { return rotation * Vector3.right; } }
		public Vector3 up { get { return rotation * Vector3.up; } }

		#endregion

		#region Conversions between local and world space

		public Vector3 TransformPoint(Vector3 position)
		{
			Vector3 p = m_LocalPosition + m_LocalRotation * Vector3.Scale(m_LocalScale, position);
			return m_Parent == null ? p : m_Parent.TransformPoint(p);
		}

		public Vector3 InverseTransformPoint(Vector3 position)
		{
			Vector3 p = m_Parent == null ? position : m_Parent.InverseTransformPoint(position);
			return Unscale(Quaternion.Inverse(m_LocalRotation) * (p - m_LocalPosition), m_LocalScale);
		}

		public Vector3 TransformVector(Vector3 vector)
		{
			Vector3 v = m_LocalRotation * Vector3.Scale(m_LocalScale, vector);
			return m_Parent == null ? v : m_Parent.TransformVector(v);
		}

		// Component-wise division; a zero scale maps to zero.
		private static Vector3 Unscale(Vector3 v, Vector3 scale)
		{
			return new Vector3(scale.x == 0f ? 0f : v.x / scale.x, scale.y == 0f ? 0f : v.y / scale.y, scale.z == 0f ? 0f : v.z / scale.z);
		}

		#endregion

		#region Moving and turning

		/// <summary>
		/// relativeTo is ignored: the turn always goes onto the local rotation, as Unity does for
		/// Space.Self.
		/// </summary>
		public void Rotate(Vector3 eulers, Space relativeTo = Space.Self)
		{
			m_LocalRotation = m_LocalRotation * Quaternion.Euler(eulers);
		}

		#endregion

		#region Hierarchy

		public Transform parent
		{
			get { return m_Parent; }
			set { SetParent(value, true); }
		}

		public Transform root { get { return m_Parent == null ? this : m_Parent.root; } }
		public int childCount { get { return m_Children.Count; } }

		public Transform GetChild(int index)
		{
			return m_Children[index];
		}

		public void SetParent(Transform parent, bool worldPositionStays)
		{
			if (parent == m_Parent) {
				return;
			}
			bool wasActive = gameObject.activeInHierarchy;
			Vector3 worldPosition = position;
			Quaternion worldRotation = rotation;
			Vector3 worldScale = lossyScale;

			if (m_Parent != null) {
				m_Parent.m_Children.Remove(this);
			}
			m_Parent = parent;
			if (parent != null) {
				parent.m_Children.Add(this);
			}
			if (worldPositionStays) {
				position = worldPosition;
				rotation = worldRotation;
				m_LocalScale = parent == null ? worldScale : Unscale(worldScale, parent.lossyScale);
			}
			if (wasActive != gameObject.activeInHierarchy) {
				Runtime.HierarchyChanged(gameObject);
			}
		}

		public IEnumerator GetEnumerator()
		{
			return m_Children.ToArray().GetEnumerator();
		}

		// The GameObjects of this subtree, depth first, this one first.
		internal List<GameObject> Tree()
		{
			List<GameObject> result = new List<GameObject>();
			AddTree(result);
			return result;
		}

		private void AddTree(List<GameObject> result)
		{
			result.Add(gameObject);
			foreach (Transform child in m_Children) {
				child.AddTree(result);
			}
		}

		// Sets the local values and parent without the world-position bookkeeping (used by cloning).
		internal void SetRaw(Transform parent, Vector3 localPosition, Quaternion localRotation, Vector3 localScale)
		{
			m_Parent = parent;
			if (parent != null) {
				parent.m_Children.Add(this);
			}
			m_LocalPosition = localPosition;
			m_LocalRotation = localRotation;
			m_LocalScale = localScale;
		}

		internal void Detach()
		{
			if (m_Parent != null) {
				m_Parent.m_Children.Remove(this);
				m_Parent = null;
			}
		}

		#endregion
	}
}
