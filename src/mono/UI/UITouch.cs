/*
 * One touch as the controller passes it to listeners: finger id, phase, screen position and the
 * ray from the UI camera.
 */
using UnityEngine;

public class UITouch
{
	public int id;
	public TouchPhase phase;
	public Vector2 screenPosition;
	public Ray ray;

	public UITouch (int id, TouchPhase phase, Vector2 screenPosition, Ray ray)
	{
		this.id = id;
		this.phase = phase;
		this.screenPosition = screenPosition;
		this.ray = ray;
	}
}
