/*
 * Lets UIEventListener objects be added to or removed from an event source.
 */
using UnityEngine;

public interface UIEventSource
{
	void AddListener(UIEventListener listener);
	void RemoveListener(UIEventListener listener);
}
