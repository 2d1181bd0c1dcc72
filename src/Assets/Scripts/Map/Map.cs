/*
 * Builds the scene's map through the assigned generator and then raises onInitCompleted. Init
 * creates a fresh layout and stores it, while Load rebuilds a stored layout. Resource points are
 * read from the generator's list, so lookups and cache saves see points only after Init or Load
 * has filled it.
 */
using System.Collections.Generic;
using UnityEngine;

public class Map : MonoBehaviour {
  
  private static Map mapReference;
  
	public MapGenerator   mapGenerator;
  
  public int            mapRadius       = 10;
  public int            resourcesRadius = 5;
  public float          resourcesRate   = 0.3f;

  public List<ResourcesPoint> resourcesPoints { get { return mapGenerator.resourcesPoints; } }  

  /// <summary>
  /// Searches the scene only while the cached reference compares equal to null, and otherwise
  /// returns the cached instance.
  /// </summary>
  public static Map Find() {
    if (mapReference == null) {
      mapReference = (Map) FindObjectOfType(typeof(Map));
    }
    return mapReference;
  }

  public event System.Action<Map> onInitCompleted;
  
  public void Init() {
    mapGenerator.Generate(mapRadius, resourcesRadius, resourcesRate);
    mapGenerator.Save();
    if (onInitCompleted != null) onInitCompleted(this);
  }
  
  public void Load() {
    mapGenerator.Load(mapRadius);
    for (int i = 0; i < resourcesPoints.Count; i++) {
      resourcesPoints[i].Load();
    }
    if (onInitCompleted != null) onInitCompleted(this);
  }
  
  /// <summary>
  /// Linear scan that compares squared distances, which is enough for ordering and avoids a square
  /// root. Points whose resources are 0 or less are skipped, null is returned when none qualify,
  /// and a tie keeps the earlier point because the comparison is strict.
  /// </summary>
  public ResourcesPoint GetClosestResorcesPointTo(Vector3 point) {
    ResourcesPoint resourcesPoint = null;
    float distance = float.PositiveInfinity;
    for (int i = 0; i < resourcesPoints.Count; i++) {
      ResourcesPoint resourcesPointBuf = resourcesPoints[i];
      if (resourcesPointBuf.resources > 0) {
        float distanceBuf = (point - resourcesPointBuf.position).sqrMagnitude;
        if (distanceBuf < distance) {
          distance = distanceBuf;
          resourcesPoint = resourcesPointBuf;
        }
      }
    }
    return resourcesPoint;
  }
  
  /// <summary>
  /// SaveInCache and SaveCache only forward to every resource point in order.
  /// </summary>
  public void SaveInCache() {
    for (int i = 0; i < resourcesPoints.Count; i++) {
      resourcesPoints[i].SaveInCache();
    } 
  }

  public void SaveCache() {
    for (int i = 0; i < resourcesPoints.Count; i++) {
      resourcesPoints[i].SaveCache();
    }
  }
}
