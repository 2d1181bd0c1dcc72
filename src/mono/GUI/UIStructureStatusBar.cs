/*
 * Status bar placed over a structure's pivot that can also play a repair animation, if one is
 * assigned.
 */
using UnityEngine;

public class UIStructureStatusBar : UIStatusBar {
	
	public UIElement statusBar;
	public UIRepairAnimation repairAnimation;

	public Structure structure;

	public bool disable {
		set {
			gameObject.SetActive (!value);
		}
	}

	public override Vector3 GetWorldLocation ()
	{
	
		return structure.pivot;
	}

	public void SetStructure (Structure structure, float offset = 0f)
	{
	
		this.structure = structure;

		statusBar.localPosition += Vector3.up * offset;

		// A newly assigned structure always starts with the repair animation turned off.
		SetRepairAction (false);
	}

	public void SetRepairAction (bool value)
	{

		// Does nothing when no repair animation is assigned.
		if (repairAnimation != null) {

			repairAnimation.Play (value);
		}
	}
}
