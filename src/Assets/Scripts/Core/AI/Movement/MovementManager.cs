/*
 * Hands out per-name avoidance priority offsets that cycle below rangePerID, and exposes the
 * scene's instance through a cached static lookup.
 */
using UnityEngine;
using System.Collections.Generic;

public class MovementManager : MonoBehaviour {
    public const int NAV_MASK = ~(1 << 2);

    public int rangePerID = 10;
    
    private static MovementManager managerReference;

    private Dictionary<string, int> avoidanceMapper = new Dictionary<string, int>();

    public static MovementManager Find() {
        if (managerReference == null) {
            managerReference = (MovementManager) Object.FindObjectOfType(typeof(MovementManager));
        }
        return managerReference;
    }

    /// <summary>
    /// The first request for an id returns 0; later requests return the stored value and advance it
    /// modulo rangePerID, so with 10 the sequence is 0, 1, ..., 9, 0.
    /// </summary>
    public int GetAvoidancePriorityOffset(string id) {
        if (avoidanceMapper.ContainsKey(id)) {
            int result = avoidanceMapper[id];
            avoidanceMapper[id] = (result + 1) % rangePerID; 
            return result;
        }
        avoidanceMapper.Add(id, 1);
        return 0;
    }
}
