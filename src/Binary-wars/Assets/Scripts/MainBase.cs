/*
 * A storage building that upgrades in place. SetLevel recomputes price, health and the level bar
 * and raises onLevelUpdated, and Upgrade just calls it with the next level. Find caches the
 * scene's MainBase. Its save record adds the level after position and health rate.
 */
using UnityEngine;

public class MainBase : ResourcesStorage
{
    #region Constants
    private const int MAX_LEVEL = 3;

    private const int LEVEL_STATUS = 1;
    #endregion

    public event System.Action<MainBase> onLevelUpdated;

    #region Fileds
    public int basePrice = 250;

    public float[] buildingAreaByLevel;

    public int level;

    private static MainBase mainBaseReference;
    #endregion

    #region Properties
    /// <summary>
    /// Indexes buildingAreaByLevel by level directly, so the array needs an entry for every level
    /// reached, 0 through MAX_LEVEL.
    /// </summary>
    public float buildingArea
    {
        get { return buildingAreaByLevel[level]; }
    }
    #endregion

    public static MainBase Find()
    {
        if (mainBaseReference == null)
        {
            mainBaseReference = (MainBase)FindObjectOfType(typeof(MainBase));
        }
        return mainBaseReference;
    }

    #region Methods
    public override void Upgrade()
    {
        SetLevel(level + 1);
    }

    public override void Init()
    {
        base.Init();
        statusBar.SetStatus(LEVEL_STATUS, level / (float)MAX_LEVEL);
    }

    // create a point prefab and initialize it
    public override void Load(string data)
    {
        string[] components = data.Split(COMPONENTS_SEPARATER);
        if (components.Length == 3)
        {
            Vector3 position = Utils.ParseVector3(components[0]);
            float health = float.Parse(components[1]);
            int level = int.Parse(components[2]);
            MainBase mainBase = Construct<MainBase>(position);
            // SetLevel reassigns health, so the saved health rate is applied after it.
            mainBase.SetLevel(level);
            mainBase.SetHealthRate(health);
        }
        else
        {
            Debug.Log("Error of loading MainBase prefab.");
        }
    }

    public override string Save()
    {
        return Utils.Vector3ToString(position) + COMPONENTS_SEPARATER + heathRate + COMPONENTS_SEPARATER + level;
    }

    public void SetLevel(int value)
    {
        level = value;
        // Level 2 with basePrice 250 gives price 750 and health based on three times baseHealth,
        // and the bar shows 2/3.
        price = basePrice * (level + 1);
        health = Structure.CalculateHealth(baseHealth * (level + 1));
        statusBar.SetStatus(LEVEL_STATUS, level / (float)MAX_LEVEL);
        if (level == MAX_LEVEL)
        {
            upgrade = null;
        }
        if (onLevelUpdated != null)
        {
            onLevelUpdated(this);
        }
    }
    #endregion
}
