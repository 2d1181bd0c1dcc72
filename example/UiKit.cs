// Part of the example, a stand-in for the host (Unity's scenes, prefabs and player loop): it builds the scenes in code and runs the game.
using System.Collections.Generic;
using UnityEngine;
using UnityHost;

namespace Example
{
	// Small builders the scenes' UI is made of. The UI camera is orthographic with a size of half the
	// screen's height, so one UI unit is one pixel and the UI's origin is the screen's centre.
	public static class UiKit
	{
		#region Values (stated once)

		public const string UI_CAMERA = "UICamera";
		public const float UI_CAMERA_DISTANCE = 100f;

		// Listener order: the higher one gets a touch first.
		public const int BACKGROUND_DEPTH = 0;
		public const int PANEL_DEPTH = 10;
		public const int BUTTON_DEPTH = 20;

		// The layout is made for 1136x640: half its height is the UI camera's size.
		public const int MIN_UI_HALF_HEIGHT = 320;
		public const int MAX_UI_HALF_HEIGHT = 384;
		public const int MAX_UI_WIDTH = 1136;

		public static readonly Vector2 BUTTON_SIZE = new Vector2(320f, 64f);
		public static readonly Vector2 SMALL_BUTTON_SIZE = new Vector2(160f, 56f);

		#endregion

		// A GameObject under the parent at that local position.
		public static GameObject Node(string name, Transform parent, float x = 0f, float y = 0f)
		{
			GameObject node = new GameObject(name);
			if (parent != null) {
				node.transform.SetParent(parent, false);
			}
			node.transform.localPosition = new Vector3(x, y, 0f);
			return node;
		}

		// A GameObject with one component, under the parent.
		public static T Part<T>(string name, Transform parent, float x = 0f, float y = 0f) where T : Component
		{
			return Node(name, parent, x, y).AddComponent<T>();
		}

		// A UI element with its listener order.
		public static T Element<T>(string name, Transform parent, float x = 0f, float y = 0f, int depth = BACKGROUND_DEPTH) where T : UIElement
		{
			T element = Part<T>(name, parent, x, y);
			element.depth = depth;
			return element;
		}

		// The root of a scene's UI, with its camera: one unit is one pixel, the origin at the screen's centre.
		public static UIController Controller(string name)
		{
			UIController controller = Part<UIController>(name, null);
			Camera camera = Part<Camera>(UI_CAMERA, controller.transform);
			camera.transform.localPosition = new Vector3(0f, 0f, -UI_CAMERA_DISTANCE);
			camera.orthographic = true;
			camera.orthographicSize = Screen.height / 2f;
			camera.nearClipPlane = 0.3f;
			controller.uiCamera = camera;
			// Fits the UI camera to the screen's height (within the sizes the layout allows).
			PlatformUIConfigure configure = camera.gameObject.AddComponent<PlatformUIConfigure>();
			configure.cameras = new Camera[] { camera };
			configure.minHeight = MIN_UI_HALF_HEIGHT;
			configure.maxHeight = MAX_UI_HALF_HEIGHT;
			configure.maxWidth = MAX_UI_WIDTH;
			return controller;
		}

		// A screen under the UI's root, shown or not at the start.
		public static T AddScreen<T>(string name, UIController controller, bool shown) where T : UIScreen
		{
			T screen = Element<T>(name, controller.transform);
			screen.gameObject.SetActive(shown);
			return screen;
		}

		public static UIText Label(string name, Transform parent, float x, float y, string text = "")
		{
			UIText label = Element<UIText>(name, parent, x, y);
			label.text = text;
			return label;
		}

		public static UIView View(string name, Transform parent, float x = 0f, float y = 0f)
		{
			UIView view = Element<UIView>(name, parent, x, y);
			view.texture = Texture(name);
			return view;
		}

		// A button with a blank view and a caption.
		public static UIButton Button(string name, Transform parent, float x, float y, string caption, Vector2 size)
		{
			UIButton button = Element<UIButton>(name, parent, x, y, BUTTON_DEPTH);
			button.size = size;
			button.view = View("View", button.transform);
			if (caption != null) {
				Label("Caption", button.transform, 0f, 0f, caption);
			}
			return button;
		}

		public static UIButton Button(string name, Transform parent, float x, float y, string caption)
		{
			return Button(name, parent, x, y, caption, BUTTON_SIZE);
		}

		// An indicator whose states are child nodes, one shown at a time; each state may hold a label.
		public static UIIndicator Indicator(string name, Transform parent, float x, float y, params string[] stateLabels)
		{
			UIIndicator indicator = Element<UIIndicator>(name, parent, x, y);
			indicator.states = new GameObject[stateLabels.Length];
			for (int i = 0; i < stateLabels.Length; i++) {
				GameObject state = Node("State" + i, indicator.transform);
				if (!string.IsNullOrEmpty(stateLabels[i])) {
					Label("Label", state.transform, 0f, 0f, stateLabels[i]);
				}
				state.SetActive(i == 0);
				indicator.states[i] = state;
			}
			indicator.state = 0;
			return indicator;
		}

		// A bar of that width whose fill is scaled by the progress.
		public static UIProgressBar ProgressBar(string name, Transform parent, float x, float y, float width, float progress = 1f)
		{
			UIProgressBar progressBar = Element<UIProgressBar>(name, parent, x, y);
			Nine("Background", progressBar.transform, width, 8f);
			progressBar.bar = Node("Bar", progressBar.transform).transform;
			progressBar.progress = progress;
			return progressBar;
		}

		public static PlaneNineEditor Nine(string name, Transform parent, float width, float height)
		{
			PlaneNineEditor editor = Part<PlaneNineEditor>(name, parent);
			editor.size = new Vector2(width, height);
			return editor;
		}

		public static PlaneTreeEditor Three(string name, Transform parent, float width, float height)
		{
			PlaneTreeEditor editor = Part<PlaneTreeEditor>(name, parent);
			editor.size = new Vector2(width, height);
			return editor;
		}

		// A blank mesh renderer with a material of its own.
		public static Renderer Mesh(string name, Transform parent)
		{
			MeshRenderer renderer = Part<MeshRenderer>(name, parent);
			renderer.material = new Material();
			return renderer;
		}

		// A blank 1x1 texture.
		public static Texture2D Texture(string name)
		{
			Texture2D texture = new Texture2D(1, 1);
			texture.name = name;
			return texture;
		}

		// A silent clip with that name (what the stand-in prints when it starts).
		public static AudioClip Clip(string name)
		{
			return AudioClip.Create(name, 1, 1, 44100, false);
		}

		public static AudioSource[] Sources(Transform parent, int count)
		{
			AudioSource[] sources = new AudioSource[count];
			for (int i = 0; i < count; i++) {
				sources[i] = Part<AudioSource>("Source" + i, parent);
				sources[i].playOnAwake = false;
			}
			return sources;
		}

		// The UI sounds: a click for the buttons, an open and a close sound (named "<dialogs>Open/Close") for the screens.
		public static UISoundManager Sounds(Transform root, UIButton[] buttons, string dialogs, UIScreen[] screens)
		{
			UISoundManager sounds = Part<UISoundManager>("UISoundManager", root);
			sounds.audioSources = Sources(sounds.transform, 2);

			UISoundManager.ButtonSound buttonSound = new UISoundManager.ButtonSound();
			buttonSound.name = "Buttons";
			buttonSound.clickSound = Clip("ButtonClick");
			buttonSound.buttons = buttons;
			sounds.buttonsSounds = new UISoundManager.ButtonSound[] { buttonSound };

			UISoundManager.DialogSound dialogSound = new UISoundManager.DialogSound();
			dialogSound.name = dialogs;
			dialogSound.openSound = Clip(dialogs + "Open");
			dialogSound.closeSound = Clip(dialogs + "Close");
			dialogSound.screens = screens;
			sounds.dialogsSounds = new UISoundManager.DialogSound[] { dialogSound };

			sounds.actionBar = new UISoundManager.ActionBarSound();
			return sounds;
		}

		public static AnimationCurve Linear()
		{
			return AnimationCurve.Linear(0f, 0f, 1f, 1f);
		}

		// A confirmation dialog: a message, a confirm button and a close button.
		public static ConfirmDialog Dialog(string name, UIController controller, string message, string confirmCaption, string closeCaption)
		{
			ConfirmDialog dialog = AddScreen<ConfirmDialog>(name, controller, false);
			Nine("Background", dialog.transform, 640f, 320f);
			Label("Message", dialog.transform, 0f, 60f, message);
			dialog.confirmButton = Button("Confirm", dialog.transform, -120f, -60f, confirmCaption, SMALL_BUTTON_SIZE);
			dialog.closeButton = Button("Close", dialog.transform, 120f, -60f, closeCaption, SMALL_BUTTON_SIZE);
			return dialog;
		}

		// The loading screen: a label and a turning indicator.
		public static LoadingScreen Loading(UIController controller)
		{
			LoadingScreen screen = AddScreen<LoadingScreen>("LoadingScreen", controller, false);
			Label("Title", screen.transform, 0f, 40f, "Loading...");
			UIIndicator indicator = Indicator("Indicator", screen.transform, 0f, -40f, "", "", "", "");
			UIIndicatorAnimation animation = indicator.gameObject.AddComponent<UIIndicatorAnimation>();
			animation.indicator = indicator;
			animation.animationDelay = 0.25f;
			animation.stateCount = indicator.states.Length;
			screen.indicatorAnimation = animation;
			return screen;
		}

		// The achievements (the same in both scenes: the menu lists them, the map completes them).
		public static AchievementsController Achievements(Transform parent)
		{
			AchievementsController controller = Part<AchievementsController>("AchievementsController", parent);
			controller.achievements = new List<Achievement>();
			controller.achievements.Add(Progress("achievement.phase.1", "First wave repelled", 1, controller.transform));
			controller.achievements.Add(Progress("achievement.phase.5", "Five waves repelled", 5, controller.transform));
			controller.achievements.Add(Progress("achievement.phase.10", "All waves repelled", 10, controller.transform));
			ResourcesAchievement resources = Part<ResourcesAchievement>("ResourcesAchievement", controller.transform);
			resources.id = "achievement.resources";
			resources.description = "Every oil field drained";
			resources.activeResourcesPoints = new List<ResourcesPoint>();
			controller.achievements.Add(resources);
			UpgradesAchievement upgrades = Part<UpgradesAchievement>("UpgradesAchievement", controller.transform);
			upgrades.id = "achievement.upgrades";
			upgrades.description = "Every upgrade at its top level";
			controller.achievements.Add(upgrades);
			return controller;
		}

		private static Achievement Progress(string id, string description, int phaseIndex, Transform parent)
		{
			ProgressAchievement achievement = Part<ProgressAchievement>("ProgressAchievement" + phaseIndex, parent);
			achievement.id = id;
			achievement.description = description;
			achievement.phaseIndex = phaseIndex;
			return achievement;
		}

		// Turns the tree into an asset; the component keeps pointing at it.
		public static T Prefab<T>(T component) where T : Component
		{
			Host.MakePrefab(component.gameObject);
			return component;
		}
	}
}
