/*
 * Forwards a state to its UIIndicator.
 */
using UnityEngine;

public class UIIndicatorButtonView : UIView
{
	public UIIndicator indicator;

	public void SetIndicatorState (int state)
	{
		indicator.SetState (state);
	}
}
