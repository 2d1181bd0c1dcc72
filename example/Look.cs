using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;

namespace Example
{
	// What a player would see: the UI shown (screens, labels, buttons, the action bar, status bars),
	// the player's resources, and the world's structures, constructions, units and barrels.
	public static class Look
	{
		private const string INDENT = "  ";

		public static string Describe()
		{
			StringBuilder text = new StringBuilder();
			Camera uiCamera = Scenes.FindUiCamera();

			List<string> shown = new List<string>();
			foreach (UIScreen screen in All<UIScreen>()) {
				if (screen.show) {
					shown.Add(screen.name);
				}
			}
			text.AppendLine("screen: " + (shown.Count > 0 ? string.Join(", ", shown) : "none"));

			foreach (UIController controller in All<UIController>()) {
				foreach (Transform child in controller.transform) {
					DescribeUI(text, child, uiCamera, 0);
				}
			}

			DescribeResources(text);
			DescribeWorld(text);
			return text.ToString();
		}

		#region UI

		private static void DescribeUI(StringBuilder text, Transform node, Camera uiCamera, int depth)
		{
			GameObject item = node.gameObject;
			if (!item.activeInHierarchy) {
				return;
			}

			UIScreen screen = item.GetComponent<UIScreen>();
			if (screen != null) {
				Line(text, depth, "screen " + screen.name);
				depth++;
			}

			ActionBar actionBar = item.GetComponent<ActionBar>();
			if (actionBar != null) {
				DescribeActionBar(text, actionBar, uiCamera, depth);
				return;
			}

			UIText label = item.GetComponent<UIText>();
			if (label != null && !string.IsNullOrEmpty(label.text)) {
				Line(text, depth, string.Format("label \"{0}\" at {1}", label.text, ScreenPoint(uiCamera, node.position)));
			}

			UIButton button = item.GetComponent<UIButton>();
			if (button != null) {
				Line(text, depth, string.Format("button {0} at {1}{2}", Captions(button, button.name), ScreenPoint(uiCamera, node.position),
					button.disable ? " (disabled)" : ""));
				return;
			}

			UIStatusBar statusBar = item.GetComponent<UIStatusBar>();
			if (statusBar != null) {
				List<string> values = new List<string>();
				foreach (UIProgressBar progressBar in statusBar.progressBars) {
					values.Add(Percent(progressBar.progress));
				}
				string owner = statusBar is UIStructureStatusBar ? "structure" : statusBar is UIConstructionStatusBar ? "construction" : statusBar is UITruckStatusBar ? "truck" : "";
				Line(text, depth, string.Format("{0} status bar at {1}: {2}", owner, ScreenPoint(uiCamera, node.position), string.Join(" ", values)).TrimStart());
				return;
			}

			foreach (Transform child in node) {
				DescribeUI(text, child, uiCamera, depth);
			}
		}

		private static void DescribeActionBar(StringBuilder text, ActionBar actionBar, Camera uiCamera, int depth)
		{
			Line(text, depth, "action bar (" + (actionBar.mode == ActionBar.Mode.Buttons ? "actions" : "constructions") + "):");
			foreach (ActionBarElement element in actionBar.elements) {
				if (!element.gameObject.activeInHierarchy) {
					continue;
				}
				Line(text, depth + 1, string.Format("element {0} at {1}{2}{3}", Captions(element, element.name), ScreenPoint(uiCamera, element.position),
					element.disable ? " (disabled)" : "", element.selected ? " (selected)" : ""));
			}
		}

		// The texts of the visible labels in the element, quoted; the fallback when it has none.
		private static string Captions(Component element, string fallback)
		{
			List<string> labels = new List<string>();
			foreach (UIText label in element.GetComponentsInChildren<UIText>(false)) {
				if (!string.IsNullOrEmpty(label.text)) {
					labels.Add("\"" + label.text + "\"");
				}
			}
			return labels.Count > 0 ? string.Join(" ", labels) : fallback;
		}

		#endregion

		#region World

		private static void DescribeResources(StringBuilder text)
		{
			PlayerController playerController = Object.FindObjectOfType<PlayerController>();
			if (playerController == null) {
				return;
			}
			Faction faction = Faction.Find(playerController.tag);
			if (faction != null) {
				text.AppendLine("resources: " + faction.resources);
			}
		}

		private static void DescribeWorld(StringBuilder text)
		{
			Camera camera = Camera.main;
			if (camera == null) {
				return;
			}
			List<string> lines = new List<string>();
			foreach (Structure structure in All<Structure>()) {
				lines.Add(string.Format("structure {0} at {1} health {2}{3}", Title(structure.title, structure), ScreenPoint(camera, structure.position),
					Health(structure), structure.repairing ? " (repairing)" : ""));
			}
			foreach (Construction construction in All<Construction>()) {
				lines.Add(string.Format("construction {0} at {1} health {2}", Title(construction.title, construction), ScreenPoint(camera, construction.position),
					Health(construction)));
			}
			foreach (Truck truck in All<Truck>()) {
				lines.Add(string.Format("unit {0} at {1} health {2} oil {3}", Title(null, truck), ScreenPoint(camera, truck.position), Health(truck),
					truck.resources));
			}
			foreach (Unit unit in All<Unit>()) {
				lines.Add(string.Format("unit {0} at {1} health {2}{3}", Title(null, unit), ScreenPoint(camera, unit.position), Health(unit),
					unit.visible ? "" : " (hidden by fog)"));
			}
			foreach (Barrel barrel in All<Barrel>()) {
				lines.Add(string.Format("barrel at {0} oil {1}", ScreenPoint(camera, barrel.position), barrel.amount));
			}
			if (lines.Count > 0) {
				text.AppendLine("world:");
				foreach (string line in lines) {
					Line(text, 1, line);
				}
			}
		}

		private static string Title(string title, Component component)
		{
			return string.IsNullOrEmpty(title) ? component.name.Replace("(Clone)", "") : title;
		}

		private static string Health(Target target)
		{
			return string.Format(CultureInfo.InvariantCulture, "{0}/{1}", Mathf.Round(Mathf.Max(0f, target.health - target.injury)), Mathf.Round(target.health));
		}

		#endregion

		private static T[] All<T>() where T : Object
		{
			return (T[])Object.FindObjectsOfType(typeof(T));
		}

		// A world point as pixels on the screen (bottom left origin); "off screen" when outside.
		public static string ScreenPoint(Camera camera, Vector3 point)
		{
			if (camera == null) {
				return "?";
			}
			Vector3 screenPoint = camera.WorldToScreenPoint(point);
			string result = string.Format(CultureInfo.InvariantCulture, "{0},{1}", Mathf.RoundToInt(screenPoint.x), Mathf.RoundToInt(screenPoint.y));
			if (screenPoint.z < 0f || screenPoint.x < 0f || screenPoint.y < 0f || screenPoint.x > Screen.width || screenPoint.y > Screen.height) {
				result += " (off screen)";
			}
			return result;
		}

		private static string Percent(float value)
		{
			return Mathf.RoundToInt(value * 100f) + "%";
		}

		private static void Line(StringBuilder text, int depth, string line)
		{
			for (int i = 0; i < depth; i++) {
				text.Append(INDENT);
			}
			text.AppendLine(line);
		}
	}
}
