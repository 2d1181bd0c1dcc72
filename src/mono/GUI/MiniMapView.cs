/*
 * Touch area for the minimap. It accepts rays that fall inside a rectangle of the given size
 * centered on its position, and reports each tap as a normalized point.
 */
using UnityEngine;

public class MiniMapView : UIContainer, UIEventListener {
	
	public Vector2 size;

	public event System.Action<MiniMapView, Vector3> onTap;

	private Rect bound {
		get {

			Vector3 position = this.position;
		
			return new Rect (position.x - size.x / 2.0f, position.y - size.y / 2.0f, size.x, size.y);
		}
	}

	private void OnDrawGizmos ()
	{

		if (show) {
		
			Gizmos.color = Color.blue;

			Gizmos.DrawWireCube (position, new Vector3 (size.x, size.y, 0.0f));
		}
	}
	
	public int order {
		get {
			return depth;
		}
	}

	public bool Contains (Ray ray)
	{
	
		return show && bound.Contains (ray.origin);
	}

	public bool SetEvent (UITouch touch)
	{
	
		switch (touch.phase) {
		
			case TouchPhase.Began: { 

				if (onTap != null) {
				
					Vector3 pivot = uiTransform.InverseTransformPoint (touch.ray.origin);
				
					// Scales the local point to the range -1..1 across each half size: a size of
					// 200x100 with a local point of (50, -25) gives (0.5, -0.5).
					pivot.x /= size.x / 2.0f;
					pivot.y /= size.y / 2.0f;
				
					onTap (this, pivot);
				}

			} break;

			default: { } break;
		}

		// Every touch is reported as handled, whatever its phase.
		return true;
	}
}
