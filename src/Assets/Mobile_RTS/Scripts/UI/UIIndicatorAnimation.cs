/*
 * Steps a shown indicator through states 0 to stateCount-1 every animationDelay seconds of
 * unscaled time, so it keeps running while time is paused.
 */
using UnityEngine;

public class UIIndicatorAnimation : MonoBehaviour
{
	public UIIndicator indicator;
	public float animationDelay = 0.25f;
	public int stateCount = 4;
	private float timer;
	private int state;

	private void Update()
	{
		if (indicator.show && (timer += Time.unscaledDeltaTime) > animationDelay) {
			timer = 0f;
			indicator.SetState(state++ % stateCount);
		}
	}

	public void Reset()
	{
		state = 0;
		indicator.SetState(state);
		timer = 0f;
	}
}
