/*
 * SetState activates only the state object at the index; an index out of range deactivates all of
 * them.
 */
using UnityEngine;

public class UIIndicator : UIElement
{
	public GameObject[] states;
	public int state;

	public void SetState (int value)
	{
		state = value;

		for (int i = 0; i < states.Length; i ++) {

			states[i].SetActive (i == value);
		}
	}
}
