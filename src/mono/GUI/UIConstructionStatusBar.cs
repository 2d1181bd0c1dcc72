/*
 * Status bar placed over a construction's pivot; disable deactivates the whole object.
 */
using UnityEngine;

public class UIConstructionStatusBar : UIStatusBar {
	
	public UIElement statusBar;

	public Construction construction;

	public bool disable {
		set {
			gameObject.SetActive (!value);
		}
	}

	public override Vector3 GetWorldLocation ()
	{
	
		return construction.pivot;
	}

	public void SetConstruction (Construction construction, float offset = 0f)
	{
	
		this.construction = construction;

		// The offset is added to the current local position rather than assigned to it.
		statusBar.localPosition += Vector3.up * offset;
	}
}
