/*
 * Runs a timed battle session: Scenario counts down a cooldown, spawns a Phase, and on completion
 * advances progress and caches the state. ScenarioStatistics counts income, player structures
 * added and enemy units removed. Both use the same two-step save: Save copies values into memory
 * after each completed phase, and SaveCache writes them to PlayerPrefs only when the app pauses or
 * quits. On Start, a session with positive saved progress that is not finished is reloaded;
 * otherwise a new one is created with a main base and an oil tower.
 */
using System.Collections.Generic;

using UnityEngine;

public class ScenarioStatistics : MonoBehaviour
{
    public Faction playerFaction;
    public int resources;
    public int buildings;
    public int targets;

    /// <summary>
    /// Snapshot taken by Save; SaveCache writes these, not the live counters.
    /// </summary>
    private int cachedResources;
    private int cachedBuildings;
    private int cachedTargets;

    // Save these keys in cache when quitting.
    private string RESOURCES
    {
        get { return string.Format("scenario.{0}.statictics.income", Scenario.session); }
    }

    private string BUILDINGS
    {
        get { return string.Format("scenario.{0}.statictics.buildings", Scenario.session); }
    }

    private string TARGETS
    {
        get { return string.Format("scenario.{0}.statictics.targets", Scenario.session); }
    }

    private string EXPERIENCE
    {
        get { return string.Format("scenario.{0}.statictics.experience", Scenario.session); }
    }

    /// <summary>
    /// Must run after the player faction and its enemy are set, because it subscribes to their
    /// events.
    /// </summary>
    public void Init()
    {
        playerFaction.onIncome += OnPlayerIncome;
        playerFaction.onElementAdded += OnPlayerElementAdded;

        playerFaction.enemy.onElementRemoved += OnEnemyRemoved;
    }

    private void OnEnemyRemoved(Faction faction, Target target)
    {
        // Only destroyed enemy units are counted, not enemy structures.
        Unit unit = target as Unit;
        if (unit != null)
        {
            targets++;
        }
    }

    private void OnPlayerElementAdded(Faction faction, Target target)
    {
        Structure structure = target as Structure;
        if (structure != null)
        {
            buildings++;
        }
    }

    private void OnPlayerIncome(Faction faction, int value)
    {
        resources += value;
    }

    public void Save()
    {
        cachedResources = resources;
        cachedBuildings = buildings;
        cachedTargets = targets;
    }

    public void SaveCache()
    {
        PlayerPrefs.SetInt(RESOURCES, cachedResources);
        PlayerPrefs.SetInt(BUILDINGS, cachedBuildings);
        PlayerPrefs.SetInt(TARGETS, cachedTargets);
    }

    /// <summary>
    /// Missing keys load as 0, which is the value a new session starts from.
    /// </summary>
    public void Load()
    {
        resources = PlayerPrefs.GetInt(RESOURCES, 0);
        buildings = PlayerPrefs.GetInt(BUILDINGS, 0);
        targets = PlayerPrefs.GetInt(TARGETS, 0);
    }
}

// Battle with bots that perform phases at specific time intervals.
public class Scenario : MonoBehaviour
{
    // Current session.
    private const string SESSION = "scenario.session";

    public FactionData factionData;
    public ScenarioStatistics statistics;

    // Map with resource points.
    public Map map;

    // Use this prefab to spawn the main base when a scenario is being created.
    public Structure mainBasePrefab;

    // Use this prefab to spawn an oil derrick when a scenario is being created.
    public Structure oilTowerPrefab;

    public Phase phasePrefab;
    public Commander enemyCommander;
    public int phaseCount;
    public bool debugMode;

    // Current phase that was started.
    public Phase activePhase;

    // The main base of the player's faction.
    public MainBase mainBase { get; private set; }

    // Amount of the completed current scenario.
    public float progress { get; private set; }

    // Time until the next phase.
    public float cooldown { get; private set; }

    // True if the scenario have done.
    public bool finished { get; private set; }
    /// <summary>
    /// Number of phases completed; it is incremented before onPhaseCompleted is raised.
    /// </summary>
    public int phaseIndex { get; private set; }

    /// <summary>
    /// True once Save has run and the snapshot has not yet been written to PlayerPrefs.
    /// </summary>
    private bool cachedData;
    private int cachedPhaseIndex;
    private float cachedProgress;

    private static Scenario scenarioReference;

    // Save these keys in cache when quiting.
    private static string PROGRESS
    {
        get { return string.Format("scenario.{0}.progress", session); }
    }
    private static string PHASE
    {
        get { return string.Format("scenario.{0}.phase", session); }
    }

    // Save these keys on finishing scenario.
    private static string FINISHED
    {
        get { return string.Format("scenario.{0}.finished", session); }
    }

    /// <summary>
    /// Every per-session key embeds this number, so changing it switches which saved scenario is
    /// read and written.
    /// </summary>
    public static int session
    {
        get { return PlayerPrefs.GetInt(SESSION, 0); }
        set { PlayerPrefs.SetInt(SESSION, value); }
    }

    // True if the scenario has been created and has not been completed.
    public static bool inProgress
    {
        // Progress is only saved after a completed phase, so a session quit before its first wave
        // ends is created anew.
        get { return PlayerPrefs.GetFloat(PROGRESS) > 0 && PlayerPrefs.GetInt(FINISHED, 0) == 0; }
    }

    /// <summary>
    /// Looks the scene up only when the cached reference is null or its object has been destroyed.
    /// </summary>
    public static Scenario Find()
    {
        if (scenarioReference == null)
        {
            scenarioReference = (Scenario)FindObjectOfType(typeof(Scenario));
        }
        return scenarioReference;
    }

    // Events: 

    public event System.Action<Scenario, bool> onInitiated;
    public event System.Action<Scenario> onSaved;
    public event System.Action<Scenario, bool> onFinished;

    public event System.Action<Scenario, Phase> onPhaseStarted;
    public event System.Action<Scenario, Phase> onPhaseCompleted;

    #region Unity method

    // The loading scenario routine and the creating scenario are being here.
    void Start()
    {
        // Restores saved state in this order: map, statistics, faction data, then the existing
        // main base. Init(true) lets listeners know the session was loaded.
        if (inProgress)
        {
            progress = PlayerPrefs.GetFloat(PROGRESS);
            phaseIndex = PlayerPrefs.GetInt(PHASE);

            map.Load();
            statistics.Load();
            factionData.Load();

            mainBase = MainBase.Find();
            if (mainBase != null)
            {
                mainBase.onDestroyed += OnMainBaseDestroyed;
            }

            Init(true);
        }
        else
        {
            map.Init();
            SpawnStartBuildings();
            Init();
        }
    }

    private void SpawnStartBuildings()
    {
        // A new session places the main base at the world origin and gives it an oil tower on the
        // nearest resource point, if the map has one.
        mainBase = mainBasePrefab.Construct<MainBase>(Vector3.zero);
        mainBase.onDestroyed += OnMainBaseDestroyed;

        ResourcesPoint nearestResourcesPoint = map.GetClosestResorcesPointTo(mainBase.position);
        if (nearestResourcesPoint != null)
        {
            OilTower oilTower = oilTowerPrefab.Construct<OilTower>(nearestResourcesPoint.position);
            nearestResourcesPoint.SetOilTower(oilTower);
        }
    }

    /// <summary>
    /// Sets the first cooldown from current progress before listeners such as PlayerController read
    /// it in onInitiated.
    /// </summary>
    private void Init(bool loaded = false)
    {
        // Get data from a enemy commander.
        cooldown = enemyCommander.enemiesData.GetPhaseCooldown(progress);

        statistics.Init();

        if (onInitiated != null)
        {
            onInitiated(this, loaded);
        }
    }

    private void FixedUpdate()
    {
        if (!finished)
        {
            // Manage enemy commands.
            if (cooldown > 0)
            {
                // Inside FixedUpdate, Unity's Time.deltaTime returns the fixed timestep. Once the
                // cooldown crosses zero it stays there until OnPhaseCompleted sets a new one, so
                // only one phase runs at a time. A non-positive cooldown from GetPhaseCooldown
                // starts no further phase.
                cooldown -= Time.deltaTime;
                if (cooldown <= 0)
                {
                    StartNextPhase();
                }
            }
        }
    }

    #endregion

    // Additional method for test enemies data.
    [ContextMenu("Log Waves")]
    private void LogWaves()
    {
        // Samples the unit pack at the progress each phase would start with; with phaseCount 4
        // these are 0, 0.25, 0.5 and 0.75.
        float delta = 1f / phaseCount;
        for (int i = 0; i < phaseCount; i++)
        {
            List<Unit> units = enemyCommander.enemiesData.GetUnitsPack(i * delta);
            string pack = string.Format("{0}. ", i);
            foreach (Unit unit in units)
            {
                pack += unit.name + " ";
            }
            Debug.Log(pack);
        }
    }

    private void StartNextPhase()
    {
        activePhase = phasePrefab.Instantiate();
        activePhase.onCompleted += OnPhaseCompleted;
        activePhase.Init(enemyCommander, progress);

        if (onPhaseStarted != null)
        {
            onPhaseStarted(this, activePhase);
        }
    }

    private void OnPhaseCompleted(Phase phase)
    {
        phase.onCompleted -= OnPhaseCompleted;

        if (!debugMode)
        {
            // Each completed phase adds 1/phaseCount, clamped to 1; with 4 phases progress goes
            // 0.25, 0.5, 0.75, 1. Debug mode neither advances progress nor saves.
            progress = Mathf.Clamp01(progress + 1f / phaseCount);
        }

        phaseIndex++;
        cooldown = enemyCommander.enemiesData.GetPhaseCooldown(progress);

        if (onPhaseCompleted != null)
        {
            onPhaseCompleted(this, phase);
        }
        // Listeners are notified before the phase is removed and activePhase is cleared.
        phase.Remove();

        activePhase = null;

        if (!debugMode)
        {
            Save();
        }
    }

    private void OnMainBaseDestroyed(Target target)
    {
        target.onDestroyed -= OnMainBaseDestroyed;
        Finish(false);
    }

    /// <summary>
    /// Setting finished stops the phase countdown. The FINISHED flag makes inProgress false, so the
    /// next Start creates a new scenario.
    /// </summary>
    public void Finish(bool victory)
    {
        finished = true;
        PlayerPrefs.SetInt(FINISHED, 1);

        if (onFinished != null)
        {
            onFinished(this, victory);
        }
    }

    /// <summary>
    /// Only snapshots state in memory; PlayerPrefs are written later by SaveCache. The onSaved
    /// listeners run straight away.
    /// </summary>
    public void Save()
    {
        cachedProgress = progress;
        cachedPhaseIndex = phaseIndex;

        statistics.Save();
        map.SaveInCache();
        factionData.SaveInCache();
        cachedData = true;

        if (onSaved != null)
        {
            onSaved(this);
        }
    }

    // This method is called in the OnApplicationPause or OnApplicationQuit.
    private void SaveCache()
    {
        // Clearing the flag first means a pause followed by a quit writes the snapshot only once.
        cachedData = false;

        // On quitting save the progress, phase index, faction's resources and map clouds coverage.
        PlayerPrefs.SetFloat(PROGRESS, cachedProgress);
        PlayerPrefs.SetInt(PHASE, cachedPhaseIndex);

        map.SaveCache();
        factionData.SaveCache();
        statistics.SaveCache();

        // Forces the PlayerPrefs write to disk, which matters because a paused mobile app may be
        // closed without OnApplicationQuit.
        PlayerPrefs.Save();
    }

    private void OnApplicationPause(bool pause)
    {
        if (pause && cachedData)
        {
            SaveCache();
        }
    }
    private void OnApplicationQuit()
    {
        if (cachedData)
        {
            SaveCache();
        }
    }
}
