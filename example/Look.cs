// Part of the example, a stand-in for the host (Unity's scenes, prefabs and player loop): it builds the scenes in code and runs the game.
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;

namespace Example
{
	// What a player would see: the UI shown (screens, labels, buttons, the action bar, the minimap and
	// its alerts, status bars), the player's resources, and the world's structures, constructions, units,
	// barrels and sandstorms, at their places on the screen (pixels from the bottom left).
	public static class Look
	{
		/// <summary>
		/// Two spaces per nesting level; Line writes it depth times before the text, so a screen's
		/// contents sit one step in and world entries always sit at depth 1.
		/// </summary>
		private const string INDENT = "  ";

		/// <summary>
		/// Builds the whole picture anew on each call, in a fixed order: a "screen none" line when
		/// no screen is shown, then the UI tree under each UIController, then the player's
		/// resources, then the world. Every part looks its objects up again, so the text follows
		/// the current state of the scene.
		/// </summary>
		public static string Describe()
		{
			StringBuilder text = new StringBuilder();
			Camera uiCamera = Scenes.FindUiCamera();

			// ORs the show flag of every screen, so one shown screen is enough to leave out the
			// "screen none" line; with no UIScreen at all the line is written.
			bool shown = false;
			foreach (UIScreen screen in All<UIScreen>()) {
				shown |= screen.show;
			}
			if (!shown) {
				text.AppendLine("screen none");
			}

			// Only the controllers' children are walked; the controller object's own components
			// are not described.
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

		/// <summary>
		/// Walks one node and, unless a component ends it, its children. An inactive node hides its
		/// whole subtree. Action bars, buttons, progress bars and status bars return early, so the
		/// labels inside them are not listed again as separate lines; labels and the minimap go on
		/// into their children.
		/// </summary>
		private static void DescribeUI(StringBuilder text, Transform node, Camera uiCamera, int depth)
		{
			GameObject item = node.gameObject;
			if (!item.activeInHierarchy) {
				return;
			}

			UIScreen screen = item.GetComponent<UIScreen>();
			if (screen != null) {
				Line(text, depth, "screen " + screen.name);
				// The deeper indent reaches only this node's subtree, because depth is a value
				// parameter and the siblings keep the caller's value.
				depth++;
			}

			ActionBar actionBar = item.GetComponent<ActionBar>();
			if (actionBar != null) {
				// The action bar lists its own elements, so its child nodes are not walked here.
				DescribeActionBar(text, actionBar, uiCamera, depth);
				return;
			}

			UIText label = item.GetComponent<UIText>();
			// A label with empty or null text writes nothing, yet its children are still walked.
			if (label != null && !string.IsNullOrEmpty(label.text)) {
				Line(text, depth, string.Format("label \"{0}\" at {1}", label.text, ScreenPoint(uiCamera, node.position)));
			}

			UIButton button = item.GetComponent<UIButton>();
			if (button != null) {
				// The caption comes from the button's visible child labels (its name when it has
				// none), and "(disabled)" follows the button's disable flag.
				Line(text, depth, string.Format("button {0} at {1}{2}", Captions(button, button.name), ScreenPoint(uiCamera, node.position),
					button.disable ? " (disabled)" : ""));
				return;
			}

			UIProgressBar progressBar = item.GetComponent<UIProgressBar>();
			if (progressBar != null) {
				Line(text, depth, string.Format("progress bar at {0}: {1}", ScreenPoint(uiCamera, node.position), Percent(progressBar.progress)));
				return;
			}

			MiniMapView miniMapView = item.GetComponent<MiniMapView>();
			if (miniMapView != null) {
				// Invariant culture keeps a decimal point in the size whatever the system locale.
				Line(text, depth, string.Format(CultureInfo.InvariantCulture, "minimap at {0} size {1}x{2}", ScreenPoint(uiCamera, node.position), miniMapView.size.x, miniMapView.size.y));
				DescribeAlerts(text, miniMapView, uiCamera, depth + 1);
			}

			UIStatusBar statusBar = item.GetComponent<UIStatusBar>();
			if (statusBar != null) {
				List<string> values = new List<string>();
				foreach (UIProgressBar bar in statusBar.progressBars) {
					values.Add(Percent(bar.progress));
				}
				// The owner word follows the status bar's subtype; a plain UIStatusBar gets an
				// empty owner, and TrimStart removes the leading space that this leaves.
				string owner = statusBar is UIStructureStatusBar ? "structure" : statusBar is UIConstructionStatusBar ? "construction" : statusBar is UITruckStatusBar ? "truck" : "";
				Line(text, depth, string.Format("{0} status bar at {1}: {2}", owner, ScreenPoint(uiCamera, node.position), string.Join(" ", values)).TrimStart());
				return;
			}

			// A node with none of the components above passes its depth unchanged to its children.
			foreach (Transform child in node) {
				DescribeUI(text, child, uiCamera, depth);
			}
		}

		private static void DescribeActionBar(StringBuilder text, ActionBar actionBar, Camera uiCamera, int depth)
		{
			// The Buttons mode reads as "actions", and any other mode as "constructions".
			Line(text, depth, "action bar (" + (actionBar.mode == ActionBar.Mode.Buttons ? "actions" : "constructions") + "):");
			foreach (ActionBarElement element in actionBar.elements) {
				if (!element.gameObject.activeInHierarchy) {
					continue;
				}
				// Inactive elements are skipped; the point comes from the element's own position
				// rather than from its transform node.
				Line(text, depth + 1, string.Format("element {0} at {1}{2}{3}", Captions(element, element.name), ScreenPoint(uiCamera, element.position),
					element.disable ? " (disabled)" : "", element.selected ? " (selected)" : ""));
			}
		}

		// The alerts shown on the minimap's border, where the view shows them (as PlayerController reads a tap on it).
		private static void DescribeAlerts(StringBuilder text, MiniMapView miniMapView, Camera uiCamera, int depth)
		{
			MiniMapAlertSystem alertSystem = MiniMapAlertSystem.Find();
			PlayerController playerController = Object.FindObjectOfType<PlayerController>();
			// Without the alert system, the player controller or a UI camera, no alert lines are
			// written.
			if (alertSystem == null || playerController == null || uiCamera == null) {
				return;
			}
			// The minimap view's centre, in screen pixels, is the origin that alerts are placed
			// from.
			Vector3 centre = uiCamera.WorldToScreenPoint(miniMapView.position);
			foreach (MiniMapAlert alert in alertSystem.alerts) {
				if (alert.gameObject.activeInHierarchy && alert.visible) {
					// The alert goes into the player controller's local space; local x and z,
					// divided by miniMapSize, are scaled to half the view's size. For example,
					// with miniMapSize 100, a view 160 wide and local x 50: 50 / 100 * 160 / 2 =
					// 40 pixels right of the centre.
					Vector3 local = playerController.goTransform.InverseTransformPoint(alert.position);
					float x = centre.x + local.x / playerController.miniMapSize * miniMapView.size.x / 2f;
					float y = centre.y + local.z / playerController.miniMapSize * miniMapView.size.y / 2f;
					Line(text, depth, string.Format("alert at {0},{1}", Mathf.RoundToInt(x), Mathf.RoundToInt(y)));
				}
			}
		}

		// The texts of the visible labels in the element, quoted; the fallback when it has none.
		private static string Captions(Component element, string fallback)
		{
			List<string> labels = new List<string>();
			// Passing false leaves out labels on inactive objects; labels with empty text are
			// dropped as well.
			foreach (UIText label in element.GetComponentsInChildren<UIText>(false)) {
				if (!string.IsNullOrEmpty(label.text)) {
					labels.Add("\"" + label.text + "\"");
				}
			}
			// For example, child labels "Repair" and "50" give "\"Repair\" \"50\"", and no labels
			// give the fallback name.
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
			// The faction is matched by the player controller's tag; when either the controller or
			// the faction is missing, no resources line is written.
			Faction faction = Faction.Find(playerController.tag);
			if (faction != null) {
				text.AppendLine("resources: " + faction.resources);
			}
		}

		private static void DescribeWorld(StringBuilder text)
		{
			// World points are placed through Camera.main; with no main camera the whole world
			// section is left out.
			Camera camera = Camera.main;
			if (camera == null) {
				return;
			}
			// Lines are gathered first, so the "world:" header is written only when at least one
			// object exists.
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
			foreach (SandStorm storm in All<SandStorm>()) {
				lines.Add(string.Format("sandstorm at {0}", ScreenPoint(camera, storm.position)));
			}
			if (lines.Count > 0) {
				text.AppendLine("world:");
				foreach (string line in lines) {
					Line(text, 1, line);
				}
			}
		}

		/// <summary>
		/// An empty or null title falls back to the object's name without the "(Clone)" suffix that
		/// instantiating adds, e.g. "Turret(Clone)" gives "Turret".
		/// </summary>
		private static string Title(string title, Component component)
		{
			return string.IsNullOrEmpty(title) ? component.name.Replace("(Clone)", "") : title;
		}

		/// <summary>
		/// Remaining health is health minus injury, floored at 0, over full health, both rounded.
		/// For example, health 100 and injury 37.6 give "62/100"; "(destroyed)" is added whenever
		/// alive is false.
		/// </summary>
		private static string Health(Target target)
		{
			return string.Format(CultureInfo.InvariantCulture, "{0}/{1}{2}", Mathf.Round(Mathf.Max(0f, target.health - target.injury)), Mathf.Round(target.health),
				target.alive ? "" : " (destroyed)");
		}

		#endregion

		private static T[] All<T>() where T : Object
		{
			// Every loaded object of type T, as Object.FindObjectsOfType finds it.
			return (T[])Object.FindObjectsOfType(typeof(T));
		}

		// A world point as pixels on the screen (bottom left origin); "off screen" when outside.
		public static string ScreenPoint(Camera camera, Vector3 point)
		{
			// Without a camera there is no projection, so the point prints as "?".
			if (camera == null) {
				return "?";
			}
			Vector3 screenPoint = camera.WorldToScreenPoint(point);
			string result = string.Format(CultureInfo.InvariantCulture, "{0},{1}", Mathf.RoundToInt(screenPoint.x), Mathf.RoundToInt(screenPoint.y));
			// A negative z is behind the camera. Points past the screen's edges keep their rounded
			// numbers but are marked, e.g. x 1300 on a screen 1280 wide gives "1300,200 (off
			// screen)"; a point exactly on the edge still counts as on screen.
			if (screenPoint.z < 0f || screenPoint.x < 0f || screenPoint.y < 0f || screenPoint.x > Screen.width || screenPoint.y > Screen.height) {
				result += " (off screen)";
			}
			return result;
		}

		private static string Percent(float value)
		{
			// A fraction becomes a rounded percentage, e.g. 0.456 gives 45.6, which prints as
			// "46%".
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
