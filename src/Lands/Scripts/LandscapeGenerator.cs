/*
 * Produces a width × height height map by recursive midpoint displacement. Each cell is split into
 * quarters. The centre gets the corner average plus a random offset that shrinks with cell size,
 * and each edge gets the average of its two corners. A cell under one unit in both directions
 * writes its corner average and widens the tracked bounds.
 */
using UnityEngine;
using Random = UnityEngine.Random;

public class LandscapeGenerator : MonoBehaviour {

  private const float QUAD = 0.25f;
  private const float HALF = 0.5f;
  
  public bool flat;
  public float grainRatio = 8f;

  private int width;
  private int height;
    
  public float minHeigth { get; private set; }
  public float maxHeight { get; private set; }

  private float[] heightMap;
  public float[] Generate(int width, int height) {
    this.width  = width;
    this.height = height;    
    heightMap = new float[width * height];
    
    // The bounds start inverted (min 1, max 0), so the leaf values widen them.
    minHeigth = 1f;
    maxHeight = 0f;

    float c1 = Random.value;
    float c2 = Random.value;
    float c3 = Random.value;
    float c4 = Random.value;

    Divide(0, 0, width, height, c1, c2, c3, c4);
    return heightMap;
  }
  
  private float Displace(float value) {
    // The offset is at most half of value, scaled by grainRatio over (width + height). At the top
    // of a 64×64 map value is 64, giving up to ±0.5 × 64 / 128 × 8 = ±2.
    return (Random.Range(-HALF, HALF) * value / (width + height)) * grainRatio;
  }

  private void Divide(float x, float y, float w, float h, float c1, float c2, float c3, float c4) {
    float newWidth  = w * HALF;
    float newHeight = h * HALF;

    if (w < 1 && h < 1)
    {
      float value = (c1 + c2 + c3 + c4) * QUAD;
    
      if (value > maxHeight) maxHeight = value;
      if (value < minHeigth) minHeigth = value;
      
      heightMap[(int)x + (int)y * width] = value;
    }
    else {
      float middle   = (c1 + c2 + c3 + c4) * QUAD + Displace(newWidth + newHeight);
      float edge1    = (c1 + c2) * HALF;
      float edge2    = (c2 + c3) * HALF;
      float edge3    = (c3 + c4) * HALF;
      float edge4    = (c4 + c1) * HALF;
      //Make sure that the middle value is in the correct z-range.
      if (!flat) { middle = Mathf.Clamp01(middle); }

      //Do the operation over again for each of the four new grids. 
      Divide(x        , y         , newWidth, newHeight, c1   , edge1, middle, edge4);
      Divide(x+newWidth, y         , newWidth, newHeight, edge1, c2   , edge2 , middle);
      Divide(x+newWidth, y+newHeight, newWidth, newHeight, middle, edge2, c3   , edge3 );
      Divide(x        , y+newHeight, newWidth, newHeight, edge4, middle, edge3, c4   );
    }
  }
}
