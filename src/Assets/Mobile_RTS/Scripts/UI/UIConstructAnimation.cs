/*
 * Loops an icon's local rotation from startAngle to endAngle, shaped by animationCurve, once every
 * 1/speed seconds. It restarts from the start pose whenever the component is enabled.
 */
using UnityEngine;

public class UIConstructAnimation : MonoBehaviour 
{
	public Transform iconTransform;
	public Vector3 startAngle;
	public Vector3 endAngle;
	public AnimationCurve animationCurve;
	public float speed = 1f;

	private Quaternion startRotation;
	private Quaternion endRotation;
	private float progress;

	private void OnEnable()
	{
		iconTransform.localRotation = Quaternion.Euler(startAngle);
		progress = 0f;
	}

	private void Start()
	{
		startRotation = Quaternion.Euler(startAngle);
		endRotation = Quaternion.Euler(endAngle);
	}

	private void Update()
	{
		float deltaTime = Time.deltaTime;
		if (deltaTime > 0f) {
			progress += deltaTime * speed;
			if (progress > 1f) {
				// Keeps the overshoot: 0.98 + 0.05 wraps to 0.03, not 0.
				progress -= 1f;
			}
			iconTransform.localRotation = Quaternion.Lerp(startRotation, endRotation, animationCurve.Evaluate(progress));
		}
	}
}
