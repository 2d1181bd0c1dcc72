using System;
using System.IO;
using System.Linq;
using Example;
using UnityEngine;
using UnityHost;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts the game as the example's Program does and plays it as a player would: taps and drags at
// the screen points of what is shown, waits, and reads what the game holds.
public static class App
{
	public const string PLAYER = MapWorld.PLAYER_TAG;
	private static readonly string PREFS = Path.Combine(Path.GetTempPath(), "rts-tests");

	static App()
	{
		if (Directory.Exists(PREFS)) {
			Directory.Delete(PREFS, true);
		}
	}

	// Starts the app on a PlayerPrefs file of the test's own (a new one unless given, to restart on it);
	// seed writes prefs before the game reads them.
	public static string Start(string prefs = null, Action seed = null)
	{
		prefs = prefs ?? Path.Combine(PREFS, Guid.NewGuid().ToString("N") + ".txt");
		Environment.SetEnvironmentVariable("UNITY_PLAYERPREFS", prefs);
		Host.Reset();
		seed?.Invoke();
		Program.Start();
		return prefs;
	}

	// Seed: the tutorial's stages already done (their information screens pause the game).
	public static void TutorialDone()
	{
		foreach (string stage in new[] { "TutorialTurrets", "TutorialSupply" }) {
			PlayerPrefs.SetInt("tutorial.stage." + stage + ".completed", 1);
		}
	}

	// Main menu, New game, and the map's first frames.
	public static string NewGame(Action seed = null)
	{
		string prefs = Start(null, seed);
		Tap(Button("NewGame"));
		Assert.Equal(Scenes.MAP, Host.loadedScene);
		return prefs;
	}

	// Stops the oil towers (before their trucks come out), so that only the test's own flows move resources.
	public static void StopOil()
	{
		foreach (OilTower tower in All<OilTower>()) {
			tower.state = OilTower.State.None;
		}
	}

	public static Faction Side { get { return Faction.Find(PLAYER); } }
	public static Scenario Scenario { get { return Scenario.Find(); } }
	public static HUD Hud { get { return UIController.Find<HUD>(); } }
	public static Unit[] Enemies { get { return Side.enemies.OfType<Unit>().ToArray(); } }

	public static T One<T>() where T : UnityEngine.Object { return UnityEngine.Object.FindObjectOfType<T>(); }
	public static T[] All<T>() where T : UnityEngine.Object { return (T[])UnityEngine.Object.FindObjectsOfType(typeof(T)); }

	// The shown button of that name.
	public static UIButton Button(string name)
	{
		return All<UIButton>().Single(b => b.name == name && b.gameObject.activeInHierarchy);
	}

	// Screen points of a UI element (through the UI camera) and of a world point (through the game camera).
	public static Vector2 Ui(Component element) { return Scenes.FindUiCamera().WorldToScreenPoint(element.transform.position); }
	public static Vector2 World(Vector3 point) { return Camera.main.WorldToScreenPoint(point); }

	public static void Tap(Component element) { Tap(Ui(element)); }
	public static void Tap(Vector2 p) { Driver.Tap(p.x, p.y); }
	public static void TapWorld(Vector3 point) { Tap(World(point)); }

	// Drags the action bar's element of that index onto the world point.
	public static void DragTo(int element, Vector3 point)
	{
		Vector2 a = Ui(Hud.actionBar.elements[element]), b = World(point);
		Driver.Drag(a.x, a.y, b.x, b.y);
	}

	// One finger at the point in that phase of a touch, for a frame.
	public static void Touch(Vector2 point, TouchPhase phase)
	{
		Host.SetTouches(new Touch { fingerId = 0, position = point, phase = phase });
		Host.Step();
	}

	// The action bar's element of that index, tapped (its buttons: repair, upgrade, destroy / cancel).
	public static void TapAction(int index) { Tap(Hud.actionBar.elements[index]); }

	// Steps frames until done or that many seconds have passed; whether it got done.
	public static bool Until(Func<bool> done, float seconds)
	{
		for (int i = 0; i < seconds / Host.frameTime && !done(); i++) {
			Host.Step();
		}
		return done();
	}

	// Asserts that two points are the same to a hundredth.
	public static void Near(Vector3 expected, Vector3 actual, float tolerance = 0.01f)
	{
		Assert.True(Vector3.Distance(expected, actual) < tolerance, "Expected " + expected + ", got " + actual);
	}

	// A prefab of the Map scene, by name.
	public static T Prefab<T>(string name) where T : Component
	{
		return MapWorld.structures.Concat<Component>(MapWorld.constructions).Concat(MapWorld.units)
			.OfType<T>().First(c => c.name == name);
	}

	// A structure of the player's side placed as the scenario places its first ones.
	public static T Build<T>(string prefab, Vector3 point) where T : Structure
	{
		return Prefab<Structure>(prefab).Construct<T>(point);
	}

	// An enemy unit brought in as a wave brings its units.
	public static T Enemy<T>(Vector3 point) where T : Unit
	{
		T unit = MapWorld.units.OfType<T>().First().Instantiate<T>(point, Quaternion.identity);
		unit.Init();
		return unit;
	}
}
