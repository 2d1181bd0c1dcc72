/*
 * Runs a timed building site. Init sets its health, status bar and platform and starts a
 * countdown, which a storm doubles. FixedUpdate advances the bar each physics step until the timer
 * runs out. Then it spawns the finished structure from structurePrefab, passes on its platform and
 * health rate, plays a sound, raises onConstructionCompleted and removes itself. Save and Load
 * write and read a colon-separated record of position, health rate and remaining time, so a
 * reloaded site resumes its countdown.
 */
using UnityEngine;
using System;

public class Construction : Target, StoredComponent
{
    public event Action<Construction, Structure> onConstructionCompleted;

    #region Constants
    /// <summary>
    /// Multiplier on baseConstructTime when the site stands in a storm: with baseConstructTime 10,
    /// a stormy site takes 20 seconds.
    /// </summary>
    protected const float STORM_PENALTY = 2.0f;

    protected const char COMPONENTS_SEPARATER = ':';
    #endregion

    #region Fields
    public string title;
    public float baseHealth;

    public int price;
    public float refundRate;

    public float baseConstructTime;

    public Texture icon;

    public bool resourcePointOnly;
    public bool visibleOnly;

    public Platform platformPrefab;

    public Structure structurePrefab;
    public StructureSample sample;

    public UIConstructionStatusBar statusBarPrefab;
    public float statusBarOffset;

    public Effect explosionEffect;

    // construction status bar
    protected UIConstructionStatusBar statusBar;
    // information layer
    protected InformationLayer informationLayer;
    // building platform
    protected Platform platform;
    /// <summary>
    /// Seconds left to build. FixedUpdate only does work while this is above zero, so a site whose
    /// Init has not run stays idle.
    /// </summary>
    protected float timer = 0;
    protected float constructTime;
    protected WeatherController weatherController;
    #endregion

    #region Properities
    public override Vector3 pivot
    {
        get { return position + Vector3.up; }
    }

    /// <summary>
    /// Money returned for this site, scaled by remaining health: heathRate 0.5, price 100 and
    /// refundRate 0.5 give RoundToInt(25) = 25.
    /// </summary>
    public int refund
    {
        get { return Mathf.RoundToInt(heathRate * price * refundRate); }
    }
    #endregion

    #region UnityMethods
    private void FixedUpdate()
    {
        if (timer > 0)
        {
            timer -= Time.deltaTime;
            // Progress is the elapsed share of constructTime: 5 seconds left of 20 shows 1 - 5/20
            // = 0.75.
            statusBar.SetStatus(new float[] { 1 - (timer / constructTime) });
            if (timer <= 0)
            {
                Structure structure = structurePrefab.Instantiate<Structure>(position, rotation);
                structure.Init();
                // The new structure takes over this platform instead of getting its own. Destroy
                // below leaves the platform in place, unlike Explose.
                structure.SetPlatform(platform);
                structure.SetHealthRate(heathRate);
                //sound
                SoundManager soundManager = SoundManager.Find();
                if (soundManager != null)
                {
                    soundManager.Play(SoundManager.Sound.ConstructionDone, position);
                }
                // notify construction is completed
                if (onConstructionCompleted != null)
                {
                    // Raised before Destroy, so listeners still see the site and the new structure
                    // together.
                    onConstructionCompleted(this, structure);
                }
                // destroy construction
                Destroy();
            }
        }
    }
    #endregion

    #region Methods
    public override void Init()
    {
        base.Init();

        RestoreHealth(1);
        health = Structure.CalculateHealth(baseHealth);

        // The status bar is created only on the first Init. Later Init calls on a reused object
        // reset and re-register the same bar.
        if(informationLayer == null)
        {
            informationLayer = InformationLayer.Find();

            statusBar = statusBarPrefab.Instantiate<UIConstructionStatusBar>(Vector3.zero, Quaternion.identity);
            statusBar.SetConstruction(this, statusBarOffset);
        }

        statusBar.SetStatus(new float[] { 0 });
        statusBar.disable = false;
        informationLayer.AddStatusBar(statusBar);

        platform = platformPrefab.Instantiate(position, rotation);
        // Calculate construct time
        if (weatherController == null)
        {
            weatherController = WeatherController.Find();
        }

        if (weatherController.CheckStorm(position))
        {
            constructTime = baseConstructTime * STORM_PENALTY;
        }
        else
        {
            constructTime = baseConstructTime;
        }
        timer = constructTime;
    }

    public override void Explose()
    {
        if (explosionEffect != null)
        {
            explosionEffect.Instantiate(position, rotation);
        }

        if (platform != null)
        {
            platform.Remove();
        }

        Destroy();
    }

    public override void Destroy()
    {
        informationLayer.RemoveStatusBar(statusBar);
        statusBar.disable = true;
        base.Destroy();
        Remove();
    }

    public virtual T Construct<T>(Vector3 point) where T : Structure
    {
        T structure = Instantiate<T>(point, Quaternion.identity);
        structure.Init();
        structure.SetPlatform(platform.Instantiate(point, Quaternion.identity));
        return structure;
    }

    // create a point prefab and initialize it
    public virtual void Load(string data)
    {
        // Expects exactly three fields, position:healthRate:timer, as Save writes them, so the
        // position text must not contain the separator. Any other count is logged and nothing is
        // created.
        string[] components = data.Split(COMPONENTS_SEPARATER);
        if (components.Length == 3)
        {
            Vector3 position = Utils.ParseVector3(components[0]);
            float health = float.Parse(components[1]);
            float timer = float.Parse(components[2]);
            Construction construction = Instantiate<Construction>(position, Quaternion.identity);
            construction.Init();
            construction.SetHealthRate(health);
            // Clamps the saved time to the current build time. A site saved with 15 seconds left
            // during a storm, then reloaded with no storm where the build takes 10, resumes at 10.
            construction.timer = Mathf.Min(timer, construction.constructTime);
        }
        else
        {
            Debug.Log("Error of loading Construction prefab.");
        }
    }

    public virtual string Save()
    {
        return Utils.Vector3ToString(position) + COMPONENTS_SEPARATER + heathRate + COMPONENTS_SEPARATER + timer;
    }
    #endregion
}
