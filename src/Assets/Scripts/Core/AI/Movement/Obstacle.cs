/*
 * Registers an obstacle's footprint with the building grid, and enables its NavMeshObstacle once
 * its position is visible on the visibility map, either at Start or later through the observer
 * callback.
 */
using UnityEngine;

public class Obstacle : AObject, VisibilityMapObserver {
    public NavMeshObstacle navMeshObstacle;
    public Vector2 size = new Vector2(1.5f, 1.5f);

    private void Start() {
        BuildingGrid grid = BuildingGrid.Find();
        if (grid != null) {
            grid.SetRange(position, size, true);
        }

        VisibilityMap visibilityMap = VisibilityMap.Find();
        if (visibilityMap.CheckVisibility(position)) {
            navMeshObstacle.enabled = true;
        }
        else {
            navMeshObstacle.enabled = false;
            visibilityMap.AddObserver(this, position);
        }
    }

    /// <summary>
    /// Only ever enables; a false update leaves the obstacle as it is.
    /// </summary>
    public void OnVisibilityUpdated(bool value) {
        if (value) {
            navMeshObstacle.enabled = true;
        }
    }

    private void OnDrawGizmosSelected() {
        Gizmos.color = Color.blue;
        Gizmos.DrawWireCube(position, new Vector3(size.x, 0, size.y));

        Vector3 point = position;
        // Snaps the object to a 0.5-unit grid at y 0 while it is selected in the editor; the int
        // cast truncates toward zero, so 1.3 becomes 1.0 and -1.3 becomes -1.0.
        int x = (int)(point.x / 0.5f);
        int z = (int)(point.z / 0.5f);
        position = new Vector3(x * 0.5f, 0f, z * 0.5f);
    }
}
