/*
 * A tappable element that adds itself to the scene's element controller at most once and removes
 * itself again.
 */
using UnityEngine;

public class InteractiveElement : AObject
{
	public float bound = 1f;
	public int priority;
	public bool disable;

	private bool registered;

	public virtual Vector3 pivot {
		get { return position; }
	}

	public void RegisterElement()
	{
		InteractiveElementController controller = InteractiveElementController.Find();
		if (!registered && controller != null) {
			controller.AddElement(this);
			registered = true;
		}
	}

	public void UnregisterElement()
	{
		InteractiveElementController controller = InteractiveElementController.Find();
		if (registered && controller != null) {
			controller.RemoveElement(this);
		}
		// The flag is cleared even when no controller is found, so a later RegisterElement can add
		// the element again.
		registered = false;
	}
}
