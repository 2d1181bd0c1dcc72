/*
 * Keeps a set of status bars placed over their world objects on the UI layer. Each bar is
 * projected from the game camera into the UI camera's space when it is added, whenever the dynamic
 * camera moves or zooms, and whenever the bar reports that its own location changed. Find caches
 * the single instance found in the scene.
 */
using UnityEngine;
using System.Collections.Generic;

public class InformationLayer : UIContainer {

	public List<UIStatusBar> statusBars;

	public Camera gameCamera;
	public Camera uiCamera;

	private static InformationLayer layerReference;

	public static InformationLayer Find ()
	{
	
		if (layerReference == null) {
		
			// The scene is searched only while no reference is cached; after that the cached
			// reference is reused.
			layerReference = (InformationLayer)FindObjectOfType (typeof(InformationLayer));
		}

		return layerReference;
	}

	void Awake ()
	{

		DynamicCamera dynamicCamera = DynamicCamera.Find ();

		dynamicCamera.onPositionUpdated += OnDynamicCameraPositionUpdated;
		dynamicCamera.onZoomUpdated += OnDynamicCameraZoomUpdated;

		// Replaces any camera assigned in the inspector with the main camera.
		gameCamera = Camera.main;
	}

	private void OnDynamicCameraZoomUpdated (DynamicCamera dynamicCamera, float value)
	{

		for (int i = 0; i < statusBars.Count; i ++) {

			UIStatusBar statusBar = statusBars[i];
			
			statusBar.position = GetUILocation (statusBar.GetWorldLocation ());
		}
	}

	private void OnDynamicCameraPositionUpdated (DynamicCamera dynamicCamera, Vector3 delta)
	{
	
		for (int i = 0; i < statusBars.Count; i ++) {

			UIStatusBar statusBar = statusBars[i];
			
			statusBar.position = GetUILocation (statusBar.GetWorldLocation ());
		}
	}
	
	public void AddStatusBar (UIStatusBar statusBar)
	{
	
		statusBars.Add (statusBar);
		
		// The bar is parented under this layer's UI transform; RemoveStatusBar does not undo this.
		statusBar.parent = uiTransform;
		
		statusBar.position = GetUILocation (statusBar.GetWorldLocation ());

		statusBar.onLocationUpdated += OnStatusBarLocationUpdated;
	}

	private void OnStatusBarLocationUpdated (UIStatusBar statusBar)
	{
	
		UpdateStatusBarLocation (statusBar);
	}

	public void RemoveStatusBar (UIStatusBar statusBar)
	{
	
		statusBar.onLocationUpdated -= OnStatusBarLocationUpdated;

		statusBars.Remove (statusBar);
	}
	
	public void UpdateStatusBarLocation (UIStatusBar statusBar)
	{
	
		statusBar.position = GetUILocation (statusBar.GetWorldLocation ());
	}

	private Vector3 GetUILocation (Vector3 worldPoint)
	{
	
		Vector3 screenPoint = gameCamera.WorldToScreenPoint (worldPoint);
		
		Vector3 uiPoint = uiCamera.ScreenToWorldPoint (screenPoint);
		
		// The depth comes from the layer, so every bar sits on the same UI plane regardless of its
		// world distance.
		uiPoint.z = position.z;
		
		return uiPoint;
	}
}
