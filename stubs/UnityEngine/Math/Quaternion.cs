// Stand-in for the Unity engine: Quaternion as Unity has it (left-handed, Y up, degrees,
// Euler angles applied Z, then X, then Y: Euler(x, y, z) = AngleAxis(y, up) * AngleAxis(x, right) * AngleAxis(z, forward)).
namespace UnityEngine
{
	public struct Quaternion
	{
		public float x;
		public float y;
		public float z;
		public float w;

		public Quaternion(float x, float y, float z, float w)
		{
			this.x = x;
			this.y = y;
			this.z = z;
			this.w = w;
		}

		public static Quaternion identity { get { return new Quaternion(0f, 0f, 0f, 1f); } }

		public static Quaternion AngleAxis(float angle, Vector3 axis)
		{
			axis = axis.normalized;
			double half = angle * Mathf.Deg2Rad * 0.5;
			float s = (float)System.Math.Sin(half);
			return new Quaternion(axis.x * s, axis.y * s, axis.z * s, (float)System.Math.Cos(half));
		}

		public static Quaternion Euler(float x, float y, float z)
		{
			return AngleAxis(y, Vector3.up) * AngleAxis(x, Vector3.right) * AngleAxis(z, Vector3.forward);
		}

		public static Quaternion Euler(Vector3 euler)
		{
			return Euler(euler.x, euler.y, euler.z);
		}

		// Angles in degrees, each in 0..360, such that Euler(eulerAngles) is this rotation.
		public Vector3 eulerAngles
		{
			get
			{
				// Rotation matrix rows, as in the operator * (Quaternion, Vector3) below.
				double m02 = 2.0 * ((double)x * z + (double)w * y);
				double m12 = 2.0 * ((double)y * z - (double)w * x);
				double m22 = 1.0 - 2.0 * ((double)x * x + (double)y * y);
				double m10 = 2.0 * ((double)x * y + (double)w * z);
				double m11 = 1.0 - 2.0 * ((double)x * x + (double)z * z);
				double m00 = 1.0 - 2.0 * ((double)y * y + (double)z * z);
				double m20 = 2.0 * ((double)x * z - (double)w * y);
				double cosX = System.Math.Sqrt(m10 * m10 + m11 * m11);
				double ex = System.Math.Atan2(-m12, cosX);
				double ey;
				double ez;
				if (cosX > 1E-05)
				{
					ey = System.Math.Atan2(m02, m22);
					// Z from what is left once Y and X are undone, so the three stay exact near gimbal lock.
					double sinX = System.Math.Sin(ex);
					double sinY = System.Math.Sin(ey);
					double cosY = System.Math.Cos(ey);
					ez = System.Math.Atan2(System.Math.Cos(ex) * m10 + sinX * (sinY * m00 + cosY * m20), cosY * m00 - sinY * m20);
				}
				else
				{
					// Gimbal lock: Y and Z turn about the same axis, Z is taken as 0.
					ey = System.Math.Atan2(-m20, m00);
					ez = 0.0;
				}
				return new Vector3(Degrees360(ex), Degrees360(ey), Degrees360(ez));
			}
		}

		private static float Degrees360(double radians)
		{
			float degrees = (float)(radians * (180.0 / System.Math.PI)) % 360f;
			if (degrees < 0f)
			{
				degrees += 360f;
			}
			return degrees >= 360f ? 0f : degrees;
		}

		// The rotation that turns forward onto forward and up into the plane of forward and upwards.
		public static Quaternion LookRotation(Vector3 forward, Vector3 upwards)
		{
			float length = forward.magnitude;
			if (length < 1E-05f)
			{
				return identity;
			}
			Vector3 zAxis = forward / length;
			Vector3 xAxis = Vector3.Cross(upwards, zAxis);
			float xLength = xAxis.magnitude;
			if (xLength < 1E-05f)
			{
				// As Unity: no usable up, the shortest turn from Vector3.forward.
				return FromToRotation(Vector3.forward, zAxis);
			}
			xAxis /= xLength;
			Vector3 yAxis = Vector3.Cross(zAxis, xAxis);
			return FromAxes(xAxis, yAxis, zAxis);
		}

		private static Quaternion FromToRotation(Vector3 from, Vector3 to)
		{
			float dot = Vector3.Dot(from, to);
			if (dot < -0.99999f)
			{
				Vector3 axis = Vector3.Cross(from, Mathf.Abs(from.x) < 0.9f ? Vector3.right : Vector3.up);
				return AngleAxis(180f, axis);
			}
			Vector3 cross = Vector3.Cross(from, to);
			return Normalize(new Quaternion(cross.x, cross.y, cross.z, 1f + dot));
		}

		// The matrix whose columns are the given axes, as a quaternion.
		private static Quaternion FromAxes(Vector3 xAxis, Vector3 yAxis, Vector3 zAxis)
		{
			float m00 = xAxis.x, m10 = xAxis.y, m20 = xAxis.z;
			float m01 = yAxis.x, m11 = yAxis.y, m21 = yAxis.z;
			float m02 = zAxis.x, m12 = zAxis.y, m22 = zAxis.z;
			float trace = m00 + m11 + m22;
			Quaternion q;
			if (trace > 0f)
			{
				float s = (float)System.Math.Sqrt(trace + 1f) * 2f;
				q = new Quaternion((m21 - m12) / s, (m02 - m20) / s, (m10 - m01) / s, 0.25f * s);
			}
			else if (m00 > m11 && m00 > m22)
			{
				float s = (float)System.Math.Sqrt(1f + m00 - m11 - m22) * 2f;
				q = new Quaternion(0.25f * s, (m01 + m10) / s, (m02 + m20) / s, (m21 - m12) / s);
			}
			else if (m11 > m22)
			{
				float s = (float)System.Math.Sqrt(1f + m11 - m00 - m22) * 2f;
				q = new Quaternion((m01 + m10) / s, 0.25f * s, (m12 + m21) / s, (m02 - m20) / s);
			}
			else
			{
				float s = (float)System.Math.Sqrt(1f + m22 - m00 - m11) * 2f;
				q = new Quaternion((m02 + m20) / s, (m12 + m21) / s, 0.25f * s, (m10 - m01) / s);
			}
			return Normalize(q);
		}

		public static Quaternion Inverse(Quaternion rotation)
		{
			return new Quaternion(-rotation.x, -rotation.y, -rotation.z, rotation.w);
		}

		private static float Dot(Quaternion a, Quaternion b)
		{
			return a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;
		}

		private static Quaternion Normalize(Quaternion q)
		{
			float length = (float)System.Math.Sqrt(Dot(q, q));
			if (length < 1E-05f)
			{
				return identity;
			}
			return new Quaternion(q.x / length, q.y / length, q.z / length, q.w / length);
		}

		// Degrees between the two rotations, 0..180.
		public static float Angle(Quaternion a, Quaternion b)
		{
			float dot = Dot(a, b);
			if (dot > 0.999999f)
			{
				return 0f;
			}
			return (float)System.Math.Acos(Mathf.Min(Mathf.Abs(dot), 1f)) * 2f * Mathf.Rad2Deg;
		}

		// Normalized linear interpolation along the shorter way, t clamped to 0..1.
		public static Quaternion Lerp(Quaternion a, Quaternion b, float t)
		{
			t = Mathf.Clamp01(t);
			float sign = Dot(a, b) < 0f ? -1f : 1f;
			return Normalize(new Quaternion(
				a.x + (sign * b.x - a.x) * t,
				a.y + (sign * b.y - a.y) * t,
				a.z + (sign * b.z - a.z) * t,
				a.w + (sign * b.w - a.w) * t));
		}

		// Spherical interpolation along the shorter way, t clamped to 0..1.
		public static Quaternion Slerp(Quaternion a, Quaternion b, float t)
		{
			t = Mathf.Clamp01(t);
			double dot = Dot(a, b);
			double sign = 1.0;
			if (dot < 0.0)
			{
				dot = -dot;
				sign = -1.0;
			}
			if (dot > 0.9995)
			{
				return Lerp(a, b, t);
			}
			double theta = System.Math.Acos(dot);
			double sinTheta = System.Math.Sin(theta);
			double wa = System.Math.Sin((1.0 - t) * theta) / sinTheta;
			double wb = sign * System.Math.Sin(t * theta) / sinTheta;
			return Normalize(new Quaternion(
				(float)(wa * a.x + wb * b.x),
				(float)(wa * a.y + wb * b.y),
				(float)(wa * a.z + wb * b.z),
				(float)(wa * a.w + wb * b.w)));
		}

		// Applies rhs first, then lhs.
		public static Quaternion operator *(Quaternion lhs, Quaternion rhs)
		{
			return new Quaternion(
				lhs.w * rhs.x + lhs.x * rhs.w + lhs.y * rhs.z - lhs.z * rhs.y,
				lhs.w * rhs.y + lhs.y * rhs.w + lhs.z * rhs.x - lhs.x * rhs.z,
				lhs.w * rhs.z + lhs.z * rhs.w + lhs.x * rhs.y - lhs.y * rhs.x,
				lhs.w * rhs.w - lhs.x * rhs.x - lhs.y * rhs.y - lhs.z * rhs.z);
		}

		public static Vector3 operator *(Quaternion rotation, Vector3 point)
		{
			float x2 = rotation.x * 2f;
			float y2 = rotation.y * 2f;
			float z2 = rotation.z * 2f;
			float xx = rotation.x * x2;
			float yy = rotation.y * y2;
			float zz = rotation.z * z2;
			float xy = rotation.x * y2;
			float xz = rotation.x * z2;
			float yz = rotation.y * z2;
			float wx = rotation.w * x2;
			float wy = rotation.w * y2;
			float wz = rotation.w * z2;
			return new Vector3(
				(1f - (yy + zz)) * point.x + (xy - wz) * point.y + (xz + wy) * point.z,
				(xy + wz) * point.x + (1f - (xx + zz)) * point.y + (yz - wx) * point.z,
				(xz - wy) * point.x + (yz + wx) * point.y + (1f - (xx + yy)) * point.z);
		}

		// Unity: the same rotation when the dot product is nearly 1 (q and -q are not equal).
		public static bool operator ==(Quaternion a, Quaternion b) { return Dot(a, b) > 0.999999f; }
		public static bool operator !=(Quaternion a, Quaternion b) { return !(a == b); }

		public override bool Equals(object other)
		{
			if (!(other is Quaternion))
			{
				return false;
			}
			Quaternion q = (Quaternion)other;
			return x.Equals(q.x) && y.Equals(q.y) && z.Equals(q.z) && w.Equals(q.w);
		}

		public override int GetHashCode()
		{
			return x.GetHashCode() ^ (y.GetHashCode() << 2) ^ (z.GetHashCode() >> 2) ^ (w.GetHashCode() >> 1);
		}
	}
}
