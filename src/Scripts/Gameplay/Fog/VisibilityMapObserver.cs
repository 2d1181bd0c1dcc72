/*
 * Callback that receives a boolean when visibility is updated.
 */
using UnityEngine;

public interface VisibilityMapObserver
{
	void OnVisibilityUpdated(bool value);
}
