/*
 * While playing, swings an icon back and forth between startAngle and endAngle, rising at
 * tickSpeed and falling at tackSpeed. Play also shows or hides the icon.
 */
using UnityEngine;

public class UIRepairAnimation : MonoBehaviour 
{
	public Renderer iconRenderer;
	public Transform iconTransform;
	public Vector3 startAngle;
	public Vector3 endAngle;
	public float tickSpeed;
	public float tackSpeed;
	private Quaternion startRotation;
	private Quaternion endRotation;
	private float progress;
	private bool tick;
	private bool isPlaying;

	private void Start()
	{
		startRotation = Quaternion.Euler(startAngle);
		endRotation = Quaternion.Euler(endAngle);
	}

	private void Update()
	{
		if (isPlaying) {
			if (tick) {
				progress += Time.deltaTime * tickSpeed;
				if (progress >= 1f) {
					tick = false;
				}
			} else {
				progress -= Time.deltaTime * tackSpeed;
				if (progress <= 0f) {
					tick = true;
				}
			}
			// progress can overshoot past 1 or below 0 by one frame's step; Slerp clamps it.
			iconTransform.localRotation = Quaternion.Slerp(startRotation, endRotation, progress);
		}
	}

	public void Play(bool value)
	{
		isPlaying = value;
		iconRenderer.enabled = value;
		if (isPlaying) {
			iconTransform.localRotation = endRotation;
			progress = 0f;
			tick = false;
		}
	}
}
