using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Example;
using UnityEngine;
using UnityHost;
using Xunit;

// Jobs 10, 11, 14: enemy phases, turrets, fog of war.
public class CombatTests
{
	// Job 10: the phase timer runs out, the minimap shows where the waves will come from, the waves come
	// and their units go for the structures; when they are all killed the phase is completed: progress,
	// message, and the save the app writes when it goes to the background.
	[Fact]
	public void PhaseSendsWavesAtTheStructuresAndItsCompletionIsSaved()
	{
		App.NewGame(App.TutorialDone);
		Scenario scenario = App.Scenario;
		PlayerInfoBar info = App.Hud.playerInfoBar;
		MiniMapAlertSystem alerts = App.One<MiniMapAlertSystem>();
		Assert.False(App.Until(() => scenario.activePhase != null, 29f));
		Assert.True(App.Until(() => scenario.activePhase != null, 1.5f));
		Phase phase = scenario.activePhase;
		Assert.Equal(Color.red, info.timerLabel.color);
		Assert.Equal(phase.attackDirections.Count, alerts.alerts.Count);
		Assert.Empty(App.Enemies);

		Assert.True(App.Until(() => App.Enemies.Length > 0, phase.cooldown + 0.1f));
		Unit[] units = App.Enemies;
		Structure[] structures = App.All<Structure>();
		Assert.All(units, u => Assert.True(structures.Min(s => Vector3.Distance(s.position, u.position)) > 40f));
		Assert.Contains(alerts.alerts, a => a.locatable);
		Assert.True(App.Until(() => structures.Any(s => s.injury > 0f), 60f));
		Structure attacked = structures.First(s => s.injury > 0f);
		Assert.Contains(units, u => Vector3.Distance(u.position, attacked.position) < 10f);

		foreach (Unit unit in units) {
			unit.Hit(new Damage(unit.health));
		}
		Assert.Null(scenario.activePhase);
		Assert.Equal(1, scenario.phaseIndex);
		Assert.Equal(0.1f, scenario.progress, 5);
		Assert.Equal("1/10", info.progressLabel.text);
		Assert.Equal(Color.blue, info.timerLabel.color);
		Assert.True(App.Until(() => App.Hud.gameMessanger.show, 1f));
		Assert.Equal("Wave 1 completed.", App.Hud.gameMessanger.textLabel.text);

		Assert.False(PlayerPrefs.HasKey("scenario.1.progress"));
		Driver.Pause(true);
		Assert.Equal(0.1f, PlayerPrefs.GetFloat("scenario.1.progress"), 5);
		Assert.True(Scenario.inProgress);
	}

	// Job 10: a wave comes from behind the structure outermost against its direction, but from within the
	// world: from beyond its border, at the border (half the world's size from the centre).
	[Fact]
	public void WaveFromBeyondTheWorldsBorderComesAtTheBorder()
	{
		App.NewGame(App.TutorialDone);
		Assert.True(App.Until(() => App.Scenario.activePhase != null, 31f));
		App.Build<Turret>("CannonTurret", new Vector3(0f, 0f, -170f));   // 60 behind them: 230 out
		App.Build<Turret>("CannonTurret", new Vector3(-170f, 0f, 0f));
		App.Scenario.activePhase.SpawnWave(Vector3.forward);
		App.Scenario.activePhase.SpawnWave(Vector3.right);
		Assert.NotEmpty(App.Enemies);
		Assert.All(App.Enemies, u => Assert.Equal(-200f, Mathf.Min(u.position.x, u.position.z), 1));
	}

	// Job 10: where the spawn area has no navmesh (the structures it lies behind are off it), the search for
	// the wave's spawn points ends with the points it found.
	[Fact]
	public void SpawnPointsSearchEndsWhereTheAreaHasNoNavmesh()
	{
		App.NewGame(App.TutorialDone);
		foreach (Structure structure in App.All<Structure>()) {
			structure.position += Vector3.up * 10f;
		}
		SpawnLocation spawnLocation = App.One<SpawnLocation>();
		List<Vector3> points = null;
		Thread search = new Thread(() => points = spawnLocation.GetSpawnPoints(Vector3.forward, 4, 2)) { IsBackground = true };
		search.Start();
		Assert.True(search.Join(5000), "The search goes on.");
		Assert.Empty(points);
	}

	// Job 11: a turret takes a visible enemy in range (of the highest attack priority), turns to it, fires,
	// and its mount hits: damage and ammo with the player's upgrade levels applied.
	[Fact]
	public void TurretAimsFiresAndHitsWithUpgradeLevelsApplied()
	{
		App.NewGame(() => { Player.UpgradeDamageLevel(2); Player.UpgradeAmmoLevel(1); });
		Turret turret = App.Build<Turret>("CannonTurret", new Vector3(-5f, 0f, 5f));
		Assert.Equal(36, turret.maxAmmo);   // 30 + 20 % a level
		Tank tank = App.Enemy<Tank>(new Vector3(-5f, 0f, 17f));

		Assert.True(App.Until(() => tank.injury > 0f, 3f));
		Assert.Equal(35f, tank.injury);     // 25 + 20 % a level, twice
		Assert.Equal(35, turret.ammo);
		Vector3 aim = tank.position - turret.weapon.position;
		aim.y = 0f;
		Assert.True(Vector3.Angle(turret.weapon.forward, aim) < 10f);

		// The missile turret takes the enemy of the highest attack priority in range before a nearer one.
		MultiTurret missile = App.Build<MultiTurret>("MissileTurret", new Vector3(5f, 0f, 5f));
		App.Enemy<Soldier>(new Vector3(12f, 0f, 5f));
		Driver.Wait(0.5f);
		Assert.Equal(new Target[] { tank }, missile.targets);
	}

	// Job 14: the structures' platforms clear the minimap's fog and the visibility map around them, and
	// enemy units show only within the range of an observing one.
	[Fact]
	public void FogClearsAroundPlatformsAndShowsOnlyTheEnemiesNearThem()
	{
		App.NewGame();
		MiniMapController miniMap = App.One<MiniMapController>();
		VisibilityMap visibility = App.One<VisibilityMap>();
		Vector3 far = new Vector3(-70f, 0f, -70f);
		Assert.Equal(0f, Fog(miniMap, Vector3.zero));
		Assert.Equal(1f, Fog(miniMap, far));
		Assert.True(visibility.CheckVisibility(new Vector3(10f, 0f, 10f)));
		Assert.False(visibility.CheckVisibility(far));

		Tank near = App.Enemy<Tank>(new Vector3(10f, 0f, 10f));
		Tank away = App.Enemy<Tank>(far);
		Driver.Wait(0.2f);
		Assert.True(near.visible);
		Assert.False(away.visible);
		bool drawnInFog = away.renderers[0].enabled;

		App.Build<Turret>("CannonTurret", far + new Vector3(5f, 0f, 0f));
		Driver.Wait(0.2f);
		Assert.True(away.visible);
		Assert.True(away.renderers[0].enabled);
		Assert.Equal(0f, Fog(miniMap, far));
		Assert.True(visibility.CheckVisibility(far));
		Assert.False(drawnInFog, "An enemy out of every observer's range is drawn.");
	}

	// The minimap fog's alpha over a world point (the texture covers the world, its rows from the top).
	private static float Fog(MiniMapController miniMap, Vector3 point)
	{
		int size = miniMap.fogTextureSize;
		int x = Mathf.RoundToInt((miniMap.areaSize / 2f + point.x) / miniMap.areaSize * size);
		int y = Mathf.RoundToInt((miniMap.areaSize / 2f - point.z) / miniMap.areaSize * size);
		return miniMap.fogTexture.GetPixel(x, y).a;
	}
}
