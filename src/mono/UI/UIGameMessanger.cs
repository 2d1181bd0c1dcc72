/*
 * Shows a text, with or without the icon, for a given time, then hides itself in Update; ready is
 * true once the timer has run out.
 */
using UnityEngine;

public class UIGameMessanger : UIContainer
{
	public UIText textLabel;
	public UIElement iconView;
	private float timer;

	public bool ready {
		get {
			return timer <= 0.0f;
		}
	}

	public void Show (string text, float time, bool icon)
	{
		textLabel.text = text;

		iconView.show = icon;

		// With a time of 0 or less, the message is shown but Update never hides it.
		timer = time;

		show = true;
	}

	void Update ()
	{
		if (timer > 0.0f) {

			timer -= Time.deltaTime;

			if (timer <= 0.0f) {

				show = false;
			}
		}
	}
}
