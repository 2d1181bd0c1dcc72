// Stand-in for the Unity engine: Random as Unity has it, backed by System.Random.
namespace UnityEngine
{
	public static class Random
	{
		private static readonly System.Random generator = new System.Random();

		// 0..1, both included.
		public static float value { get { return (float)generator.NextDouble(); } }

		// min..max, both included.
		public static float Range(float min, float max)
		{
			return min + (max - min) * value;
		}

		// min included, max excluded; min when they are equal; (max, min] when max is less.
		public static int Range(int min, int max)
		{
			if (min < max)
			{
				return generator.Next(min, max);
			}
			return min > max ? min - generator.Next(min - max) : min;
		}

		// A point inside the circle of radius 1, evenly spread.
		public static Vector2 insideUnitCircle
		{
			get
			{
				double angle = generator.NextDouble() * 2.0 * System.Math.PI;
				double radius = System.Math.Sqrt(generator.NextDouble());
				return new Vector2((float)(radius * System.Math.Cos(angle)), (float)(radius * System.Math.Sin(angle)));
			}
		}

		// A point inside the sphere of radius 1, evenly spread.
		public static Vector3 insideUnitSphere
		{
			get
			{
				while (true)
				{
					Vector3 point = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
					if (point.sqrMagnitude <= 1f)
					{
						return point;
					}
				}
			}
		}
	}
}
