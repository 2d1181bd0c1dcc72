/*
 * Exposes a FogOfWar reference that is set in the Unity inspector.
 */
using UnityEngine;

public class MonoDemo : MonoBehaviour
{
	public FogOfWar fogOfWar;
}
