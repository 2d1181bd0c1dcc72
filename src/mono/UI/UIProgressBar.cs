/*
 * Shows progress as the bar's x scale, clamped to 0..1, so 1.5 gives 1. Only the setter rescales
 * the bar.
 */
using UnityEngine;

public class UIProgressBar : UIElement
{
	public Transform bar;
	[SerializeField]
	private float progressValue = 1.0f;

	public float progress {
		get {
			return progressValue;
		}
		set {
			progressValue = Mathf.Clamp01 (value);

			Vector3 scale = bar.localScale;

			scale.x = progressValue;

			bar.localScale = scale;
		}
	}
}
