// Stand-in for the Unity engine: GameObject, a node of the scene holding components.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool m_Active = true;
		internal bool m_Asset;          // on a root: the tree is a prefab (Host.MakePrefab)
		internal bool m_DontDestroy;    // on a root: the tree survives scene loads

		public GameObject(string name)
		{
			this.name = name;
			transform = new Transform();
			transform.m_GameObject = this;
			components.Add(transform);
			Runtime.objects.Add(this);
		}

		public Transform transform { get; }
		public GameObject gameObject { get { return this; } }
		/// <summary>
		/// Any string is kept as the tag in this stub, unlike Unity, which throws when the tag is
		/// not defined in the Tag Manager.
		/// </summary>
		public string tag { get; set; } = "Untagged";
		/// <summary>
		/// Any int is stored here, unlike Unity, which logs an error and keeps the old layer when
		/// the value is outside 0..31.
		/// </summary>
		public int layer { get; set; }

		public bool activeSelf { get { return m_Active; } }

		public bool activeInHierarchy
		{
			get { return m_Active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		internal bool isAsset { get { return transform.root.gameObject.m_Asset; } }

		// Part of the loaded scene (or kept by DontDestroyOnLoad), not destroyed, not a prefab.
		internal bool isSceneObject { get { return !m_Destroyed && !isAsset; } }

		public void SetActive(bool value)
		{
			if (m_Active != value) {
				m_Active = value;
				Runtime.HierarchyChanged(this);
			}
		}

		#region Components

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type componentType)
		{
			Component component = (Component)Activator.CreateInstance(componentType, true);
			component.m_GameObject = this;
			components.Add(component);
			Runtime.ComponentAdded(component);
			return component;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in components) {
				if (c is T t) {
					return t;
				}
			}
			return default(T);
		}

		public T GetComponentInChildren<T>()
		{
			foreach (GameObject go in transform.Tree()) {
				if (go.activeInHierarchy) {
					T found = go.GetComponent<T>();
					if (found != null) {
						return found;
					}
				}
			}
			return default(T);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<T> found = new List<T>();
			foreach (GameObject go in transform.Tree()) {
				if (includeInactive || go.activeInHierarchy) {
					foreach (Component c in go.components) {
						if (c is T t) {
							found.Add(t);
						}
					}
				}
			}
			return found.ToArray();
		}

		#endregion
	}
}
