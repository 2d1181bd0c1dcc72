// Stand-in for the Unity engine: Application, PlayerPrefs (a text file), Resources (registered by the host),
// Debug (printed through the host) and Gizmos (nothing is drawn).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public static class Application
	{
		// Applied by the host at the end of the current frame.
		public static void LoadLevel(string name)
		{
			Runtime.pendingScene = name;
		}

		public static void Quit()
		{
			UnityHost.Host.quitRequested = true;
		}

		public static void OpenURL(string url)
		{
			// Only prints the URL, unlike Unity, which opens it in the system's browser or
			// handler.
			UnityHost.Host.Print("OpenURL " + url);
		}
	}

	// Kept in the text file named by the environment variable UNITY_PLAYERPREFS (default "playerprefs.txt"),
	// read on first access, written by Save. A line: type, key and value, tab-separated, escaped.
	public static class PlayerPrefs
	{
		private static Dictionary<string, object> values;

		private static Dictionary<string, object> Values { get { return values ?? (values = Load()); } }

		private static string FilePath
		{
			get
			{
				string path = Environment.GetEnvironmentVariable("UNITY_PLAYERPREFS");
				return string.IsNullOrEmpty(path) ? "playerprefs.txt" : path;
			}
		}

		public static int GetInt(string key, int defaultValue = 0) { return Get(key, defaultValue); }
		public static float GetFloat(string key, float defaultValue = 0f) { return Get(key, defaultValue); }
		public static string GetString(string key, string defaultValue = "") { return Get(key, defaultValue); }
		public static void SetInt(string key, int value) { Values[key] = value; }
		public static void SetFloat(string key, float value) { Values[key] = value; }
		public static void SetString(string key, string value) { Values[key] = value ?? ""; }
		public static bool HasKey(string key) { return Values.ContainsKey(key); }

		private static T Get<T>(string key, T defaultValue)
		{
			object value;
			return Values.TryGetValue(key, out value) && value is T ? (T)value : defaultValue;
		}

		public static void Save()
		{
			if (values == null) {
				return;
			}
			StringBuilder text = new StringBuilder();
			foreach (KeyValuePair<string, object> entry in values) {
				string type = entry.Value is int ? "i" : entry.Value is float ? "f" : "s";
				string value = entry.Value is float f ? f.ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(entry.Value, CultureInfo.InvariantCulture);
				text.Append(type).Append('\t').Append(Escape(entry.Key)).Append('\t').Append(Escape(value)).Append('\n');
			}
			string path = FilePath;
			string directory = Path.GetDirectoryName(Path.GetFullPath(path));
			Directory.CreateDirectory(directory);
			File.WriteAllText(path, text.ToString());
		}

		private static Dictionary<string, object> Load()
		{
			Dictionary<string, object> result = new Dictionary<string, object>();
			if (!File.Exists(FilePath)) {
				return result;
			}
			foreach (string line in File.ReadAllLines(FilePath)) {
				string[] parts = line.Split('\t');
				if (parts.Length != 3) {
					continue;
				}
				string key = Unescape(parts[1]);
				string value = Unescape(parts[2]);
				switch (parts[0]) {
					case "i": result[key] = int.Parse(value, CultureInfo.InvariantCulture); break;
					case "f": result[key] = float.Parse(value, CultureInfo.InvariantCulture); break;
					default: result[key] = value; break;
				}
			}
			return result;
		}

		private static string Escape(string s)
		{
			return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
		}

		private static string Unescape(string s)
		{
			StringBuilder result = new StringBuilder();
			for (int i = 0; i < s.Length; i++) {
				if (s[i] == '\\' && i + 1 < s.Length) {
					char c = s[++i];
					result.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
				}
				else {
					result.Append(s[i]);
				}
			}
			return result.ToString();
		}

		// Forgets the values in memory: the next access reads the file again.
		internal static void Drop()
		{
			values = null;
		}
	}

	public static class Resources
	{
		public static Object Load(string path)
		{
			Object asset;
			return Runtime.resources.TryGetValue(path, out asset) ? asset : null;
		}

		public static Object Load(string path, Type systemTypeInstance)
		{
			Object asset = Load(path);
			return systemTypeInstance.IsInstanceOfType(asset) ? asset : null;
		}
	}

	public static class Debug
	{
		public static void Log(object message) { UnityHost.Host.Print(message == null ? "Null" : message.ToString()); }
		public static void LogError(object message) { Log("Error: " + message); }
		public static void LogException(Exception exception) { Log("Exception: " + exception); }
	}

	public static class Gizmos
	{
		public static Color color { get; set; } = Color.white;
		public static void DrawLine(Vector3 from, Vector3 to) { }
		public static void DrawCube(Vector3 center, Vector3 size) { }
		public static void DrawWireCube(Vector3 center, Vector3 size) { }
		public static void DrawSphere(Vector3 center, float radius) { }
		public static void DrawWireSphere(Vector3 center, float radius) { }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
	public sealed class ContextMenu : Attribute
	{
		/// <summary>
		/// The item name is ignored here, unlike Unity, which adds the method to the component's
		/// context menu in the inspector under this name.
		/// </summary>
		public ContextMenu(string itemName)
		{
		}
	}
}
