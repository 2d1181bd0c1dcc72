// Stand-in for the Unity engine: Component, Behaviour, MonoBehaviour and ScriptableObject.
// The lifecycle state a behaviour goes through is kept here and driven by Runtime.
using System;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject m_GameObject;

		public GameObject gameObject { get { return m_GameObject; } }
		public Transform transform { get { return m_GameObject.transform; } }
		public string tag { get { return m_GameObject.tag; } }

		internal override string GetName() { return m_GameObject.name; }
		internal override void SetName(string value) { m_GameObject.name = value; }

		public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }
		public T GetComponentInChildren<T>() { return m_GameObject.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return m_GameObject.GetComponentsInChildren<T>(includeInactive); }
	}

	public class Behaviour : Component
	{
		internal bool m_Enabled = true;
		internal bool awakened;   // Awake has run
		internal bool live;       // OnEnable has run and OnDisable not since: gets its frame calls
		internal bool started;    // Start has run

		public bool enabled
		{
			get { return m_Enabled; }
			set
			{
				if (m_Enabled != value) {
					m_Enabled = value;
					Runtime.Sync(this);
				}
			}
		}

		public bool isActiveAndEnabled { get { return m_Enabled && m_GameObject.activeInHierarchy; } }

		// What the engine does at each step of the lifecycle (MonoBehaviour sends the script's messages).
		internal virtual void SendAwake() { }
		internal virtual void SendEnable() { }
		internal virtual void SendDisable() { }
		internal virtual void SendStart() { }
		internal virtual void SendDestroy() { }

		// Engine components that act every frame (after Update), while live.
		internal virtual bool hasEngineUpdate { get { return false; } }
		internal virtual void EngineUpdate() { }
	}

	public class MonoBehaviour : Behaviour
	{
		internal readonly Messages messages;

		public MonoBehaviour()
		{
			messages = Messages.Of(GetType());
		}

		internal override void SendAwake() { Messages.Call(this, messages.awake); }
		internal override void SendEnable() { Messages.Call(this, messages.onEnable); }
		internal override void SendDisable() { Messages.Call(this, messages.onDisable); }
		internal override void SendStart() { Messages.Call(this, messages.start); }
		internal override void SendDestroy() { Messages.Call(this, messages.onDestroy); }

		// Calls the method (found as Unity finds messages) after time seconds of scaled time.
		public void Invoke(string methodName, float time)
		{
			Runtime.AddInvoke(this, methodName, time);
		}
	}

	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject
		{
			return (T)CreateInstance(typeof(T));
		}

		public static ScriptableObject CreateInstance(Type type)
		{
			ScriptableObject instance = (ScriptableObject)Activator.CreateInstance(type, true);
			Serialization.Fill(instance);
			return instance;
		}
	}
}
