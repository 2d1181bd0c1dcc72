/*
 * A screen that the controller can hold as current. Show hides the previous current screen and
 * takes its place, then calls ViewWillAppear before becoming visible, ViewDidAppear after, and
 * raises onShowed. Close clears current only if it is this screen. Both need a UIController in the
 * scene.
 */
using UnityEngine;

public class UIScreen : UIContainer
{
	public event System.Action<UIScreen> onShowed;
	public event System.Action<UIScreen> onClosed;

	public bool isFocused {
		get; set;
	}

	public void Show ()
	{
		UIController controller = UIController.Find ();

		if (controller.current != null && controller.current != this) {

			controller.current.show = false;
		}

		controller.current = this;

		isFocused = false;

		ViewWillAppear ();

		show = true;

		ViewDidAppear ();

		if (onShowed != null) {

			onShowed (this);
		}
	}

	public void Close ()
	{
		UIController controller = UIController.Find ();

		if (controller.current == this) {

			controller.current = null;
		}

		show = false;

		if (onClosed != null) {

			onClosed (this);
		}
	}

	public virtual void ViewWillAppear ()
	{
	}

	public virtual void ViewDidAppear ()
	{
	}
}
