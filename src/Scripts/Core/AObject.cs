/*
 * A MonoBehaviour base that caches its Transform on first use, forwards placement and activity to
 * it, and keeps a counter so callers can run work only on every nth call.
 */
using UnityEngine;

public class AObject : MonoBehaviour
{
	private Transform transformReference;
	private int tick;

	public Transform goTransform {
		get {
			if (transformReference == null) {
				transformReference = transform;
			}
			return transformReference;
		}
	}

	public Transform parent {
		get { return goTransform.parent; }
		set { goTransform.parent = value; }
	}

	public Vector3 position {
		get { return goTransform.position; }
		set { goTransform.position = value; }
	}

	public Quaternion rotation {
		get { return goTransform.rotation; }
		set { goTransform.rotation = value; }
	}

	public Vector3 localPosition {
		get { return goTransform.localPosition; }
		set { goTransform.localPosition = value; }
	}

	public Quaternion localRotation {
		get { return goTransform.localRotation; }
		set { goTransform.localRotation = value; }
	}

	public Vector3 forward {
		get { return goTransform.forward; }
		set { goTransform.forward = value; }
	}

	public virtual bool show {
		get { return gameObject.activeSelf; }
		set { gameObject.SetActive(value); }
	}

	// True once every delay calls.
	public bool GetTick(int delay)
	{
		// The counter is incremented before the test, so with delay 3 the calls return false,
		// false, true and then repeat; a delay of 1 or less returns true on every call.
		if (++tick >= delay) {
			tick = 0;
			return true;
		}
		return false;
	}

	// Moves the tick counter to a random place within its period.
	public void RandomizeTick(int delay)
	{
		// Random.Range with ints excludes the upper bound, so tick lands in 0 to delay-1, which
		// staggers objects that share a delay.
		tick = Random.Range(0, delay);
	}
}
