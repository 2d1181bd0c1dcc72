// Stand-in for the Unity engine: legacy Animation (a plain component) and Animator, whose triggers move it
// between the states of a controller made by UnityHost.Host.AnimatorController; nothing is animated.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Animation : Behaviour
	{
	}

	// States joined by transitions, each taken when its trigger is set ("Any" as the source: from every state).
	public class RuntimeAnimatorController : Object
	{
		internal const string ANY = "Any";

		internal sealed class Transition
		{
			public string from;
			public int trigger;
			public string to;
		}

		internal string defaultState;
		internal readonly List<Transition> transitions = new List<Transition>();
	}

	public struct AnimatorStateInfo
	{
		private readonly string m_Name;

		internal AnimatorStateInfo(string name)
		{
			m_Name = name;
		}

		public bool IsName(string name)
		{
			return m_Name != null && (name == m_Name || name == "Base Layer." + m_Name);
		}
	}

	public class Animator : Behaviour
	{
		[NonSerialized] private string m_State;
		[NonSerialized] private readonly Dictionary<int, float> m_Floats = new Dictionary<int, float>();
		[NonSerialized] private readonly HashSet<int> m_Triggers = new HashSet<int>();

		public RuntimeAnimatorController runtimeAnimatorController { get; set; }

		private string state
		{
			get { return m_State ?? (runtimeAnimatorController != null ? runtimeAnimatorController.defaultState : null); }
		}

		public void SetTrigger(int id) { m_Triggers.Add(id); }
		public void SetFloat(int id, float value) { m_Floats[id] = value; }
		public float GetFloat(int id) { float v; return m_Floats.TryGetValue(id, out v) ? v : 0f; }

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			return new AnimatorStateInfo(state);
		}

		// Unity's hash of a state or parameter name: CRC-32.
		public static int StringToHash(string name)
		{
			uint crc = 0xFFFFFFFF;
			foreach (byte b in System.Text.Encoding.UTF8.GetBytes(name)) {
				crc ^= b;
				for (int k = 0; k < 8; k++) {
					crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
				}
			}
			return (int)~crc;
		}

		// As Unity (without keepAnimatorControllerStateOnDisable): back to the default state on activation.
		internal override void SendEnable()
		{
			m_State = null;
			m_Floats.Clear();
			m_Triggers.Clear();
		}

		internal override bool hasEngineUpdate { get { return true; } }

		// After Update, one transition whose trigger is set is taken ("Any" ones first); its trigger is consumed.
		internal override void EngineUpdate()
		{
			if (runtimeAnimatorController == null || Time.deltaTime <= 0f || m_Triggers.Count == 0) {
				return;
			}
			string current = state;
			foreach (bool fromAny in new[] { true, false }) {
				foreach (RuntimeAnimatorController.Transition t in runtimeAnimatorController.transitions) {
					bool source = fromAny ? t.from == RuntimeAnimatorController.ANY : t.from == current;
					if (source && m_Triggers.Remove(t.trigger)) {
						m_State = t.to;
						return;
					}
				}
			}
		}
	}
}
