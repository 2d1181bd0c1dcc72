/*
 * Shows a centred row of elements. The row is filled either from the stored elementsAssets list
 * (Elements mode) or from assets passed in (Buttons mode). Both modes go through
 * SetActiveElements, which takes the first N entries of elements, places them and resizes the
 * background. SetEvent tracks one focused element per touch and raises onButtonFocused and
 * onButtonClicked with that element's index in the active list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ActionBar : UIContainer, UIEventListener
{
	public enum Mode { Elements, Buttons }

	private const int UPGRADE_BUTTON_INDEX = 1;
	public event Action<ActionBar, int> onButtonClicked;
	public event Action<ActionBar, int> onButtonFocused;
	public Vector2 size;
	public float elementOffset;
	public float backgroundOffset;
	public PlaneTreeEditor backgroundEditor;
	public List<ActionBarElement> elements;
	public List<ElementAssets> elementsAssets;
	
	/// <summary>
	/// Rect centred on position, with size as its width and height; only the x and y of the ray
	/// origin are tested against it.
	/// </summary>
	private Rect bound { 
		get {
			Vector3 position = this.position;
			return new Rect(position.x - size.x / 2f, position.y - size.y / 2f, size.x, size.y);
		}
	}
	public Mode mode { get; private set; }
	private ActionBarElement focusedElement;
	private List<ActionBarElement> activeElements = new List<ActionBarElement>();

	public void ReleaseElements() {
		for (int i = 0; i < activeElements.Count; i++) {
			ActionBarElement activeElement = activeElements[i];
			activeElement.SetSelect(false);
		}
	}

	public int GetElementIndex(UIInteractiveElement element) {
		return activeElements.IndexOf(element as ActionBarElement);
	}

	public void SelectElement(UIInteractiveElement element)
	{
		for (int i = 0; i < elements.Count; i++) {
			elements[i].SetSelect(elements[i] == element);
		}
	}

	public void SetElementsDisable(params bool[] values)
	{
		for (int i = 0; i < values.Length && i < activeElements.Count; i++) {
			activeElements[i].SetDisable(values[i]);
		}
	}

	public void SetElementDisable(int index, bool value)
	{
		activeElements[index].SetDisable(value);
	}

	public void SetElementsAssets(List<ElementAssets> assets)
	{
		elementsAssets = assets;
	}

	public int order {
		get { return depth; }
	}

	/// <summary>
	/// Touches are only claimed in Buttons mode while the bar is shown.
	/// </summary>
	public bool Contains(Ray ray) {
		return mode == Mode.Buttons && show && bound.Contains(ray.origin);
	}

	/// <summary>
	/// Returns true while an element is focused, that is until the touch ends or is cancelled.
	/// </summary>
	public bool SetEvent(UITouch touch)
	{
		switch (touch.phase) {
			case TouchPhase.Began:
				// The first active element under the touch wins. A disabled one is still held as
				// focused, so the touch is claimed but no selection or event follows.
				focusedElement = null;
				for (int i = 0; i < activeElements.Count; i++) {
					ActionBarElement activeElement = activeElements[i];
					if (activeElement.Contains(touch.ray.origin)) {
						focusedElement = activeElement;
						break;
					}
				}
				if (focusedElement != null && !focusedElement.disable) {
					SelectElement(focusedElement);
					if (onButtonFocused != null)
						onButtonFocused(this, activeElements.IndexOf(focusedElement));
				}
				break;
			case TouchPhase.Moved:
				if (focusedElement != null && !focusedElement.disable) {
					focusedElement.SetSelect(focusedElement.Contains(touch.ray.origin));
				}
				break;
			case TouchPhase.Ended:
				if (focusedElement != null) {
					// A click counts only when the touch ends over the element it began on.
					if (!focusedElement.disable && focusedElement.Contains(touch.ray.origin)) {
						focusedElement.SetSelect(false);
						if (onButtonClicked != null)
							onButtonClicked(this, activeElements.IndexOf(focusedElement));
					}
					focusedElement = null;
				}
				break;
			case TouchPhase.Canceled:
				if (focusedElement != null) {
					focusedElement.SetSelect(false);
					focusedElement = null;
				}
				break;
		}
		return focusedElement != null;
	}

	public void SetButtonMode(params ElementAssets[] assets)
	{
		mode = Mode.Buttons;
		SetActiveElements(assets.Length);
		for (int i = 0; i < assets.Length; i++) {
			activeElements[i].SetAssets(assets[i]);
		}
	}

	public void SetElementsMode()
	{
		mode = Mode.Elements;
		SetActiveElements(elementsAssets.Count);
		for (int i = 0; i < activeElements.Count; i++) {
			activeElements[i].SetAssets(elementsAssets[i]);
		}
	}
	
	/// <summary>
	/// Callers index activeElements by asset count, so count must not exceed elements.Count. The
	/// row is centred on x = 0: with elementOffset 10, count 3 gives slots -10, 0, 10; count 4
	/// gives a start of 2*10 - 5 = 15 to the left, so slots -15, -5, 5, 15.
	/// </summary>
	private void SetActiveElements(int count) {
		activeElements.Clear();
		Vector3 position = Vector3.left * (count / 2 * elementOffset - ((count & 1) > 0 ? 0f : elementOffset / 2f));
		for (int i = 0; i < elements.Count; i++) {
			ActionBarElement element = elements[i];
			if (i < count) {
				element.localPosition = position + Vector3.right * i * elementOffset;
				element.disable = false;
				element.show = true;
				activeElements.Add(element);
			} else {
				element.disable = true;
				element.show = false;
			}
		}
		Vector2 size = backgroundEditor.size;
		// The background covers the row plus a margin on each side: count 3, elementOffset 10 and
		// backgroundOffset 5 give a width of 40.
		size.x = count * elementOffset + backgroundOffset * 2f;
		backgroundEditor.size = size;
	}
	
	[Serializable]
	public class ElementAssets {
		public String name;
		public Texture icon;
		public int price;
		public ElementAssets(String name) : this(name, null, 0) {}
		public ElementAssets(String name, Texture icon, int price = 0) {
			this.name = name;
			this.icon = icon;
			this.price = price;
		}
	}

	private void OnDrawGizmos()
	{
		if (show) {
			Gizmos.color = Color.blue;
			Gizmos.DrawWireCube(position, new Vector3(size.x, size.y, 0f));
		}
	}
}
