// Stand-in for the Unity engine: UnityEngine.Object, the base of everything the engine owns.
// A destroyed object compares equal to null, as Unity's does.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Gives engine objects ids and names, treats destroyed ones as null in comparisons, and hands
	/// Instantiate and Find to the serialization and runtime code.
	/// </summary>
	public class Object
	{
		private static int lastInstanceID;

		private readonly int m_InstanceID = ++lastInstanceID;
		private string m_Name = "";
		internal bool m_Destroyed;

		public string name
		{
			get { return GetName(); }
			set { SetName(value); }
		}

		internal virtual string GetName() { return m_Name; }
		internal virtual void SetName(string value) { m_Name = value; }

		public override string ToString()
		{
			return name + " (" + GetType().FullName + ")";
		}

		#region Null and equality as Unity's

		private static bool IsNull(Object o)
		{
			return ReferenceEquals(o, null) || o.m_Destroyed;
		}

		private static bool CompareBaseObjects(Object lhs, Object rhs)
		{
			if (ReferenceEquals(lhs, null) || ReferenceEquals(rhs, null)) {
				return IsNull(lhs) && IsNull(rhs);
			}
			return ReferenceEquals(lhs, rhs);
		}

		public static bool operator ==(Object x, Object y) { return CompareBaseObjects(x, y); }
		public static bool operator !=(Object x, Object y) { return !CompareBaseObjects(x, y); }
		public static implicit operator bool(Object exists) { return !IsNull(exists); }

		public override bool Equals(object other)
		{
			Object otherObject = other as Object;
			if (otherObject == null && other != null && !(other is Object)) {
				return false;
			}
			return CompareBaseObjects(this, otherObject);
		}

		public override int GetHashCode()
		{
			return m_InstanceID;
		}

		#endregion

		#region Destroy, Instantiate, Find

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go != null) {
				// For a child object this marks its root to be kept, whereas Unity warns that
				// DontDestroyOnLoad works only on root GameObjects and ignores the call.
				go.transform.root.gameObject.m_DontDestroy = true;
			}
		}

		public static Object Instantiate(Object original)
		{
			return Serialization.Instantiate(original, null, null);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Serialization.Instantiate(original, position, rotation);
		}

		// A copy of an asset that is not a GameObject or Component (materials override it).
		internal virtual Object CloneAsset()
		{
			return null;
		}

		public static Object FindObjectOfType(Type type)
		{
			List<Object> found = Runtime.FindObjects(type, true);
			return found.Count > 0 ? found[0] : null;
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			return (T)FindObjectOfType(typeof(T));
		}

		// The array's runtime type is type[], as Unity's (the game casts it).
		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> found = Runtime.FindObjects(type, false);
			Array result = Array.CreateInstance(type, found.Count);
			for (int i = 0; i < found.Count; i++) {
				result.SetValue(found[i], i);
			}
			return (Object[])result;
		}

		#endregion
	}
}
