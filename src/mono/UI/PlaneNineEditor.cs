using UnityEngine;

public class PlaneNineEditor : MonoBehaviour
{
	[SerializeField]
	private Vector2 planeSize = new Vector2 (1.0f, 1.0f);

	public Vector2 size {
		get {
			return planeSize;
		}
		set {
			planeSize = value;

			transform.localScale = new Vector3 (value.x, value.y, 1.0f);
		}
	}
}
