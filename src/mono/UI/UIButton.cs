/*
 * A rectangular touch target centred on its position. The controller tests it with Contains and
 * then passes it each phase of the touch it claimed: Began raises onFocused, and Ended raises
 * onClicked only if the touch is still inside the button.
 */
using UnityEngine;

public class UIButton : UIElement, UIEventListener
{
	public Vector2 size = new Vector2 (128.0f, 64.0f);
	public bool disable;
	public UIView view;

	public event System.Action<UIButton> onClicked;
	public event System.Action<UIButton> onFocused;

	/// <summary>
	/// The ray's z is ignored. For example, position (100, 50) with size 128×64 gives a rect from
	/// (36, 18) to (164, 82).
	/// </summary>
	private Rect bound {
		get {
			Vector3 position = this.position;

			return new Rect (position.x - size.x / 2.0f, position.y - size.y / 2.0f, size.x, size.y);
		}
	}

	public int order {
		get {
			return depth;
		}
	}

	public bool Contains (Ray ray)
	{
		return show && !disable && bound.Contains (ray.origin);
	}

	public bool SetEvent (UITouch touch)
	{
		switch (touch.phase) {

			case TouchPhase.Began: {

				if (onFocused != null) {

					onFocused (this);
				}

			} break;

			case TouchPhase.Ended: {

				if (Contains (touch.ray) && onClicked != null) {

					onClicked (this);
				}

			} break;

			default: { } break;
		}

		// Returning true for every phase lets the controller hand this button the finger once
		// Contains has accepted it.
		return true;
	}
}
