/*
 * Lets UI elements expose an order, hit-test a ray and accept touches.
 */
using UnityEngine;

public interface UIEventListener
{
	int order { get; }
	bool Contains(Ray ray);
	bool SetEvent(UITouch touch);
}
