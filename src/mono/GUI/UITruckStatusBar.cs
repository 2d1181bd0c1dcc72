/*
 * Status bar that follows a moving truck. Each movement update calls UpdateLocation, which raises
 * onLocationUpdated so the bar can be reprojected.
 */
using UnityEngine;

public class UITruckStatusBar : UIStatusBar {
	
	public UIElement statusBar;

	private Truck truck;

	public bool disable {
		set {
			gameObject.SetActive (!value);
		}
	}

	public override Vector3 GetWorldLocation ()
	{
	
		return truck.pivot;
	}

	public void SetTruck (Truck truck, float offset = 0f)
	{
	
		// Unsubscribes from the previous truck so that only the current truck moves the bar.
		if (this.truck != null) {

			this.truck.movement.onPositionUpdated -= OnPositionUpdated;
		}

		this.truck = truck;
		
		this.truck.movement.onPositionUpdated += OnPositionUpdated;

		statusBar.localPosition += Vector3.up * offset;
	}

	private void OnPositionUpdated (Movement movement)
	{

		UpdateLocation ();
	}
}
