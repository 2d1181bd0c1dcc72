/*
 * Models an oil deposit on the map: it holds a resource count that Extract drains, reserves its
 * footprint on the BuildingGrid while usable, and follows a construction through to its finished
 * OilTower by their events. Its puddle renderers show only while no tower stands and resources
 * remain. Saving takes two steps: SaveInCache copies the live state into private fields, and
 * SaveCache writes that copy to PlayerPrefs. SaveInCache must therefore run first for current
 * values to be written, and Load reads the saved values back.
 */
using UnityEngine;

public class ResourcesPoint : AObject
{
    private const float RESOURCE_PER_LEVEL = 0.2f;
    public int id;
    public int resources;
    public int maxResources = 100;
    public Vector2 size;
    public Renderer puddleRenderer;
    public Renderer miniMapPuddleRenderer;
    public OilTowerConstruction construction;
    public OilTower tower;
    private int cachedResources;
    private int cachedBuilding;
    private BuildingGrid buildingGridReference;

    public event System.Action<ResourcesPoint> onResourcesFinished;

    /// <summary>
    /// Keys include the scenario session and the point id, so each point in each session has its
    /// own PlayerPrefs entry.
    /// </summary>
    private string RESOURCES_KEY
    {
        get
        {
            return string.Format("scenario.{0}.map.resources.{1}.value", Scenario.session, id);
        }
    }
    private string BUILDING_KEY
    {
        get
        {
            return string.Format("scenario.{0}.map.resources.{1}.building", Scenario.session, id);
        }
    }
    /// <summary>
    /// Resolved on first use and kept, so BuildingGrid.Find runs again only while the stored
    /// reference is null.
    /// </summary>
    private BuildingGrid buildingGrid
    {
        get
        {
            if (buildingGridReference == null)
            {
                buildingGridReference = BuildingGrid.Find();
            }
            return buildingGridReference;
        }
    }

    /// <summary>
    /// Scans every ResourcesPoint returned by FindObjectsOfType on each call and returns the first
    /// with a matching id, or null if none matches.
    /// </summary>
    public static ResourcesPoint FindByID(int id)
    {
        ResourcesPoint[] resourcesPoints = (ResourcesPoint[])FindObjectsOfType(typeof(ResourcesPoint));
        for (int i = 0; i < resourcesPoints.Length; i++)
        {
            if (resourcesPoints[i].id == id)
            {
                return resourcesPoints[i];
            }
        }
        return null;
    }
    public ResourcesPoint Instantiate(Vector3 position)
    {
        return (ResourcesPoint)Instantiate(this, position, Quaternion.identity);
    }

    public void Init(int id)
    {
        this.id = id;
        name = string.Format("ResourcesPoint{0}", id);
        // Capacity grows by 20 percent of the current maxResources per resources level: with 100
        // and level 2 it becomes 100 + round(100 * 0.2 * 2) = 140. The result is added to the
        // field itself.
        maxResources += Mathf.RoundToInt(maxResources * RESOURCE_PER_LEVEL * Player.resourcesLevel);
        resources = maxResources;
        // Sets the footprint on the grid to true; it is set back to false once the point is empty
        // with no building on it.
        buildingGrid.SetRange(position, size, true);
    }
    public void SetConstruction(OilTowerConstruction construction)
    {
        // Detaching the old construction's handlers first keeps a replaced construction from still
        // calling back into this point.
        if (this.construction != null)
        {
            this.construction.onDestroyed -= OnConstructionDestroyed;
            this.construction.onConstructionCompleted -= OnConstructionCompleted;
        }
        this.construction = construction;
        if (construction != null)
        {
            construction.resourcesPoint = this;
            construction.onDestroyed += OnConstructionDestroyed;
            construction.onConstructionCompleted += OnConstructionCompleted;
        }
    }

    void OnConstructionCompleted(Construction construction, Structure structure)
    {
        // The cast yields null for a structure that is not an OilTower, which SetOilTower treats
        // as no tower.
        SetOilTower(structure as OilTower);
    }
    void OnConstructionDestroyed(Target target)
    {
        construction.onDestroyed -= OnConstructionDestroyed;
        construction.onConstructionCompleted -= OnConstructionCompleted;
        construction = null;
    }
    public void SetOilTower(OilTower tower)
    {
        this.tower = tower;
        if (tower != null)
        {
            tower.SetResourcePoint(this);
            tower.onDestroyed += OnTowerDestroyed;
        }
        // With a tower the puddle is hidden. Without one it stays visible while resources remain,
        // and once empty the footprint is released on the grid and the puddle is hidden.
        SetPuddleVisibility(tower == null && resources > 0);
        if (tower == null)
        {
            if (resources > 0)
            {
                SetPuddleVisibility(true);
            }
            else
            {
                buildingGrid.SetRange(position, size, false);
                SetPuddleVisibility(false);
            }
        }
        else
        {
            SetPuddleVisibility(false);
        }
    }
    void OnTowerDestroyed(Target target)
    {
        // Unsubscribes from the destroyed tower, then SetOilTower(null) chooses between showing
        // the puddle and freeing the grid by the remaining resources.
        target.onDestroyed -= OnTowerDestroyed;
        SetOilTower(null);
    }
    public bool Available(Vector3 point)
    {
        if (construction == null && tower == null && resources > 0)
        {
            // Works in the point's local space so the footprint test follows its rotation. size.x
            // bounds local x and size.y bounds local z as half-extents, with strict comparisons,
            // so a point on the edge is outside.
            Vector3 local = goTransform.InverseTransformPoint(point);
            return Mathf.Abs(local.x) < size.x / 2 && Mathf.Abs(local.z) < size.y / 2;
        }
        return false;
    }
    public int Extract(int value)
    {
        // Returns the amount actually taken. Any request of at least the remaining amount empties
        // the point and raises onResourcesFinished: with 30 left, Extract(50) and Extract(30) both
        // return 30 and fire the event, and at 0 left it fires again and returns 0.
        if (value < resources)
        {
            resources -= value;
            return value;
        }
        else
        {
            value = resources;
            resources = 0;
            if (onResourcesFinished != null)
            {
                onResourcesFinished(this);
            }
            return value;
        }
    }

    public void SaveCache()
    {
        PlayerPrefs.SetInt(RESOURCES_KEY, cachedResources);
        PlayerPrefs.SetInt(BUILDING_KEY, cachedBuilding);
    }
    public void SaveInCache()
    {
        cachedResources = resources;
        // Stored as 1 when a construction or tower is attached, else 0.
        cachedBuilding = (construction != null || tower != null) ? 1 : 0;
    }
    public void Load()
    {
        // The current value is the default, so a missing key leaves resources unchanged.
        resources = PlayerPrefs.GetInt(RESOURCES_KEY, resources);
        if (resources == 0)
        {
            // An empty point with no saved building frees its footprint and hides its puddle; one
            // with a saved building keeps both.
            bool building = PlayerPrefs.GetInt(BUILDING_KEY, 0) > 0;
            if (!building)
            {
                buildingGrid.SetRange(position, size, false);
                SetPuddleVisibility(false);
            }
        }
    }
    void SetPuddleVisibility(bool value)
    {
        puddleRenderer.enabled = value;
        miniMapPuddleRenderer.enabled = value;
    }

    void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.blue;
        Gizmos.DrawWireCube(position, new Vector3(size.x, 0, size.y));
        Vector3 cachedPosition = position;
        // Snaps the point to a 0.5-unit grid with y set to 0. The int cast truncates toward zero,
        // so x = 3.7 becomes 3.5 and x = -3.7 becomes -3.5.
        int xIndex = (int)(cachedPosition.x / 0.5f);
        int zIndex = (int)(cachedPosition.z / 0.5f);
        position = new Vector3(xIndex * 0.5f, 0, zIndex * 0.5f);
    }
}
