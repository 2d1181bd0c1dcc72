// Stand-in for the Unity engine: AnimationCurve as Unity has it: cubic Hermite between keys,
// clamped to the first and last key outside them (Unity's default wrap mode).
namespace UnityEngine
{
	[System.Serializable]
	public class AnimationCurve
	{
		// A field so that a cloned object gets the keys (Unity serializes them).
		public Keyframe[] keys;

		public AnimationCurve()
		{
			keys = new Keyframe[0];
		}

		public AnimationCurve(params Keyframe[] keys)
		{
			this.keys = (Keyframe[])keys.Clone();
			System.Array.Sort(this.keys, (a, b) => a.time.CompareTo(b.time));
		}

		// A straight line from (timeStart, valueStart) to (timeEnd, valueEnd).
		public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
		{
			if (timeStart == timeEnd)
			{
				return new AnimationCurve(new Keyframe(timeStart, valueStart));
			}
			float tangent = (valueEnd - valueStart) / (timeEnd - timeStart);
			return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, tangent), new Keyframe(timeEnd, valueEnd, tangent, 0f));
		}

		public float Evaluate(float time)
		{
			if (keys == null || keys.Length == 0)
			{
				return 0f;
			}
			if (time <= keys[0].time)
			{
				return keys[0].value;
			}
			int last = keys.Length - 1;
			if (time >= keys[last].time)
			{
				return keys[last].value;
			}
			int i = 1;
			while (keys[i].time < time)
			{
				i++;
			}
			Keyframe k0 = keys[i - 1];
			Keyframe k1 = keys[i];
			float dt = k1.time - k0.time;
			if (dt <= 0f)
			{
				return k1.value;
			}
			float m0 = k0.outTangent * dt;
			float m1 = k1.inTangent * dt;
			if (float.IsInfinity(m0) || float.IsInfinity(m1))
			{
				// A stepped key holds its value up to the next one.
				return k0.value;
			}
			float t = (time - k0.time) / dt;
			float t2 = t * t;
			float t3 = t2 * t;
			return (2f * t3 - 3f * t2 + 1f) * k0.value + (t3 - 2f * t2 + t) * m0
				+ (-2f * t3 + 3f * t2) * k1.value + (t3 - t2) * m1;
		}
	}
}
