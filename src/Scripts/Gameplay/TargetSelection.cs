using UnityEngine;

// The selection ring (a mesh of radius 1) shown under the selected element.
public class TargetSelection : AObject
{
	public TargetSelection Instantiate(Vector3 position, Quaternion rotation)
	{
		GameObject selectionObject = SceneResources.Pop(gameObject, position, rotation);
		selectionObject.SetActive(true);
		return selectionObject.GetComponent<TargetSelection>();
	}

	// Shows the ring on the element, sized by its bound.
	public void SelectElement(InteractiveElement element)
	{
		position = element.position;
		goTransform.localScale = Vector3.one * element.bound;
		show = true;
	}

	public void Hide()
	{
		show = false;
	}
}
