using UnityEngine;

/// <summary>
/// The base of the UI elements. Its depth is what UIButton reports as its order for touch priority.
/// </summary>
public class UIElement : AObject
{
	public int depth;

	public Transform uiTransform {
		get {
			return goTransform;
		}
	}
}
