// Part of the example, a stand-in for the host (Unity's scenes, prefabs and player loop): it builds the scenes in code and runs the game.
using System;
using System.Globalization;
using System.IO;
using UnityHost;

namespace Example
{
	// The host: starts the main menu on a phone's screen and plays the typed input, 50 frames a second.
	public static class Program
	{
		public const int SCREEN_WIDTH = 1136;
		public const int SCREEN_HEIGHT = 640;

		public static int Main(string[] args)
		{
			TextReader input = args.Length > 0 ? new StreamReader(args[0]) : Console.In;
			bool echo = args.Length > 0 || Console.IsInputRedirected;

			Start();

			string line;
			while (!Host.quitRequested && (line = input.ReadLine()) != null) {
				line = line.Trim();
				if (line.Length == 0 || line.StartsWith("#")) {
					continue;
				}
				if (echo) {
					Console.WriteLine("> " + line);
				}
				if (!Execute(line)) {
					break;
				}
			}

			Host.Quit();
			return 0;
		}

		// Sets the screen, registers the scenes and opens the main menu.
		public static void Start()
		{
			Host.SetScreen(SCREEN_WIDTH, SCREEN_HEIGHT);
			Scenes.Register();
			Host.LoadScene(Scenes.MAIN_MENU);
			Host.Step();
		}

		// Runs one input line; false when it asks to quit.
		public static bool Execute(string line)
		{
			string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
			float[] numbers;
			switch (words[0].ToLowerInvariant()) {
				case "wait":
					if (Numbers(words, 1, out numbers)) {
						Driver.Wait(numbers[0]);
					}
					break;
				case "tap":
					if (Numbers(words, 2, out numbers)) {
						Driver.Tap(numbers[0], numbers[1]);
					}
					break;
				case "drag":
					if (Numbers(words, 4, out numbers)) {
						Driver.Drag(numbers[0], numbers[1], numbers[2], numbers[3]);
					}
					break;
				case "pinch":
					if (Numbers(words, 1, out numbers)) {
						Driver.Pinch(numbers[0]);
					}
					break;
				case "key":
					UnityEngine.KeyCode key;
					if (words.Length == 2 && Enum.TryParse(words[1], true, out key) && !char.IsDigit(words[1][0])) {
						Driver.Key(key.ToString());
					} else {
						Console.WriteLine("Usage: key NAME (a KeyCode name, e.g. Escape)");
					}
					break;
				case "pause":
					Driver.Pause(true);
					break;
				case "resume":
					Driver.Pause(false);
					break;
				case "look":
					Console.Write(Driver.Look());
					break;
				case "quit":
					return false;
				default:
					Console.WriteLine("Unknown command: " + line);
					break;
			}
			return true;
		}

		// Reads the command's numbers; says how to write it when they are missing or wrong.
		private static bool Numbers(string[] words, int count, out float[] numbers)
		{
			numbers = new float[count];
			bool valid = words.Length == count + 1;
			for (int i = 0; valid && i < count; i++) {
				valid = float.TryParse(words[i + 1], NumberStyles.Float, CultureInfo.InvariantCulture, out numbers[i]);
			}
			if (!valid) {
				Console.WriteLine(string.Format("Usage: {0} takes {1} number(s)", words[0], count));
			}
			return valid;
		}
	}
}
