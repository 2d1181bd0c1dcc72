// Part of the example, a stand-in for the host (Unity's scenes, prefabs and player loop): it builds the scenes in code and runs the game.
using System;
using UnityEngine;
using UnityHost;

namespace Example
{
	// What a player does with the device: waits, taps, drags, pinches, presses keys, and looks.
	// Screen coordinates start at the bottom left, as Unity's do.
	public static class Driver
	{
		// Frames a drag or a pinch moves its fingers through.
		public const int MOVE_FRAMES = 10;
		// Distance of the two fingers of a pinch when they touch the screen.
		public const float PINCH_START_DISTANCE = 200f;

		// Runs the game for that many seconds (50 frames a second).
		public static void Wait(float seconds)
		{
			Host.Run(seconds);
		}

		// One finger touches the screen and leaves it on the next frame.
		public static void Tap(float x, float y)
		{
			Vector2 point = new Vector2(x, y);
			Host.SetTouches(MakeTouch(0, point, TouchPhase.Began));
			Host.Step();
			Host.SetTouches(MakeTouch(0, point, TouchPhase.Ended));
			Host.Step();
			Host.SetTouches();
			Host.Step();
		}

		// One finger touches the first point, moves to the second one over several frames and leaves it.
		public static void Drag(float x1, float y1, float x2, float y2)
		{
			Vector2 start = new Vector2(x1, y1);
			Vector2 end = new Vector2(x2, y2);
			Host.SetTouches(MakeTouch(0, start, TouchPhase.Began));
			Host.Step();
			for (int i = 1; i <= MOVE_FRAMES; i++) {
				Host.SetTouches(MakeTouch(0, Vector2.Lerp(start, end, (float)i / MOVE_FRAMES), TouchPhase.Moved));
				Host.Step();
			}
			Host.SetTouches(MakeTouch(0, end, TouchPhase.Ended));
			Host.Step();
			Host.SetTouches();
			Host.Step();
		}

		// Two fingers around the screen's centre move apart by that many pixels (together when negative).
		public static void Pinch(float distance)
		{
			Vector2 centre = new Vector2(Screen.width / 2f, Screen.height / 2f);
			float startDistance = Mathf.Max(PINCH_START_DISTANCE, -distance + PINCH_START_DISTANCE / 2f);
			float endDistance = startDistance + distance;
			Host.SetTouches(PinchTouches(centre, startDistance, TouchPhase.Began));
			Host.Step();
			for (int i = 1; i <= MOVE_FRAMES; i++) {
				Host.SetTouches(PinchTouches(centre, Mathf.Lerp(startDistance, endDistance, (float)i / MOVE_FRAMES), TouchPhase.Moved));
				Host.Step();
			}
			Host.SetTouches(PinchTouches(centre, endDistance, TouchPhase.Ended));
			Host.Step();
			Host.SetTouches();
			Host.Step();
		}

		// Presses and releases a key (a KeyCode name, e.g. "Escape").
		public static void Key(string name)
		{
			KeyCode key = (KeyCode)Enum.Parse(typeof(KeyCode), name, true);
			Host.PressKey(key);
			Host.Step();
			Host.Step();
		}

		// The app goes to the background (true) or comes back (false).
		public static void Pause(bool paused)
		{
			Host.ApplicationPause(paused);
		}

		// What a player sees now.
		public static string Look()
		{
			return Example.Look.Describe();
		}

		private static Touch[] PinchTouches(Vector2 centre, float distance, TouchPhase phase)
		{
			Vector2 offset = new Vector2(distance / 2f, 0f);
			return new Touch[] { MakeTouch(0, centre - offset, phase), MakeTouch(1, centre + offset, phase) };
		}

		private static Touch MakeTouch(int fingerId, Vector2 position, TouchPhase phase)
		{
			Touch touch = new Touch();
			touch.fingerId = fingerId;
			touch.position = position;
			touch.phase = phase;
			return touch;
		}
	}
}
