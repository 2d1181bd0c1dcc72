/*
 * Routes touches to UI listeners. Awake registers every UIEventListener among the children,
 * inactive ones too, and makes a shown UIScreen current. Each frame, a touch that begins goes to
 * the highest-order listener whose object is active, whose Contains accepts the ray and whose
 * SetEvent returns true. That listener then owns the finger and gets all its later phases until
 * the touch ends or is cancelled. Find caches the controller found in the scene.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class UIController : MonoBehaviour, UIEventSource
{
	public Camera uiCamera;

	private List<UIEventListener> listeners = new List<UIEventListener> ();
	/// <summary>
	/// Maps a finger id to the listener that claimed it at Began. A finger with no entry is ignored
	/// until it begins again.
	/// </summary>
	private Dictionary<int, UIEventListener> touchListeners = new Dictionary<int, UIEventListener> ();

	private static UIController controllerReference;

	public UIScreen current {
		get; set;
	}

	public static UIController Find ()
	{
		if (controllerReference == null) {

			controllerReference = (UIController)FindObjectOfType (typeof(UIController));
		}

		return controllerReference;
	}

	public static T Find<T> () where T : UIScreen
	{
		UIController controller = Find ();

		if (controller == null) {

			return null;
		}

		// This includes inactive screens and returns the first one found, or null without a
		// controller.
		T[] screens = controller.GetComponentsInChildren<T> (true);

		return screens.Length > 0 ? screens[0] : null;
	}

	void Awake ()
	{
		foreach (MonoBehaviour behaviour in GetComponentsInChildren<MonoBehaviour> (true)) {

			UIEventListener listener = behaviour as UIEventListener;

			if (listener != null) {

				AddListener (listener);
			}
		}

		// If several screens are shown, the last one found becomes current.
		foreach (UIScreen screen in GetComponentsInChildren<UIScreen> (true)) {

			if (screen.show) {

				current = screen;
			}
		}
	}

	public void AddListener (UIEventListener listener)
	{
		if (!listeners.Contains (listener)) {

			listeners.Add (listener);
		}
	}

	public void RemoveListener (UIEventListener listener)
	{
		listeners.Remove (listener);
	}

	void Update ()
	{
		for (int i = 0; i < Input.touchCount; i ++) {

			Touch touch = Input.GetTouch (i);

			UITouch uiTouch = new UITouch (touch.fingerId, touch.phase, touch.position, uiCamera.ScreenPointToRay (touch.position));

			if (touch.phase == TouchPhase.Began) {

				// This drops a stale owner, for example one whose touch never reported Ended.
				touchListeners.Remove (touch.fingerId);

				// The ordering is stable, so listeners with equal order keep their registration
				// order. ToList takes a snapshot before any handler runs, so a handler may add or
				// remove listeners.
				foreach (UIEventListener listener in listeners.OrderByDescending (l => l.order).ToList ()) {

					// Every listener must be a Component, or this cast throws.
					if (((Component)listener).gameObject.activeInHierarchy && listener.Contains (uiTouch.ray) && listener.SetEvent (uiTouch)) {

						touchListeners[touch.fingerId] = listener;

						break;
					}
				}

			} else {

				UIEventListener listener;

				if (touchListeners.TryGetValue (touch.fingerId, out listener)) {

					// Moved and Stationary phases also reach the owner, not only Ended.
					listener.SetEvent (uiTouch);

					if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled) {

						touchListeners.Remove (touch.fingerId);
					}
				}
			}
		}
	}
}
