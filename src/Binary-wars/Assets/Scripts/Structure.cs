/*
 * Base for buildings. Init sets health from baseHealth and the armor level and attaches a status
 * bar. Hit and repair keep the bar and onStatusUpdated listeners current, and Upgrade or Construct
 * create new structures with platforms. Repair is a toggle: while on, FixedUpdate heals a slice
 * every REPAIR_DELAY seconds and charges the faction for it, stopping when health is full or
 * payment fails. Destroy detaches the bar and removes the object, while Explose also plays the
 * effect and frees the platform. The save record is position and health rate.
 */
using UnityEngine;
using System;

public class Structure : Target, StoredComponent
{
    public event Action<Structure> onStatusUpdated;

    #region Constants
    private const float HEALTH_PER_LEVEL = 0.2f;

    private const float REPAIR_DELAY = 1.0f;

    protected const char COMPONENTS_SEPARATER = ':';
    #endregion

    #region Fields
    public string title;
    public float baseHealth;

    public int price;

    public float repairPriceRate = 0.75f;
    public float repairSpeedRate = 0.05f;

    public Texture icon;

    public Platform platform;
    public float interactiveRadius;

    public bool resourcesStorage;
    public bool destroyable;

    public UIStructureStatusBar statusBarPrefab;
    public float statusBarOffset;

    public Effect explosionEffect;

    public Structure upgrade;

    // status bar
    protected UIStructureStatusBar statusBar;
    // information layer
    protected InformationLayer informationLayer;

    // repair info
    protected float repairTimer;
    #endregion

    #region Properties
    public bool repairing { get; protected set; }

    public override Vector3 pivot
    {
        get { return position + Vector3.up; }
    }

    public bool repairable
    {
        get { return heathRate < 1 && !repairing; }
    }
    #endregion

    /// <summary>
    /// Adds 20 percent of baseHealth per armor level: 100 at armor level 2 gives 100 + 100 * 0.2 *
    /// 2 = 140.
    /// </summary>
    public static float CalculateHealth(float baseHealth)
    {
        return baseHealth + baseHealth * HEALTH_PER_LEVEL * Player.armorLevel;
    }

    #region Methods
    private void OnEnable()
    {
        // Reused objects start without an active repair.
        repairing = false;
    }

    public override void Init()
    {
        base.Init();
        RestoreHealth(1);
        health = CalculateHealth(baseHealth);

        // The bar is built only on the first Init, then reused, reset and re-added on later ones.
        if(informationLayer == null)
        {
            informationLayer = InformationLayer.Find();

            statusBar = statusBarPrefab.Instantiate<UIStructureStatusBar>(Vector3.zero, Quaternion.identity);
            statusBar.SetStructure(this, statusBarOffset);
        }

        statusBar.SetRepairAction(false);
        statusBar.SetStatus(new float[] { heathRate });
        statusBar.disable = false;
        informationLayer.AddStatusBar(statusBar);
    }

    public void Repair(bool value = true)
    {
        if (value != repairing)
        {
            statusBar.SetRepairAction(value);
            repairing = value;
            if (value)
            {
                // The first heal comes one REPAIR_DELAY after repair starts.
                repairTimer = REPAIR_DELAY;
            }
            NotifyStatusUpdate();
        }
    }

    public virtual void Upgrade()
    {
        // The replacement keeps this platform and health rate. Destroy, unlike Explose, leaves the
        // platform in place.
        Structure structure = upgrade.Instantiate<Structure>(position, rotation);
        structure.Init();
        structure.SetPlatform(platform);
        structure.SetHealthRate(heathRate);
        Destroy();
    }

    public virtual T Construct<T>(Vector3 point) where T : Structure
    {
        T structure = Instantiate<T>(point, Quaternion.identity);
        structure.Init();
        // The platform field serves as the prefab for the new structure's platform, so it must be
        // set on the object this is called on.
        structure.SetPlatform(platform.Instantiate(point, Quaternion.identity));
        return structure;
    }

    public override void SetHealthRate(float rate)
    {
        base.SetHealthRate(rate);
        statusBar.SetStatus(new float[] { rate });
    }

    public virtual void SetPlatform(Platform value)
    {
        platform = value;
    }

    public virtual void SetSelect(bool value)
    {
    }

    public override void Hit(Damage damage)
    {
        base.Hit(damage);
        // The bar and listeners are updated only while the structure survives the hit.
        if (alive)
        {
            statusBar.SetStatus(new float[] { heathRate });
            NotifyStatusUpdate();
        }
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
    #endregion

    private void FixedUpdate()
    {
        UpdateRepairLogic(Time.deltaTime);
    }

    protected void UpdateRepairLogic(float deltaTime)
    {
        if (repairing)
        {
            repairTimer -= deltaTime;

            if (repairTimer <= 0)
            {
                // Each tick heals health * repairSpeedRate, capped at the missing amount, and
                // charges that fraction of price times repairPriceRate. With health 200, speed
                // 0.05, 30 missing and price 100, it heals 10 points at rate 0.05, costing
                // RoundToInt(3.75) = 4.
                float price = health * repairSpeedRate;
                float rate = (price < injury ? price : injury) / health;
                int repairPrice = Mathf.RoundToInt(rate * this.price * repairPriceRate);
                // A refused payment ends the repair instead of retrying.
                if (faction.Payment(repairPrice, false))
                {
                    RestoreHealth(rate);
                    statusBar.SetStatus(new float[] { heathRate });
                    NotifyStatusUpdate();
                    // Only an exact full rate ends repair. Otherwise the next slice waits another
                    // REPAIR_DELAY.
                    if (heathRate == 1)
                    {
                        repairing = false;
                        statusBar.SetRepairAction(false);
                    }
                    else
                    {
                        repairTimer = REPAIR_DELAY;
                    }
                }
                else
                {
                    repairing = false;
                    statusBar.SetRepairAction(false);
                }
            }
        }
    }

    protected void NotifyStatusUpdate()
    {
        if (onStatusUpdated != null)
        {
            onStatusUpdated(this);
        }
    }

    #region Methods
    // create a point prefab and initialize it
    public virtual void Load(string data)
    {
        string[] components = data.Split(COMPONENTS_SEPARATER);
        // Expects exactly position:healthRate. Any other field count is logged and nothing is
        // built.
        if (components.Length == 2)
        {
            Vector3 position = Utils.ParseVector3(components[0]);
            float health = float.Parse(components[1]);
            Structure structure = Construct<Structure>(position);
            structure.SetHealthRate(health);
        }
        else
        {
            Debug.Log("Error of loading Structure prefab.");
        }
    }

    public virtual string Save()
    {
        return Utils.Vector3ToString(position) + COMPONENTS_SEPARATER + heathRate;
    }
    #endregion

    #region Debug
    private void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.yellow;
        Gizmos.DrawWireSphere(position, bound);
        
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(position, interactiveRadius);
    }
    #endregion
}
