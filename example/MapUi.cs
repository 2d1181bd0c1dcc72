// Part of the example, a stand-in for the host (Unity's scenes, prefabs and player loop): it builds the scenes in code and runs the game.
using System.Collections.Generic;
using UnityEngine;

namespace Example
{
	// The UI part of the Map scene, built after MapWorld: the HUD (shown at start) with the player's
	// info bar, minimap view, action bar, touch controller and messages; the pause, game-over,
	// information (tutorial) and loading screens; the information layer with the status bars'
	// prefabs; a structure dialog; the achievements and the UI sounds.
	public static class MapUi
	{
		#region Values (stated once)

		// Action bar: elements' size and spacing, at the bottom centre of the screen.
		private static readonly Vector2 ELEMENT_SIZE = new Vector2(120f, 120f);
		/// <summary>
		/// The distance between the centres of neighbouring elements; being larger than the
		/// 120-wide elements, it leaves a 10-pixel gap between them.
		/// </summary>
		private const float ELEMENT_OFFSET = 130f;
		/// <summary>
		/// Margin on each side of the bar, added twice to its width.
		/// </summary>
		private const float ACTION_BAR_BORDER = 16f;
		private const float ACTION_BAR_Y = -255f;
		/// <summary>
		/// The bar never has fewer elements than this, so the three structure actions fit even when
		/// there are fewer constructions.
		/// </summary>
		private const int ACTION_BUTTONS = 3;   // repair, upgrade, destroy

		// Minimap view at the top left.
		private static readonly Vector2 MINI_MAP_SIZE = new Vector2(160f, 160f);
		private static readonly Vector2 MINI_MAP_POSITION = new Vector2(-478f, 170f);

		// Touch controller: dragging a construction near the screen's border scrolls.
		private const float SCROLL_OFFSET = 64f;
		private const float ACTIVE_RADIUS = 1f;

		// Tutorial texts: bars under one another.
		private const int INFORMATION_BARS = 2;
		private const float INFORMATION_BAR_WIDTH = 800f;
		private const float INFORMATION_BAR_OFFSET = 16f;

		// Status bars (over structures, constructions, trucks).
		private const float STATUS_BAR_WIDTH = 60f;

		#endregion

		/// <summary>
		/// Reads MapWorld's camera, ground, constructions, structures and trucks, so it needs
		/// MapWorld to have been built first. The HUD's parts come before the screens, the element
		/// controller comes after the action bar it copies, and the sounds come last because they
		/// reference buttons and screens built above.
		/// </summary>
		public static void Build()
		{
			UIController controller = UiKit.Controller("UI");
			Camera uiCamera = controller.uiCamera;
			Transform root = controller.transform;

			HUD hud = UiKit.AddScreen<HUD>("HUD", controller, true);
			// Lists that a scene would serialize are created empty here, because these components
			// are built in code.
			hud.deferredMessages = new List<HUD.DeferredMessage>();
			hud.playerInfoBar = BuildPlayerInfoBar(hud.transform);
			hud.pauseButton = UiKit.Button("Pause", hud.transform, 500f, 280f, "Pause", UiKit.SMALL_BUTTON_SIZE);
			hud.miniMapView = BuildMiniMapView(hud.transform);
			hud.actionBar = BuildActionBar(hud.transform);
			hud.elementController = BuildElementController(hud.transform, uiCamera, hud.actionBar);
			hud.gameMessanger = BuildGameMessanger(hud.transform);

			hud.pauseMenuScreen = BuildPauseMenuScreen(controller);
			hud.gameOverScreen = BuildGameOverScreen(controller);
			hud.informationScreen = BuildInformationScreen(controller);
			hud.loadingScreen = UiKit.Loading(controller);

			// The information layer carries both cameras and an empty list of status bars; the
			// status bars' prefabs are set up just after it.
			InformationLayer informationLayer = UiKit.Element<InformationLayer>("InformationLayer", root);
			informationLayer.statusBars = new List<UIStatusBar>();
			informationLayer.gameCamera = MapWorld.gameCamera;
			informationLayer.uiCamera = uiCamera;
			SetStatusBarPrefabs();

			BuildStructureDialog(root, uiCamera);

			UiKit.Achievements(root);

			BuildSounds(root, hud);
		}

		#region HUD

		private static PlayerInfoBar BuildPlayerInfoBar(Transform parent)
		{
			PlayerInfoBar bar = UiKit.Element<PlayerInfoBar>("PlayerInfoBar", parent);
			bar.resourcesLabel = UiKit.Label("Resources", bar.transform, -478f, 280f);
			bar.timerLabel = UiKit.Label("Timer", bar.transform, 0f, 280f);
			bar.progressLabel = UiKit.Label("Progress", bar.transform, 330f, 280f);
			// The resources blink between full brightness at time 0 and 0.25 at time 1.
			bar.blinkingCurve = new AnimationCurve(new Keyframe(0f, 1f), new Keyframe(1f, 0.25f));
			bar.animationSmooth = 1f;
			// The resources format: 250 prints as "$250".
			bar.resourcesFormat = "${0}";
			bar.speed = 1f;
			return bar;
		}

		private static MiniMapView BuildMiniMapView(Transform parent)
		{
			MiniMapView view = UiKit.Element<MiniMapView>("MiniMapView", parent, MINI_MAP_POSITION.x, MINI_MAP_POSITION.y, UiKit.PANEL_DEPTH);
			view.size = MINI_MAP_SIZE;
			// The frame has the same size as the view it borders.
			UiKit.Nine("Frame", view.transform, MINI_MAP_SIZE.x, MINI_MAP_SIZE.y);
			return view;
		}

		// One element per construction (at least one per action button), centred at the bottom.
		private static ActionBar BuildActionBar(Transform parent)
		{
			ActionBar actionBar = UiKit.Element<ActionBar>("ActionBar", parent, 0f, ACTION_BAR_Y, UiKit.PANEL_DEPTH);
			// For example, 5 constructions give 5 elements and a width of 5 * 130 + 2 * 16 = 682;
			// a single construction still gives 3 elements and a width of 422.
			int count = Mathf.Max(MapWorld.constructions.Length, ACTION_BUTTONS);
			actionBar.size = new Vector2(count * ELEMENT_OFFSET + ACTION_BAR_BORDER * 2f, ELEMENT_SIZE.y);
			actionBar.elementOffset = ELEMENT_OFFSET;
			actionBar.backgroundOffset = ACTION_BAR_BORDER;
			actionBar.backgroundEditor = UiKit.Three("Background", actionBar.transform, actionBar.size.x, actionBar.size.y);
			actionBar.elements = new List<ActionBarElement>();
			actionBar.elementsAssets = new List<ActionBar.ElementAssets>();
			for (int i = 0; i < count; i++) {
				actionBar.elements.Add(BuildActionBarElement("Element" + i, actionBar.transform));
			}
			return actionBar;
		}

		private static ActionBarElement BuildActionBarElement(string name, Transform parent)
		{
			ActionBarElement element = UiKit.Part<ActionBarElement>(name, parent);
			element.size = ELEMENT_SIZE;
			// The visuals sit under a separate View node that moves between defaultPosition and
			// selectedPosition (16 up), leaving the element's own transform in place.
			Transform view = UiKit.Node("View", element.transform).transform;
			element.viewTransform = view;
			element.defaultPosition = Vector3.zero;
			element.selectedPosition = new Vector3(0f, 16f, 0f);
			element.background = UiKit.Indicator("Background", view, 0f, 0f, "", "", "");
			element.iconView = UiKit.View("Icon", view);
			element.headerLabel = UiKit.Label("Header", view, 0f, 40f);
			element.priceIndicator = UiKit.Indicator("Price", view, 0f, -40f, "", "");
			// The price's background and label go under the indicator's second state, so they show
			// only while that state does.
			Transform price = element.priceIndicator.states[1].transform;
			element.priceBackgroundView = UiKit.View("PriceBackground", price);
			element.priceBackgroundEditor = UiKit.Three("PriceBackgroundPlane", element.priceBackgroundView.transform, 64f, 28f);
			element.priceLabel = UiKit.Label("PriceLabel", price, 0f, 0f);
			element.priceBackgroundBorder = 8f;
			element.defaultColor = Color.white;
			element.disableColor = Color.gray;
			element.animationCurve = UiKit.Linear();
			element.animationTime = 0.2f;
			// Along the linear curve over 0.2 seconds, the scale goes from 1 to 1.25.
			element.scaleAnimation = new Interval(1f, 1.25f);
			return element;
		}

		// The touch controller covers the whole screen below the other listeners; it casts touches on the ground.
		private static InteractiveElementController BuildElementController(Transform parent, Camera uiCamera, ActionBar actionBar)
		{
			// Sits at background depth, behind the other UI, and its size takes the screen's width
			// and height as they are at build time.
			InteractiveElementController elementController = UiKit.Element<InteractiveElementController>("InteractiveElementController", parent, 0f, 0f, UiKit.BACKGROUND_DEPTH);
			elementController.size = new Vector2(Screen.width, Screen.height);
			elementController.scrollOffset = SCROLL_OFFSET;
			elementController.activeRadius = ACTIVE_RADIUS;
			elementController.planeCollider = MapWorld.ground;
			elementController.gameCamera = MapWorld.gameCamera;
			elementController.uiCamera = uiCamera;
			// A copy of the action bar's elements at this moment; elements added to the action bar
			// later are not in it.
			elementController.uiElements = new List<UIInteractiveElement>(actionBar.elements.ToArray());
			elementController.elements = new List<InteractiveElement>();
			// Two touch slots are created up front.
			elementController.touches = new InteractiveElementController.ElementTouch[] {
				new InteractiveElementController.ElementTouch(), new InteractiveElementController.ElementTouch()
			};
			return elementController;
		}

		private static UIGameMessanger BuildGameMessanger(Transform parent)
		{
			UIGameMessanger messanger = UiKit.Element<UIGameMessanger>("GameMessanger", parent, 0f, 180f);
			messanger.textLabel = UiKit.Label("Message", messanger.transform, 0f, 0f);
			messanger.iconView = UiKit.Label("Icon", messanger.transform, -300f, 0f, "(!)");
			// The messenger starts hidden.
			messanger.gameObject.SetActive(false);
			return messanger;
		}

		#endregion

		#region Screens

		private static PauseMenuScreen BuildPauseMenuScreen(UIController controller)
		{
			PauseMenuScreen screen = UiKit.AddScreen<PauseMenuScreen>("PauseMenuScreen", controller, false);
			Transform t = screen.transform;
			UiKit.Label("Title", t, 0f, 200f, "Paused");
			screen.resumeButton = UiKit.Button("Resume", t, 0f, 100f, "Resume");
			// The sound button gets no caption; the indicator below shows "Sound: on" or "Sound:
			// off" instead.
			screen.soundButton = UiKit.Button("Sound", t, 0f, 20f, null);
			UIIndicatorButtonView soundView = UiKit.Element<UIIndicatorButtonView>("SoundView", screen.soundButton.transform);
			soundView.indicator = UiKit.Indicator("Indicator", soundView.transform, 0f, 0f, "Sound: on", "Sound: off");
			screen.soundButton.view = soundView;
			screen.exitButton = UiKit.Button("Surrender", t, 0f, -60f, "Surrender");
			return screen;
		}

		private static GameOverScreen BuildGameOverScreen(UIController controller)
		{
			GameOverScreen screen = UiKit.AddScreen<GameOverScreen>("GameOverScreen", controller, false);
			Transform t = screen.transform;
			UiKit.Label("Title", t, 0f, 220f, "Game over");
			UiKit.Label("StructuresCaption", t, -150f, 140f, "Structures built");
			screen.structuresLabel = UiKit.Label("Structures", t, 150f, 140f);
			UiKit.Label("ResourcesCaption", t, -150f, 90f, "Oil earned");
			screen.resourcesLabel = UiKit.Label("Resources", t, 150f, 90f);
			UiKit.Label("UnitsCaption", t, -150f, 40f, "Enemies destroyed");
			screen.unitsLabel = UiKit.Label("Units", t, 150f, 40f);

			BattleRankBar rankBar = UiKit.Element<BattleRankBar>("BattleRankBar", t, 0f, -50f);
			UiKit.Label("RankCaption", rankBar.transform, -150f, 0f, "Rank");
			rankBar.rankLabel = UiKit.Label("Rank", rankBar.transform, -80f, 0f);
			// The experience bar is 300 wide, placed to the right of the rank.
			rankBar.progressBar = UiKit.ProgressBar("Experience", rankBar.transform, 100f, 0f, 300f, 0f);
			rankBar.smoothTime = 1f;
			screen.battleRankBar = rankBar;

			screen.exitButton = UiKit.Button("Exit", t, 0f, -180f, "Exit");
			return screen;
		}

		private static InformationScreen BuildInformationScreen(UIController controller)
		{
			InformationScreen screen = UiKit.AddScreen<InformationScreen>("InformationScreen", controller, false);
			Transform t = screen.transform;
			screen.bars = new List<InformationBar>();
			for (int i = 0; i < INFORMATION_BARS; i++) {
				InformationBar bar = UiKit.Element<InformationBar>("Bar" + i, t);
				bar.textLabel = UiKit.Label("Text", bar.transform, 0f, 0f);
				// Each bar's background is INFORMATION_BAR_WIDTH wide and 60 tall; the bars are
				// spaced from barsPivot by barHeightOffset.
				bar.backgroundEditor = UiKit.Nine("Background", bar.transform, INFORMATION_BAR_WIDTH, 60f);
				bar.backgroundHeightOffset = 28f;
				screen.bars.Add(bar);
			}
			screen.barHeightOffset = INFORMATION_BAR_OFFSET;
			screen.barsPivot = new Vector3(0f, 200f, 0f);
			screen.doneButton = UiKit.Button("Done", t, 0f, -200f, "Done");
			return screen;
		}

		// Nothing in the game opens it (its actions are on the action bar); it is here as a scene would hold it.
		private static void BuildStructureDialog(Transform root, Camera uiCamera)
		{
			StructureDialog dialog = UiKit.Element<StructureDialog>("StructureDialog", root);
			dialog.gameCamera = MapWorld.gameCamera;
			dialog.uiCamera = uiCamera;
			dialog.repairButton = UiKit.Button("Repair", dialog.transform, -90f, 60f, "Repair", UiKit.SMALL_BUTTON_SIZE);
			dialog.upgradeButton = UiKit.Button("Upgrade", dialog.transform, 0f, 90f, "Upgrade", UiKit.SMALL_BUTTON_SIZE);
			dialog.destroyButton = UiKit.Button("Destroy", dialog.transform, 90f, 60f, "Destroy", UiKit.SMALL_BUTTON_SIZE);
			dialog.statusBar = BuildStatusBar<UIStatusBar>("StatusBar", dialog.transform, 1);
			// Each direct child (the three buttons and the status bar) starts inactive, while the
			// dialog object itself stays active.
			foreach (Transform child in dialog.transform) {
				child.gameObject.SetActive(false);
			}
		}

		#endregion

		#region Status bars

		// The structures', constructions' and trucks' prefabs (MapWorld's) get their status bars' prefabs.
		// The main base's level, the oil tower's oil left and a turret's ammo go in a second bar, under the health.
		private static void SetStatusBarPrefabs()
		{
			// Each prefab is built once and shared by every object that gets it.
			UIStructureStatusBar structureBar = BuildStructureStatusBar(1);
			UIStructureStatusBar twoBars = BuildStructureStatusBar(2);
			UIConstructionStatusBar constructionBar = BuildConstructionStatusBar();
			UITruckStatusBar truckBar = BuildTruckStatusBar();
			foreach (Structure structure in MapWorld.structures) {
				// The main base, oil towers and turrets get the prefab with two bars; every other
				// structure gets the one with a single bar.
				structure.statusBarPrefab = structure is MainBase || structure is OilTower || structure is Turret ? twoBars : structureBar;
			}
			foreach (Construction construction in MapWorld.constructions) {
				construction.statusBarPrefab = constructionBar;
			}
			foreach (Truck truck in MapWorld.trucks) {
				truck.statusBarPrefab = truckBar;
			}
		}

		// A status bar with its progress bars (under a "Bar" element that the owner's offset lifts).
		private static T BuildStatusBar<T>(string name, Transform parent, int progressBars) where T : UIStatusBar
		{
			T statusBar = UiKit.Element<T>(name, parent);
			// The background is 4 pixels larger than the bars: for two bars, 64 by 24.
			statusBar.backgroundPlaneEditor = UiKit.Nine("Background", statusBar.transform, STATUS_BAR_WIDTH + 4f, progressBars * 10f + 4f);
			statusBar.progressBars = new UIProgressBar[progressBars];
			for (int i = 0; i < progressBars; i++) {
				// Bars are stacked 10 pixels apart downwards: bar 0 at y 0, bar 1 at y -10.
				statusBar.progressBars[i] = UiKit.ProgressBar("Progress" + i, statusBar.transform, 0f, i * -10f, STATUS_BAR_WIDTH);
			}
			return statusBar;
		}

		private static UIStructureStatusBar BuildStructureStatusBar(int progressBars)
		{
			// A null parent builds the bar at the root before UiKit.Prefab turns it into a prefab.
			UIStructureStatusBar statusBar = BuildStatusBar<UIStructureStatusBar>("StructureStatusBar", null, progressBars);
			// The first progress bar is the health bar and is also referenced as statusBar.
			statusBar.statusBar = statusBar.progressBars[0];
			// The repair icon sits left of the bar: -60 / 2 - 12 = -42.
			UIRepairAnimation repair = UiKit.Part<UIRepairAnimation>("RepairIcon", statusBar.transform, -STATUS_BAR_WIDTH / 2f - 12f, 0f);
			repair.iconRenderer = UiKit.Mesh("Icon", repair.transform);
			repair.iconTransform = repair.iconRenderer.transform;
			// The icon swings between 30 and -30 degrees around z, with separate tick and tack
			// speeds.
			repair.startAngle = new Vector3(0f, 0f, 30f);
			repair.endAngle = new Vector3(0f, 0f, -30f);
			repair.tickSpeed = 4f;
			repair.tackSpeed = 2f;
			statusBar.repairAnimation = repair;
			return UiKit.Prefab(statusBar);
		}

		private static UIConstructionStatusBar BuildConstructionStatusBar()
		{
			UIConstructionStatusBar statusBar = BuildStatusBar<UIConstructionStatusBar>("ConstructionStatusBar", null, 1);
			statusBar.statusBar = statusBar.progressBars[0];
			// A construction's bar starts empty.
			statusBar.progressBars[0].progress = 0f;
			UIConstructAnimation construct = UiKit.Part<UIConstructAnimation>("ConstructIcon", statusBar.transform, -STATUS_BAR_WIDTH / 2f - 12f, 0f);
			construct.iconTransform = UiKit.Mesh("Icon", construct.transform).transform;
			construct.startAngle = Vector3.zero;
			// Along a linear curve, the construct icon turns from 0 to -180 degrees.
			construct.endAngle = new Vector3(0f, 0f, -180f);
			construct.animationCurve = UiKit.Linear();
			construct.speed = 1f;
			return UiKit.Prefab(statusBar);
		}

		private static UITruckStatusBar BuildTruckStatusBar()
		{
			UITruckStatusBar statusBar = BuildStatusBar<UITruckStatusBar>("TruckStatusBar", null, 1);
			statusBar.statusBar = statusBar.progressBars[0];
			statusBar.progressBars[0].progress = 0f;
			return UiKit.Prefab(statusBar);
		}

		#endregion

		// Clicks of the buttons, the pause / game-over / information screens opening and closing, the action bar.
		private static void BuildSounds(Transform root, HUD hud)
		{
			// Only the buttons listed here get click sounds, and only these three screens get
			// opening and closing sounds under the "Screen" name.
			UISoundManager sounds = UiKit.Sounds(root, new UIButton[] {
				hud.pauseButton, hud.pauseMenuScreen.resumeButton, hud.pauseMenuScreen.soundButton, hud.pauseMenuScreen.exitButton,
				hud.gameOverScreen.exitButton, hud.informationScreen.doneButton
			}, "Screen", new UIScreen[] { hud.pauseMenuScreen, hud.gameOverScreen, hud.informationScreen });
			// The action bar gets its own focus and click clips, tied to the HUD's action bar.
			sounds.actionBar.focusSound = UiKit.Clip("ActionFocus");
			sounds.actionBar.clickSound = UiKit.Clip("ActionClick");
			sounds.actionBar.actionBar = hud.actionBar;
		}
	}
}
