/*
 * Base status bar with indexed progress bars, pooled creation and removal through SceneResources,
 * and a location hook. Subclasses supply GetWorldLocation, and UpdateLocation raises
 * onLocationUpdated so that a listener such as InformationLayer can reproject the bar.
 */
using UnityEngine;

public class UIStatusBar : UIContainer {

	public PlaneNineEditor backgroundPlaneEditor;

	public UIProgressBar[] progressBars;

	public event System.Action<UIStatusBar> onLocationUpdated;

	public void SetStatus (int index, float value)
	{
	
		// Indices past the last bar are ignored, and the array overload below skips extra values
		// in the same way.
		if (index < progressBars.Length) {
			
			progressBars[index].progress = value;
		}
	}

	public void SetStatus (params float[] values)
	{
	
		for (int i = 0; i < values.Length; i ++) {
		
			if (i < progressBars.Length) {
				
				progressBars[i].progress = values[i];
			}
		}
	}

	public T Instantiate<T> (Vector3 position, Quaternion rotation, Transform parent = null) where T : UIStatusBar
	{
	
		// Takes an instance of this object from the pool; Remove deactivates the instance and
		// pushes it back.
		GameObject instance = SceneResources.Pop (gameObject, position, rotation);

		instance.gameObject.SetActive (true);
		
		T statusBar = instance.GetComponent<T> ();

		statusBar.parent = parent;

		return statusBar;
	}

	public void Remove ()
	{
	
		parent = null;

		gameObject.SetActive (false);
		
		SceneResources.Push(gameObject);
	}
	
	public virtual Vector3 GetWorldLocation ()
	{
	
		return Vector3.zero;
	}

	public virtual void UpdateLocation ()
	{
	
		if (onLocationUpdated != null) {

			onLocationUpdated (this);
		}
	}
}
