/*
 * Floating dialog tied to one structure at a time, whose destroy, repair and upgrade buttons raise
 * events that carry that structure. Show(structure) unsubscribes from the previous structure,
 * subscribes to the new one's destruction and status updates, and sets the button states, while
 * Hide undoes this. The children are visible only while the dialog is shown and a structure is
 * set, and the dialog follows the structure's pivot when the dynamic camera moves.
 */
using UnityEngine;

public class StructureDialog : UILayer {

	const int AMMO_ICON = 0;
	const int RESOURCES_ICON = 1;

	public UIButton destroyButton;
	public UIButton repairButton;
	public UIButton upgradeButton;

	public UIStatusBar statusBar;

	public Camera gameCamera;
	public Camera uiCamera;

	private Structure structure;

	public event System.Action<StructureDialog, Structure> onDestroyClicked;
	public event System.Action<StructureDialog, Structure> onRepairClicked;
	public event System.Action<StructureDialog, Structure> onUpgradeClicked;

	public override bool show {
		get {
			return base.show;
		}
		set {

			// Switches the object between layers 30 and 31, and shows the children only if a
			// structure is attached.
			gameObject.layer = value ? 30 : 31;

			SetVisibility (value && structure != null);
		}
	}

	void Start ()
	{
	
		gameCamera = Camera.main;

		DynamicCamera dynamicCamera = DynamicCamera.Find ();

		// The dynamic camera is optional here; without it the dialog keeps its last position.
		if (dynamicCamera != null) {

			dynamicCamera.onPositionUpdated += OnDynamicCameraPositionUpdated;
		}

		repairButton.onClicked += (UIButton a) => {
		
			if (onRepairClicked != null) {
			
				onRepairClicked (this, structure);
			}
		};
	
		upgradeButton.onClicked += (UIButton a) => {
		
			if (onUpgradeClicked != null) {
			
				onUpgradeClicked (this, structure);
			}
		};

		destroyButton.onClicked += (UIButton a) => {

			if (onDestroyClicked != null) {
			
				onDestroyClicked (this, structure);
			}
		};
	}

	public void Show (Structure structure)
	{
	
		// Hide runs first so that the handlers on a previously shown structure are removed before
		// the new structure is wired up.
		Hide ();

		this.structure = structure;
	
		structure.onDestroyed		+= OnStructureDestroyed;
		structure.onStatusUpdated	+= OnStructureStatusUpdated;

		SetStructureStatus (structure);

		// Upgrade is always disabled. Destroy and repair follow the structure's flags, and repair
		// is refreshed on each status update.
		upgradeButton.disable	= true;
		destroyButton.disable	= !structure.destroyable;
		repairButton.disable	= !structure.repairable;

		if (show) {
		
			SetVisibility (true);

			UpdateLocation (structure.pivot);
		}
	}

	private void OnStructureStatusUpdated (Structure structure)
	{

		repairButton.disable = !structure.repairable;

		SetStructureStatus (structure);
	}

	private void OnStructureDestroyed (Target target)
	{
	
		// A destroyed structure closes the dialog and clears the reference to it.
		Hide ();
	}

	public void Hide ()
	{
	
		if (structure != null) {

			structure.onDestroyed	-= OnStructureDestroyed;
			structure.onStatusUpdated -= OnStructureStatusUpdated;
		}

		structure = null;

		SetVisibility (false);
	}

	private void OnDynamicCameraPositionUpdated (DynamicCamera dynamicCamera, Vector3 delta)
	{
	
		if (show && structure != null) {
		
			UpdateLocation (structure.pivot);
		}
	}

	private void SetStructureStatus (Structure structure)
	{
	}

	private void UpdateLocation (Vector3 pivot)
	{
	
		Vector3 screenPoint = gameCamera.WorldToScreenPoint (pivot);

		Vector3 uiPoint = uiCamera.ScreenToWorldPoint (screenPoint);

		// Keeps the dialog's own depth after the pivot is projected from the game camera to the UI
		// camera.
		uiPoint.z = position.z;

		position = uiPoint;
	}

	void SetVisibility (bool value)
	{
		// Only direct children that have a UIElement are toggled.
		foreach (Transform child in uiTransform) {

			UIElement item = child.GetComponent<UIElement> ();
		
			if (item != null) {
			
				item.show = value;
			}
		}
	}

	/// <summary>
	/// Editor context-menu command that forces the children visible.
	/// </summary>
	[ContextMenu ("Set Visible")]
	void SetVisible () {

		SetVisibility (true);
	}
}
