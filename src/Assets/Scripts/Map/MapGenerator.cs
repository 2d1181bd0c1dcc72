/*
 * Builds a square grid of tile instances centred on this object, places resource points on square
 * rings around the centre tile, and stores or restores that layout with PlayerPrefsX. Generate
 * fills tilesMap row by row and then places points ring by ring. Save records each tile's prefab
 * index and each point's id, and Load rebuilds from those arrays for a given radius. GetTile
 * relies on the rows and cols that Generate or Load sets, so ring lookups only work after one of
 * those has run.
 */
using System.Collections.Generic;
using UnityEngine;

public class MapGenerator : AObject {
	public MapTile                    startTilePrefab;
  public ResourcesPoint             resourcesPointPrefab;
	public List<MapTile>              tilesPrefabs;
  public List<ResourcesPoint>       resourcesPoints;
	public MapTile[]                  tilesMap;
	
  private int rows;
  private int cols;
  
	public float tileSize = 20f;
  
  /// <summary>
  /// The keys include Scenario.session, so each session keeps its own stored layout.
  /// </summary>
  private static string TILES_MAP      { get { return string.Format("scenario.{0}.map.tiles",     Scenario.session); } }
  private static string RESOURCES_MAP  { get { return string.Format("scenario.{0}.map.resources", Scenario.session); } }
  
  public void Generate(int mapRadius, int resourcesRadius, float resourcesRate) {
    List<MapTile> tilesBuffer = new List<MapTile>();

		// basePoint is the grid's corner. With mapRadius 10 and tileSize 20 it sits 200 units back
		// on x and z, so the centre cell (10,10) lands on this object's position.
		Vector3       basePoint = position - new Vector3(tileSize, 0f, tileSize) * mapRadius;
		int           size      = mapRadius * 2 + 1;
		rows                    = size;
		cols                    = size;
		tilesMap                = new MapTile[rows * cols];
    for (int i = 0; i < tilesMap.Length; i++) {
      int y          = i / size;
      int x          = i - y * size;
      // The centre cell always gets the start tile instead of a random prefab.
      if (x == mapRadius && y == mapRadius) {
				MapTile tile = startTilePrefab.Instantiate(basePoint + Vector3.right * x * tileSize + Vector3.forward * y * tileSize);
				tile.parent  = goTransform;
				tile.Init(i);
				tilesMap[i] = tile;
      } else {
        // Prefabs are drawn without replacement and the buffer is refilled once it is empty, so
        // each prefab is used once before any prefab repeats.
        if (tilesBuffer.Count == 0) { tilesBuffer.AddRange(tilesPrefabs); }
				MapTile reference   = tilesBuffer[Random.Range(0, tilesBuffer.Count)];
				MapTile tile        = reference.Instantiate(basePoint + Vector3.right * x * tileSize + Vector3.forward * y * tileSize);
				tile.parent         = goTransform;
				tile.Init(i);
				tilesMap[i]         = tile;
        tilesBuffer.Remove(reference);
			}
		}
    
    for (int i = 1; i <= resourcesRadius; i++) {
      List<MapTile> tilesOnEdge = GetTilesOnEdge(i, mapRadius, mapRadius);
      // For ring radius 2 there are 16 edge tiles. A rate of 0.3 gives count 4 and step 4, which
      // spreads the points evenly from a random start, each shifted by -1, 0 or +1.
      int count = (int)(tilesOnEdge.Count * resourcesRate);
      int step = count > 0 ? tilesOnEdge.Count / count : 0;
      int firstOffset = Random.Range(0, tilesOnEdge.Count);
      for (int j = 0; j < count; j++) {
        int index = firstOffset + j * step + Random.Range(-1, 2);
        // Only firstOffset 0 with j 0 and a jitter of -1 goes negative, and that wraps to the last
        // tile. The modulo below wraps indexes past the end.
        if (index < 0) { index = tilesOnEdge.Count + index; }
        MapTile tile = tilesOnEdge[index % tilesOnEdge.Count];
        
        ResourcesPoint resourcesPoint = resourcesPointPrefab.Instantiate(tile.randomResourcesPoint);
        tile.AddResourcePoint(resourcesPoint);
        resourcesPoints.Add(resourcesPoint);
      }
    }
  }
  
  /// <summary>
  /// Collects the ring at the given Chebyshev distance from the offset as four runs (5, 4, 4 and 3
  /// tiles for radius 2), so no corner is taken twice. GetTile drops cells that fall outside the
  /// grid.
  /// </summary>
  private List<MapTile> GetTilesOnEdge(int radius, int offsetX = 0, int offsetY = 0) {
    List<MapTile> tilesOnEdge = new List<MapTile>();
    
    int size  = radius * 2 + 1;
    int xVal  = offsetX - radius;
    int yVal  = offsetY - radius;

    tilesOnEdge.AddRange(GetLine(xVal             , yVal             , 1, 0 , size));
    tilesOnEdge.AddRange(GetLine(xVal + size - 1  , yVal + 1         , 0, 1 , size - 1));
    tilesOnEdge.AddRange(GetLine(xVal + size - 2  , yVal + size - 1  , -1, 0, size - 1));
    tilesOnEdge.AddRange(GetLine(xVal             , yVal + size - 2  , 0, -1, size - 2));

    return tilesOnEdge;
  }
  
  private List<MapTile> GetLine(int startX, int startY, int directionX, int directionY, int length) {
    List<MapTile> result = new List<MapTile>();
    for (int i = 0; i < length; i++) {
      MapTile tile = GetTile(startX + directionX * i, startY + directionY * i);
      if (tile != null) { result.Add(tile); }
    }
    return result;
  }  

  private MapTile GetTile(int x, int y) {
    // Row-major indexing matches the i / size split used when filling tilesMap, and out-of-range
    // coordinates give null.
    return x >= 0 && x < cols && y >= 0 && y < rows ? tilesMap[y * cols + x] : null;
  }
  
  public void Save() {
    int[] tiles = new int[tilesMap.Length];
    for (int i = 0; i < tilesMap.Length; i++) {
      // Stores the matching prefab's list index, or -1 when no prefab name matches. Load never
      // reads the centre slot.
      tiles[i] = GetTileIndexByName(tilesMap[i].name);
    }
    
    int[] resources = new int[resourcesPoints.Count];
    for (int i = 0; i < resourcesPoints.Count; i++) {
      // Load uses each saved id as an index into tilesMap.
      resources[i] = resourcesPoints[i].id;
    }
    
    PlayerPrefsX.SetIntArray(TILES_MAP,     tiles);
    PlayerPrefsX.SetIntArray(RESOURCES_MAP, resources); 
  }
  
  public void Load (int mapRadius) {
    Vector3       basePoint = position - new Vector3(tileSize, 0f, tileSize) * mapRadius;
    int           size      = mapRadius * 2 + 1;
    rows                    = size;
    cols                    = size;
    
    int[] tiles       = PlayerPrefsX.GetIntArray(TILES_MAP);
    int[] resources   = PlayerPrefsX.GetIntArray(RESOURCES_MAP);
    
		tilesMap                = new MapTile[rows * cols];
    for (int i = 0; i < tilesMap.Length; i++) {
      int y          = i / size;
      int x          = i - y * size;
      if (x == mapRadius && y == mapRadius) {
				MapTile tile = startTilePrefab.Instantiate(basePoint + Vector3.right * x * tileSize + Vector3.forward * y * tileSize);
				tile.parent  = goTransform;
				tile.Init(i);
				tilesMap[i] = tile;
      } else {
        // Indexes the saved array with the same i, so mapRadius must match the value used when the
        // layout was saved.
        MapTile reference   = tilesPrefabs[tiles[i]];
				MapTile tile        = reference.Instantiate(basePoint + Vector3.right * x * tileSize + Vector3.forward * y * tileSize);
				tile.parent         = goTransform;
				tile.Init(i);
				tilesMap[i]         = tile;
			}
		}
    
    // Each saved entry re-creates one resource point on that tile, at the position given by the
    // tile's randomResourcesPoint.
    for (int i = 0; i < resources.Length; i++) {
      MapTile tile = tilesMap[resources[i]];
      ResourcesPoint resourcesPoint = resourcesPointPrefab.Instantiate(tile.randomResourcesPoint);
      tile.AddResourcePoint(resourcesPoint);
      resourcesPoints.Add(resourcesPoint);      
    }
  }
  
  private int GetTileIndexByName(string tileName) {
    for (int i = 0; i < tilesPrefabs.Count; i++) {
      if (tilesPrefabs[i].name == tileName) { return i; }
    }
    return -1;
  }
}
