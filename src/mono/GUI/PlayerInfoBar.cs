/*
 * In-game info bar with three readouts. A resource amount eases toward its target in Update, and a
 * progress count is shown as value/max. A countdown is ticked down by FixedUpdate and shown as
 * minutes:seconds, and once it reaches zero the timer blinks according to blinkingCurve.
 */
using UnityEngine;

public class PlayerInfoBar : UIContainer {
	
	private const int SECONDS_PER_MINUTES = 60;

	public UIText resourcesLabel;
	public UIText timerLabel;
	public UIText progressLabel;
	public AnimationCurve blinkingCurve;

	private int endingResourcesValue;
	private int currentResourcesValue;

	private float timer;
	private int lastSecondsValue;
	private bool isBlinking;
	private float blinkingProgress;

	public float animationSmooth = 1.0f;
	private float animationVelocity;

	public string resourcesFormat = "${0}";

	public float speed = 1.0f;

	private void FixedUpdate ()
	{

		if (timer > 0.0f) {
		
			timer -= Time.deltaTime;

			// The cast truncates, so 59.7 seconds remaining shows as 59. The label is rewritten
			// only when that whole-second value changes.
			int seconds = (int)timer;

			if (lastSecondsValue != seconds) {
			
				lastSecondsValue = seconds;
			
				SetTimer (lastSecondsValue);
			}

		} else if (show) {

			blinkingProgress += Time.deltaTime * speed;

			timerLabel.alpha = blinkingCurve.Evaluate (Mathf.PingPong (blinkingProgress, 1.0f));
		}
	}

	void Update ()
	{
	
		if (currentResourcesValue != endingResourcesValue) {
		
			// The smoothing time is deltaTime times animationSmooth, and the result is rounded
			// each frame so the label always shows whole amounts.
			currentResourcesValue = Mathf.RoundToInt (Mathf.SmoothDamp (currentResourcesValue, endingResourcesValue, ref animationVelocity, Time.deltaTime * animationSmooth));

			resourcesLabel.text	= string.Format (resourcesFormat, currentResourcesValue);
		}
	}

	public void SetResources (int value, bool animate = true)
	{
	
		if (animate) {
		
			endingResourcesValue = value;
			
		} else {
		
			// Without animation the current and target values match, so Update has nothing to
			// animate.
			endingResourcesValue = currentResourcesValue = value;
			
			resourcesLabel.text	= string.Format (resourcesFormat, value);
		}
	}

	public void SetProgress (int value, int maxValue)
	{
	
		progressLabel.text = string.Format ("{0}/{1}", value, maxValue);
	}

	public void SetTimer (float value)
	{

		timer			= value;
		lastSecondsValue	= (int)timer;

		// lastSecondsValue is an int, so this calls the private formatting overload rather than
		// itself.
		SetTimer (lastSecondsValue);
	}

	public void SetTimer (float value, Color color)
	{

		timerLabel.color = color;

		// Restarts the blink cycle so that a new color begins at the start of the curve.
		blinkingProgress = 0.0f;

		timerLabel.alpha = blinkingCurve.Evaluate (blinkingProgress);

		SetTimer (value);
	}

	private void SetTimer (int value)
	{

		int minutes = value / SECONDS_PER_MINUTES;
		int seconds	= value - minutes * SECONDS_PER_MINUTES;

		// Pads seconds below 10 with a zero, so 125 gives 2:05.
		timerLabel.text = string.Format (seconds >= 10 ? "{0}:{1}" : "{0}:0{1}", minutes, seconds);
	}
}
