/*
 * Ground under a building. While enabled, it marks its size on the BuildingGrid and registers as a
 * fog dispeller with the minimap and the fog of war, and Remove undoes all of that. Instances come
 * from SceneResources.Pop and go back through Push, so OnEnable runs again on each reuse.
 */
using UnityEngine;

public class Platform : DefaultFogDispeller, MiniMapFogDispeller
{
    public Vector2 size;

    protected MiniMapController miniMapController;
    protected BuildingGrid buildingGrid;

    #region UnityMethods
    private void OnEnable()
    {
        // A zero size skips the grid, both here and in Remove. Remove relies on buildingGrid
        // having been found by this branch.
        if (size != Vector2.zero)
        {
            if (buildingGrid == null)
            {
                buildingGrid = BuildingGrid.Find();
            }
            buildingGrid.SetRange(position, size, true);
        }

        if (miniMapController == null)
        {
            miniMapController = MiniMapController.Find();
        }
        miniMapController.AddFogDispeller(this);

        fogOfWar.AddDispeller(this);
    }
    #endregion

    #region Methods
    public Platform Instantiate(Vector3 position, Quaternion rotation)
    {
        GameObject gameObject = SceneResources.Pop(this.gameObject, position, rotation);
        gameObject.gameObject.SetActive(true);
        return gameObject.GetComponent<Platform>();
    }

    public void Remove(bool disable = true)
    {
        if (size != Vector2.zero)
        {
            buildingGrid.SetRange(position, size, false);
        }
        if (disable)
        {
            gameObject.SetActive(false);
            SceneResources.Push(gameObject);
        }

        miniMapController.RemoveFogDispeller(this);
        fogOfWar.RemoveDispeller(this);
    }

    private void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.blue;
        Gizmos.DrawWireCube(position, new Vector3(size.x, 0, size.y));
    }
    #endregion
}
