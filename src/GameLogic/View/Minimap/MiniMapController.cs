/*
 * Draws minimap fog as an Alpha8 mask texture that starts fully white, with circular holes cut by
 * registered MiniMapFogDispeller objects. Adding or removing a dispeller repaints only the square
 * of pixels around it. Each pixel there is recomputed from every registered dispeller, so
 * overlapping holes survive a removal. World x and z map onto the texture across a square of
 * areaSize centred on the origin, with texture y growing toward negative world z.
 */
using System.Collections.Generic;
using UnityEngine;

public class MiniMapController : MonoBehaviour
{
    /// <summary>
    /// Multiplier that turns a radius in pixels into the repainted block's full side length.
    /// </summary>
    const int BLOCK_SIZE_OFFSET = 2;
    public Renderer fogRenderer;
    public int fogTextureSize = 512;
    public int fogFadePixels = 2;
    public float areaSize = 400;
    public Texture2D fogTexture;
    private Material material;
    private static MiniMapController controllerReference;
    private List<MiniMapFogDispeller> dispellers = new List<MiniMapFogDispeller>();

    public static MiniMapController Find()
    {
        if (controllerReference == null)
        {
            controllerReference = (MiniMapController)FindObjectOfType(typeof(MiniMapController));
        }
        return controllerReference;
    }

    void Awake()
    {
        // Every pixel starts white, so fog covers the whole map until a dispeller is added.
        Color[] pixels = new Color[fogTextureSize * fogTextureSize];
        for (int i = 0; i < pixels.Length; i++)
        {
            pixels[i] = Color.white;
        }

        fogTexture = new Texture2D(fogTextureSize, fogTextureSize, TextureFormat.Alpha8, false);
        fogTexture.SetPixels(pixels);
        fogTexture.Apply();

        // The mask is set on this renderer's own material and assigned back to it.
        material = fogRenderer.material;
        material.SetTexture("_MaskText", fogTexture);
        fogRenderer.material = material;
    }

    public void AddFogDispeller(MiniMapFogDispeller fogDispeller)
    {
        dispellers.Add(fogDispeller);
        UpdateBlock(fogDispeller.GetPosition(), fogDispeller.GetRange());
    }
    public void RemoveFogDispeller(MiniMapFogDispeller fogDispeller)
    {
        dispellers.Remove(fogDispeller);
        // Repainting after removal restores fog unless another dispeller still covers the area.
        UpdateBlock(fogDispeller.GetPosition(), fogDispeller.GetRange());
    }

    void UpdateBlock(Vector3 point, float range)
    {
        Vector2 textureCoordinates = GetTexturePointFromWorld(point);
        // Side of the repainted square in pixels: with areaSize 400, fogTextureSize 512, range 20
        // and fogFadePixels 2 it is (round(25.6) + 2) * 2 = 56.
        int blockSize = (WorldSizeToTexture(range) + fogFadePixels) * BLOCK_SIZE_OFFSET;
        int x = (int)Mathf.Clamp(textureCoordinates.x - (float)blockSize / 2, 0, fogTextureSize - 1);
        int y = (int)Mathf.Clamp(textureCoordinates.y - (float)blockSize / 2, 0, fogTextureSize - 1);
        // Width shrinks by the part of the square past either texture edge. A point at world x =
        // -200 maps to pixel 0, so x clamps to 0 and w = 56 - 28 = 28.
        int w = blockSize + Mathf.Min((int)textureCoordinates.x - blockSize / 2, 0) - Mathf.Max((int)textureCoordinates.x + blockSize / 2 - fogTextureSize, 0);
        int h = blockSize + Mathf.Min((int)textureCoordinates.y - blockSize / 2, 0) - Mathf.Max((int)textureCoordinates.y + blockSize / 2 - fogTextureSize, 0);
        if (w <= 0 || h <= 0) return;
        Color[] pixels = new Color[w * h];
        // Fade band width in world units; with the values above it is 2 / 512 * 400 = 1.5625.
        float fadePixelsLength = TextureSizeToWorld(fogFadePixels);
        for (int j = 0; j < h; j++)
        {
            for (int i = 0; i < w; i++)
            {
                Vector3 worldLocation = GetWorldPointFromTexture(x + i, y + j);
                Color color = Color.white;
                for (int k = 0; k < dispellers.Count; k++)
                {
                    MiniMapFogDispeller dispeller = dispellers[k];
                    Vector3 dispellerPosition = dispeller.GetPosition();
                    float dispellerRange = dispeller.GetRange();
                    // Inside a dispeller's range the pixel is fully clear. Within the fade band
                    // its alpha ramps from 0 at the range to 1 at the band's outer edge. The
                    // minimum over all dispellers is kept, so a clear pixel stays clear.
                    if (Utils.IsQuadRangeLow(worldLocation, dispellerPosition, dispellerRange + fadePixelsLength))
                    {
                        if (Utils.IsRangeLow(dispellerPosition, worldLocation, dispellerRange))
                        {
                            color.a = 0;
                        }
                        else if (Utils.IsRangeLow(dispellerPosition, worldLocation, dispellerRange + fadePixelsLength))
                        {
                            float distance = Vector3.Distance(dispellerPosition, worldLocation);
                            color.a = Mathf.Min(color.a, (distance - dispellerRange) / fadePixelsLength);
                        }
                    }
                }
                pixels[j * w + i] = color;
            }
        }

        fogTexture.SetPixels(x, y, w, h, pixels);
        fogTexture.Apply();
    }

    int WorldSizeToTexture(float value)
    {
        return Mathf.RoundToInt(value / areaSize * fogTextureSize);
    }
    float TextureSizeToWorld(int value)
    {
        return (float)value / fogTextureSize * areaSize;
    }

    Vector3 GetWorldPointFromTexture(int x, int y)
    {
        Vector3 location = Vector3.zero;
        // Inverse of GetTexturePointFromWorld: texture x spans world x from -areaSize/2 to
        // +areaSize/2, and texture y starts at world z = +areaSize/2 and runs downward.
        location.x = (float)x / fogTextureSize * areaSize - areaSize / 2;
        location.z = areaSize / 2 - (float)y / fogTextureSize * areaSize;
        return location;
    }
    Vector2 GetTexturePointFromWorld(Vector3 point)
    {
        Vector2 location = Vector2.zero;
        // The world origin maps to the texture centre; with the defaults, world (0, 0, 0) gives
        // pixel (256, 256).
        location.x = Mathf.RoundToInt((areaSize / 2 + point.x) / areaSize * fogTextureSize);
        location.y = Mathf.RoundToInt((areaSize / 2 - point.z) / areaSize * fogTextureSize);
        return location;
    }
}
