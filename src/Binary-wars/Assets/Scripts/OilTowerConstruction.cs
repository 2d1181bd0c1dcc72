/*
 * A building site for an oil tower that also keeps its resources point. The save record appends
 * the point's id as a fourth field. Load rebuilds the site as Construction.Load does, then hands
 * it back to that point through SetConstruction.
 */
using UnityEngine;

public class OilTowerConstruction : Construction
{
    #region Fields
    public ResourcesPoint resourcesPoint;
    #endregion

    #region Methods
    // create a point prefab and initialize it
    public override void Load(string data)
    {
        string[] components = data.Split(COMPONENTS_SEPARATER);
        if (components.Length == 4)
        {
            Vector3 position = Utils.ParseVector3(components[0]);
            float health = float.Parse(components[1]);
            float timer = float.Parse(components[2]);
            int id = int.Parse(components[3]);
            OilTowerConstruction conctruction = Instantiate<OilTowerConstruction>(position, Quaternion.identity);
            conctruction.Init();
            conctruction.SetHealthRate(health);
            // Same clamp as in Construction.Load, so a timer saved under a storm cannot exceed the
            // current build time.
            conctruction.timer = Mathf.Min(timer, conctruction.constructTime);
            ResourcesPoint resources = ResourcesPoint.FindByID(id);
            if (resources != null)
            {
                resources.SetConstruction(conctruction);
            }
            else
            {
                Debug.Log("Resources Point (" + id + ") not found.");
            }
        }
        else
        {
            Debug.Log("Error of loading Construction prefab.");
        }
    }

    public override string Save()
    {
        return Utils.Vector3ToString(position) + COMPONENTS_SEPARATER + heathRate + COMPONENTS_SEPARATER + timer + COMPONENTS_SEPARATER + resourcesPoint.id;
    }
    #endregion
}
