using System.Linq;
using Example;
using UnityEngine;
using UnityHost;
using Xunit;

// Job 21: the components that nothing in the game places or calls work when a scene holds them.
public class ComponentsTests
{
	[Fact]
	public void UnplacedComponentsDoTheirWorkInTheMapScene()
	{
		App.NewGame();
		Scenario scenario = App.Scenario;

		// Parachute: comes down and leaves a soldier where it lands.
		Parachute chute = MapWorld.parachute.Instantiate(new Vector3(8f, 9f, -8f), Quaternion.identity, new Vector3(8f, 0f, -8f));
		// SoundTester: plays its clips one after another and sets the battle theme.
		SoundTester tester = new GameObject("SoundTester").AddComponent<SoundTester>();
		tester.audioSources = new[] { tester.gameObject.AddComponent<AudioSource>() };
		tester.audioClips = new[] { "A", "B", "C" }.Select(n => AudioClip.Create(n, 1, 1, 44100, false)).ToArray();
		tester.delay = 0.25f;
		tester.soundPitch = new Interval(1f, 1f);
		// PlatformUIConfigure: fits the UI cameras' size to the screen.
		PlatformUIConfigure platformUi = new GameObject("PlatformUIConfigure").AddComponent<PlatformUIConfigure>();
		platformUi.cameras = new[] { new GameObject("Camera").AddComponent<Camera>() };
		platformUi.minHeight = 200;
		platformUi.maxHeight = 384;
		platformUi.maxWidth = 1000;

		// StructureDialog: over a shown structure, its buttons follow the structure's state.
		StructureDialog dialog = UIController.Find().GetComponentsInChildren<StructureDialog>(true).Single();
		Turret cannon = App.Build<Turret>("CannonTurret", new Vector3(-6f, 0f, 6f));
		Host.printed.Clear();
		Driver.Wait(4f);

		Assert.Equal(1000f / (1136f / 640f) / 2f, platformUi.cameras[0].orthographicSize, 2);
		Assert.False(chute.gameObject.activeSelf);
		Soldier soldier = App.Enemies.OfType<Soldier>().Single();
		App.Near(new Vector3(8f, 0f, -8f), soldier.position, 2f);   // landed 0.4 s ago, walking
		Assert.InRange(Host.printed.Count(l => l.StartsWith("Sound: ") && l.Length == 8), 14, 17);
		Assert.Contains("Snapshot: Battle", Host.printed);

		dialog.show = true;
		dialog.Show(cannon);
		Assert.True(dialog.repairButton.show && dialog.destroyButton.show);
		Assert.True(dialog.repairButton.disable);
		Assert.False(dialog.destroyButton.disable);
		Assert.True((App.Ui(dialog) - App.World(cannon.pivot)).magnitude < 1f);
		cannon.Hit(new Damage(10f));
		Assert.False(dialog.repairButton.disable);
		cannon.Explose();
		Assert.False(dialog.repairButton.show);

		// LandscapeGenerator (beside the map): a height map in [0, 1].
		float[] heights = scenario.map.GetComponent<LandscapeGenerator>().Generate(16, 16);
		Assert.Equal(256, heights.Length);
		Assert.All(heights, h => Assert.InRange(h, 0f, 1f));
		Assert.True(heights.Max() > heights.Min());

		// Flag (on the main base): its points wave.
		Flag flag = scenario.mainBase.GetComponentInChildren<Flag>();
		Vector3 point = flag.points[1].localPosition;
		Driver.Wait(0.3f);
		Assert.NotEqual(point, flag.points[1].localPosition);

		// UIConstructAnimation (in a construction's status bar): its icon turns.
		Construction construction = App.Prefab<Construction>("CannonConstruction").Instantiate<Construction>(new Vector3(6f, 0f, 6f), Quaternion.identity);
		construction.Init();
		Driver.Wait(0.1f);
		UIConstructAnimation animation = App.One<UIConstructAnimation>();
		Quaternion turn = animation.iconTransform.localRotation;
		Driver.Wait(0.2f);
		Assert.NotEqual(turn, animation.iconTransform.localRotation);

		// Obstacle (the scene's rocks): holds its cells; its navmesh obstacle wakes when the fog clears there.
		Obstacle rock = App.All<Obstacle>().First();
		BuildingGrid grid = App.One<BuildingGrid>();
		Assert.False(grid.CheckRange(rock.position, new Vector2(1f, 1f)));
		Assert.False(rock.navMeshObstacle.enabled);
		App.Build<Turret>("CannonTurret", rock.position + new Vector3(4f, 0f, 0f));
		Host.Step();
		Assert.True(rock.navMeshObstacle.enabled);
	}
}
