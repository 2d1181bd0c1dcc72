// Stand-in for the Unity engine: Time, Input (touches and keys fed by the host) and Screen.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Time
	{
		internal static double m_Time, m_FixedTime, m_FixedAccumulator;
		internal static float m_DeltaTime;
		internal static bool m_InFixedUpdate;

		// Scaled by timeScale; inside FixedUpdate it is the fixed step.
		public static float deltaTime { get { return m_InFixedUpdate ? fixedDeltaTime : m_DeltaTime; } }
		public static float unscaledDeltaTime { get { return UnityHost.Host.frameTime; } }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float time { get { return (float)(m_InFixedUpdate ? m_FixedTime : m_Time); } }
		public static float timeScale { get; set; } = 1f;

		internal static void Advance()
		{
			m_DeltaTime = UnityHost.Host.frameTime * timeScale;
			m_Time += m_DeltaTime;
		}

		internal static void Reset()
		{
			m_Time = m_FixedTime = m_FixedAccumulator = 0;
			m_DeltaTime = 0f;
			m_InFixedUpdate = false;
			fixedDeltaTime = 0.02f;
			timeScale = 1f;
		}
	}

	public enum TouchPhase
	{
		Began,
		Moved,
		Stationary,
		Ended,
		Canceled
	}

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public TouchPhase phase { get; set; }
	}

	public enum KeyCode
	{
		Escape = 27
	}

	public static class Input
	{
		private enum KeyState { Down, Up }

		private static Touch[] m_Touches = new Touch[0];
		private static readonly Dictionary<KeyCode, KeyState> keys = new Dictionary<KeyCode, KeyState>();

		public static int touchCount { get { return m_Touches.Length; } }

		public static Touch GetTouch(int index)
		{
			return m_Touches[index];
		}

		// A pressed key is down for one frame (GetKeyDown) and released the next (GetKeyUp).
		public static bool GetKeyDown(KeyCode key) { return Is(key, KeyState.Down); }
		public static bool GetKeyUp(KeyCode key) { return Is(key, KeyState.Up); }

		private static bool Is(KeyCode key, KeyState state)
		{
			KeyState current;
			return keys.TryGetValue(key, out current) && current == state;
		}

		internal static void SetTouches(Touch[] touches)
		{
			m_Touches = touches == null ? new Touch[0] : (Touch[])touches.Clone();
		}

		internal static void Press(KeyCode key)
		{
			keys[key] = KeyState.Down;
		}

		// At the end of a frame: down keys go up, up keys are forgotten.
		internal static void Advance()
		{
			foreach (KeyCode key in new List<KeyCode>(keys.Keys)) {
				if (keys[key] == KeyState.Down) {
					keys[key] = KeyState.Up;
				}
				else {
					keys.Remove(key);
				}
			}
		}

		internal static void Reset()
		{
			m_Touches = new Touch[0];
			keys.Clear();
		}
	}

	// Pixels, origin at the bottom left; set by the host.
	public static class Screen
	{
		public static int width { get; internal set; } = 1136;
		public static int height { get; internal set; } = 640;
	}
}
