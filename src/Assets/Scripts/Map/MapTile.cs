using UnityEngine;

public class MapTile : AObject {
  private const float SIZE  = 10f;
  
  [SerializeField]
  public int id;
  [SerializeField]
  public Vector3[] resourcesPoints;
  
  public Vector3 randomResourcesPoint { get { return resourcesPoints.Length > 0 ? position + resourcesPoints[Random.Range(0, resourcesPoints.Length)] : position; } }
  
  public MapTile Instantiate(Vector3 position) {
    MapTile result = (MapTile)Instantiate(this, position, Quaternion.identity);
    result.name    = name;
    return result;
  }

  public void Init(int id) {
    this.id = id;
  }

  public void AddResourcePoint(ResourcesPoint resourcesPoint) {
    resourcesPoint.parent = goTransform;
    resourcesPoint.Init(id);
  }
  
  public bool Contains(Vector3 point) {
    Vector3 local = goTransform.InverseTransformPoint(point);
    return local.x > -SIZE && local.x < SIZE && local.z > -SIZE && local.z < SIZE;
  }
  
  #if UNITY_EDITOR
  private void OnDrawGizmosSelected() {
    if (resourcesPoints != null) {
      Gizmos.color = Color.yellow;
      for (int i = 0; i < resourcesPoints.Length; i++) {
        Gizmos.DrawSphere(position + resourcesPoints[i], 0.5f);
      }
    }
  }
  #endif
}
