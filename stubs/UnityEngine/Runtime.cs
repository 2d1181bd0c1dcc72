// Stand-in for the Unity engine: the player loop and the object lifecycle behind UnityHost.Host.
//
// A behaviour's state follows its GameObject and its enabled flag (Sync): Awake once on the first
// activation, OnEnable/OnDisable on every change, Start before its first frame call. New objects made
// while a scene is being built, or by the host itself between frames, wait (deferred) and get their
// calls together when the build ends or the next frame begins: fill serialized fields, all Awakes, then
// the OnEnables.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	internal static class Runtime
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();   // all of them, in creation order
		internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		internal static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
		internal static string loadedScene;
		internal static string pendingScene;   // Application.LoadLevel, applied at the end of the frame

		private static readonly CallList fixedUpdates = new CallList();
		private static readonly CallList updates = new CallList();
		private static readonly CallList lateUpdates = new CallList();
		private static readonly CallList engineUpdates = new CallList();
		private static readonly List<Behaviour> pendingStarts = new List<Behaviour>();
		private static readonly List<Behaviour> deferred = new List<Behaviour>();
		private static readonly List<Component> unfilled = new List<Component>();
		private static readonly List<Invocation> invokes = new List<Invocation>();

		private static int building;   // > 0 while a scene's build action runs
		private static int running;    // > 0 while the host runs a frame, a scene load, a pause or a quit

		private static bool deferring { get { return building > 0 || running == 0; } }

		#region Lifecycle

		// Brings the behaviour's calls in line with its state: Awake, OnEnable or OnDisable as due
		// (for one not awake yet, all of it waits while deferring).
		internal static void Sync(Behaviour b)
		{
			if (b.m_Destroyed || b.gameObject.isAsset) {
				return;
			}
			if (deferring && !b.awakened) {
				deferred.Add(b);
				return;
			}
			if (!b.awakened && b.gameObject.activeInHierarchy) {
				b.awakened = true;
				b.SendAwake();
			}
			bool wanted = !b.m_Destroyed && b.m_Enabled && b.gameObject.activeInHierarchy;
			if (wanted && !b.live) {
				b.live = true;
				Register(b);
				if (!b.started) {
					pendingStarts.Add(b);
				}
				b.SendEnable();
			}
			else if (!wanted && b.live) {
				Unregister(b);
				b.SendDisable();
			}
		}

		internal static void HierarchyChanged(GameObject go)
		{
			foreach (Behaviour b in Behaviours(go.transform.Tree())) {
				Sync(b);
			}
		}

		internal static void ComponentAdded(Component component)
		{
			Fill(component);
			if (component is Behaviour b) {
				Sync(b);
			}
		}

		// A fresh copy of a tree (Instantiate): fields filled, then Awake and OnEnable for each active behaviour.
		internal static void TreeCreated(List<GameObject> tree)
		{
			foreach (GameObject go in tree) {
				foreach (Component c in go.components) {
					Fill(c);
				}
			}
			foreach (Behaviour b in Behaviours(tree)) {
				Sync(b);
			}
		}

		// Serialized fields left null get what loading gives them, now or when the deferred calls run.
		private static void Fill(Component component)
		{
			if (deferring && !component.gameObject.isAsset) {
				unfilled.Add(component);
			}
			else {
				Serialization.Fill(component);
			}
		}

		// Runs what waited: fill fields, all Awakes, then the OnEnables (and OnDisables).
		private static void Flush()
		{
			Component[] toFill = unfilled.ToArray();
			unfilled.Clear();
			foreach (Component c in toFill) {
				if (!c.m_Destroyed) {
					Serialization.Fill(c);
				}
			}
			Behaviour[] waiting = deferred.ToArray();
			deferred.Clear();
			foreach (Behaviour b in waiting) {
				if (!b.m_Destroyed && !b.awakened && !b.gameObject.isAsset && b.gameObject.activeInHierarchy) {
					b.awakened = true;
					b.SendAwake();
				}
			}
			foreach (Behaviour b in waiting) {
				Sync(b);
			}
		}

		private static void Register(Behaviour b)
		{
			if (b is MonoBehaviour mb) {
				if (mb.messages.fixedUpdate != null) fixedUpdates.Add(b);
				if (mb.messages.update != null) updates.Add(b);
				if (mb.messages.lateUpdate != null) lateUpdates.Add(b);
			}
			else {
				b.started = true;
				if (b.hasEngineUpdate) engineUpdates.Add(b);
			}
		}

		private static void Unregister(Behaviour b)
		{
			b.live = false;
			fixedUpdates.Remove(b);
			updates.Remove(b);
			lateUpdates.Remove(b);
			engineUpdates.Remove(b);
		}

		private static List<Behaviour> Behaviours(List<GameObject> tree)
		{
			List<Behaviour> result = new List<Behaviour>();
			foreach (GameObject go in tree) {
				foreach (Component c in go.components) {
					if (c is Behaviour b) {
						result.Add(b);
					}
				}
			}
			return result;
		}

		#endregion

		#region Destroy

		// OnDisable, then OnDestroy (for what was awake), then the objects compare equal to null.
		internal static void DestroyNow(Object obj)
		{
			if (!obj || obj is Transform) {
				return;
			}
			if (obj is GameObject go) {
				List<GameObject> tree = go.transform.Tree();
				List<Behaviour> behaviours = Behaviours(tree);
				foreach (Behaviour b in behaviours) {
					if (b.live) {
						Unregister(b);
						b.SendDisable();
					}
				}
				foreach (Behaviour b in behaviours) {
					if (b.awakened) {
						b.SendDestroy();
					}
				}
				go.transform.Detach();
				foreach (GameObject g in tree) {
					g.m_Destroyed = true;
					foreach (Component c in g.components) {
						c.m_Destroyed = true;
					}
				}
				objects.RemoveAll(g => g.m_Destroyed);
			}
		}

		#endregion

		#region Find

		// Components (or GameObjects) of that type on active objects of the loaded scene and DontDestroyOnLoad ones.
		internal static List<Object> FindObjects(Type type, bool firstOnly)
		{
			List<Object> found = new List<Object>();
			foreach (GameObject go in objects) {
				if (!go.isSceneObject || !go.activeInHierarchy) {
					continue;
				}
				if (type.IsInstanceOfType(go)) {
					found.Add(go);
				}
				foreach (Component c in go.components) {
					if (type.IsInstanceOfType(c)) {
						found.Add(c);
						if (firstOnly) {
							return found;
						}
					}
				}
				if (firstOnly && found.Count > 0) {
					return found;
				}
			}
			return found;
		}

		#endregion

		#region Invoke

		private sealed class Invocation
		{
			public MonoBehaviour target;
			public string methodName;
			public double time;
		}

		internal static void AddInvoke(MonoBehaviour target, string methodName, float delay)
		{
			invokes.Add(new Invocation { target = target, methodName = methodName, time = Time.m_Time + delay });
		}

		private static void RunInvokes()
		{
			List<Invocation> due = invokes.Where(i => i.time <= Time.m_Time).OrderBy(i => i.time).ToList();
			invokes.RemoveAll(i => i.time <= Time.m_Time);
			foreach (Invocation i in due) {
				if (!i.target) {
					continue;
				}
				MethodInfo method = Messages.Find(i.target.GetType(), i.methodName);
				if (method == null) {
					Debug.LogError("Trying to Invoke method: " + i.target.GetType().Name + "." + i.methodName + " couldn't be called.");
				}
				else {
					Messages.Call(i.target, method);
				}
			}
		}

		#endregion

		#region Frames, scenes, application events

		internal static void Step()
		{
			running++;
			try {
				Flush();
				Time.Advance();
				RunStarts();
				Time.m_FixedAccumulator += Time.m_DeltaTime;
				while (Time.timeScale > 0f && Time.m_FixedAccumulator >= Time.fixedDeltaTime - 1e-6) {
					Time.m_FixedAccumulator -= Time.fixedDeltaTime;
					Time.m_FixedTime += Time.fixedDeltaTime;
					Time.m_InFixedUpdate = true;
					try {
						Call(fixedUpdates, m => m.fixedUpdate);
					}
					finally {
						Time.m_InFixedUpdate = false;
					}
				}
				Call(updates, m => m.update);
				foreach (Behaviour b in engineUpdates.Items) {
					if (b.live) {
						b.EngineUpdate();
					}
				}
				RunInvokes();
				Call(lateUpdates, m => m.lateUpdate);
				if (pendingScene != null) {
					string scene = pendingScene;
					pendingScene = null;
					LoadScene(scene);
				}
				Input.Advance();
			}
			finally {
				running--;
			}
		}

		private static void RunStarts()
		{
			Behaviour[] waiting = pendingStarts.ToArray();
			pendingStarts.Clear();
			foreach (Behaviour b in waiting) {
				if (b.live && !b.started) {
					b.started = true;
					b.SendStart();
				}
			}
		}

		// Calls the message on each behaviour still live (a behaviour disabled during the frame gets no more).
		private static void Call(CallList list, Func<Messages, MethodInfo> message)
		{
			foreach (Behaviour b in list.Items) {
				if (b.live && b.started) {
					MonoBehaviour mb = (MonoBehaviour)b;
					Messages.Call(mb, message(mb.messages));
				}
			}
		}

		internal static void LoadScene(string name)
		{
			Action build;
			if (!scenes.TryGetValue(name, out build)) {
				throw new ArgumentException("Scene '" + name + "' is not registered (Host.RegisterScene).");
			}
			running++;
			try {
				foreach (GameObject go in objects.ToArray()) {
					if (go.transform.parent == null && go.isSceneObject && !go.m_DontDestroy) {
						DestroyNow(go);
					}
				}
				invokes.RemoveAll(i => !i.target);
				loadedScene = name;
				building++;
				try {
					build();
				}
				finally {
					building--;
				}
				Flush();
			}
			finally {
				running--;
			}
		}

		// Sends the message (with its arguments) to every behaviour of an active scene object.
		internal static void SendToAll(Func<Messages, MethodInfo> message, params object[] args)
		{
			running++;
			try {
				Flush();
				foreach (GameObject go in objects.ToArray()) {
					if (go.isSceneObject && go.activeInHierarchy) {
						foreach (Component c in go.components.ToArray()) {
							if (c is MonoBehaviour mb && mb.awakened && !mb.m_Destroyed) {
								Messages.Call(mb, message(mb.messages), args);
							}
						}
					}
				}
			}
			finally {
				running--;
			}
		}

		// The tree becomes an asset: out of the scene, no lifecycle, its fields filled as loading does.
		internal static void MakePrefab(GameObject root)
		{
			root.transform.Detach();
			root.m_Asset = true;
			foreach (GameObject go in root.transform.Tree()) {
				foreach (Component c in go.components) {
					if (c is Behaviour b && b.live) {
						Unregister(b);
					}
					Serialization.Fill(c);
				}
			}
		}

		// Forgets every object, scene, resource and pending call (no callbacks), as a fresh start.
		internal static void Reset()
		{
			foreach (GameObject go in objects) {
				go.m_Destroyed = true;
				foreach (Component c in go.components) {
					c.m_Destroyed = true;
				}
			}
			objects.Clear();
			scenes.Clear();
			resources.Clear();
			loadedScene = null;
			pendingScene = null;
			fixedUpdates.Clear();
			updates.Clear();
			lateUpdates.Clear();
			engineUpdates.Clear();
			pendingStarts.Clear();
			deferred.Clear();
			unfilled.Clear();
			invokes.Clear();
			building = 0;
			running = 0;
		}

		#endregion

		// A list iterated by frame calls: a snapshot, rebuilt only when the list changed.
		private sealed class CallList
		{
			private readonly List<Behaviour> items = new List<Behaviour>();
			private Behaviour[] snapshot = new Behaviour[0];
			private bool changed;

			public Behaviour[] Items
			{
				get
				{
					if (changed) {
						snapshot = items.ToArray();
						changed = false;
					}
					return snapshot;
				}
			}

			public void Add(Behaviour b) { items.Add(b); changed = true; }
			public void Remove(Behaviour b) { changed |= items.Remove(b); }
			public void Clear() { items.Clear(); changed = true; }
		}
	}

	// The message methods of a script type, found as Unity finds them: on the class or any base
	// class, private ones included, the most derived one only.
	internal sealed class Messages
	{
		private const BindingFlags FLAGS = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		private static readonly Dictionary<Type, Messages> cache = new Dictionary<Type, Messages>();

		internal MethodInfo awake, onEnable, onDisable, start, fixedUpdate, update, lateUpdate, onDestroy, onApplicationPause, onApplicationQuit;

		internal static Messages Of(Type type)
		{
			Messages m;
			if (!cache.TryGetValue(type, out m)) {
				m = new Messages {
					awake = Find(type, "Awake"),
					onEnable = Find(type, "OnEnable"),
					onDisable = Find(type, "OnDisable"),
					start = Find(type, "Start"),
					fixedUpdate = Find(type, "FixedUpdate"),
					update = Find(type, "Update"),
					lateUpdate = Find(type, "LateUpdate"),
					onDestroy = Find(type, "OnDestroy"),
					onApplicationPause = Find(type, "OnApplicationPause", typeof(bool)),
					onApplicationQuit = Find(type, "OnApplicationQuit")
				};
				cache[type] = m;
			}
			return m;
		}

		internal static MethodInfo Find(Type type, string name, params Type[] parameters)
		{
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType) {
				MethodInfo method = t.GetMethod(name, FLAGS, null, parameters, null);
				if (method != null) {
					return method;
				}
			}
			return null;
		}

		// As Unity: an exception in a script is logged and the frame goes on.
		internal static void Call(Object target, MethodInfo method, params object[] args)
		{
			if (method == null) {
				return;
			}
			try {
				method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args.Length == 0 ? null : args, null);
			}
			catch (Exception e) {
				Debug.LogException(e);
			}
		}
	}
}
