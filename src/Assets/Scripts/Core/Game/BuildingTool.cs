/*
 * Holds the scene's construction list, found through a cached static lookup, and returns an entry
 * by index, or null when the index is out of range.
 */
using UnityEngine;

public class BuildingTool : MonoBehaviour {
    public Construction[] constructions;

    public int constructionsCount => constructions.Length;

    private static BuildingTool toolReference;

    public static BuildingTool Find() {
        if (toolReference == null) {
            toolReference = (BuildingTool) FindObjectOfType(typeof(BuildingTool));
        }
        return toolReference;
    }

    public Construction GetConstructionByIndex(int index) {
        return index >= 0 && index < constructionsCount ? constructions[index] : null;
    }
}
