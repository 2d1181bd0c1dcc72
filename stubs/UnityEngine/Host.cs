// Stand-in for the Unity engine: what the host (the example, the tests) does that Unity has no public
// call for: registering scenes and Resources, making prefabs, stepping frames, feeding touches and keys.
//
// Objects the host makes between frames (prefabs, placed objects) get their Awake and OnEnable when the
// next frame or scene load begins, as the objects of a scene being built get theirs when its build
// ends; objects made by game code inside a frame get them at once, as in Unity.
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

namespace UnityHost
{
	public static class Host
	{
		public const float frameTime = 0.02f;   // 50 frames a second

		// All stand-in output (Debug.Log, sounds, snapshots, opened addresses), as printed.
		public static readonly List<string> printed = new List<string>();

		// Set by Application.Quit: the host's run should end (Run stops).
		public static bool quitRequested;

		public static string loadedScene { get { return Runtime.loadedScene; } }

		// Destroys every object (without callbacks), forgets scenes, resources, time, input, output and
		// the PlayerPrefs held in memory (read again from the file on next access).
		public static void Reset()
		{
			Runtime.Reset();
			UnityEngine.Time.Reset();
			Input.Reset();
			PlayerPrefs.Drop();
			AudioListener.volume = 1f;
			printed.Clear();
			quitRequested = false;
		}

		public static void RegisterScene(string name, Action build)
		{
			Runtime.scenes[name] = build;
		}

		// Destroys the scene objects but DontDestroyOnLoad ones, runs build with lifecycle deferred, fills
		// serialized fields left null, then Awake for all active behaviours, then OnEnable; Start comes
		// before their first Update.
		public static void LoadScene(string name)
		{
			Runtime.LoadScene(name);
		}

		public static void RegisterResource(string path, UnityEngine.Object asset)
		{
			Runtime.resources[path] = asset;
		}

		// The tree becomes an asset: out of the scene, no lifecycle, never found; Instantiate copies it into the scene.
		public static GameObject MakePrefab(GameObject root)
		{
			Runtime.MakePrefab(root);
			return root;
		}

		// Transitions written "From -Trigger-> To"; "Any" as From takes the trigger in every state.
		public static RuntimeAnimatorController AnimatorController(string defaultState, params string[] transitions)
		{
			RuntimeAnimatorController controller = new RuntimeAnimatorController { name = defaultState, defaultState = defaultState };
			foreach (string text in transitions) {
				Match m = Regex.Match(text, @"^\s*(.+?)\s+-(.+?)->\s*(.+?)\s*$");
				if (!m.Success) {
					throw new ArgumentException("Transition '" + text + "' is not written \"From -Trigger-> To\".");
				}
				controller.transitions.Add(new RuntimeAnimatorController.Transition {
					from = m.Groups[1].Value, trigger = Animator.StringToHash(m.Groups[2].Value.Trim()), to = m.Groups[3].Value
				});
			}
			return controller;
		}

		// One frame: time, Starts, FixedUpdates (one per 0.02 s of scaled time), Update, engine updates
		// (agents, animators), due Invokes, LateUpdate, a requested LoadLevel, then input moves on.
		public static void Step()
		{
			Runtime.Step();
		}

		// Steps that many seconds of frames, or until the game quits.
		public static void Run(float seconds)
		{
			int frames = (int)Math.Round(seconds / frameTime);
			for (int i = 0; i < frames && !quitRequested; i++) {
				Step();
			}
		}

		public static void SetScreen(int width, int height)
		{
			Screen.width = width;
			Screen.height = height;
		}

		// What Input.touchCount / GetTouch report from now on, until changed.
		public static void SetTouches(params Touch[] touches)
		{
			Input.SetTouches(touches);
		}

		// GetKeyDown is true during the next frame, GetKeyUp during the one after.
		public static void PressKey(KeyCode key)
		{
			Input.Press(key);
		}

		public static void ApplicationPause(bool paused)
		{
			Runtime.SendToAll(m => m.onApplicationPause, paused);
		}

		public static void Quit()
		{
			Runtime.SendToAll(m => m.onApplicationQuit);
			PlayerPrefs.Save();
		}

		public static void Print(string line)
		{
			Console.WriteLine(line);
			printed.Add(line);
		}
	}
}
