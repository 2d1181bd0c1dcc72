// Stand-in for the Unity engine: Camera projection, colliders and raycasts.
// A camera looks along its transform's forward; screen points are pixels from the bottom left,
// their z the distance in front of the camera.
namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public bool orthographic { get; set; }
		public float orthographicSize { get; set; } = 5f;
		public float fieldOfView { get; set; } = 60f;   // vertical, degrees
		public float nearClipPlane { get; set; } = 0.3f;

		public float aspect
		{
			get { return (float)Screen.width / Screen.height; }
		}

		// The first enabled camera tagged "MainCamera" in the scene.
		public static Camera main
		{
			get
			{
				foreach (GameObject go in Runtime.objects) {
					if (go.tag == "MainCamera" && go.isSceneObject && go.activeInHierarchy) {
						Camera camera = go.GetComponent<Camera>();
						if (camera != null && camera.enabled) {
							return camera;
						}
					}
				}
				return null;
			}
		}

		// Half the height and half the width of the view at that distance.
		private Vector2 HalfExtents(float distance)
		{
			float halfHeight = orthographic ? orthographicSize : Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * distance;
			return new Vector2(halfHeight * aspect, halfHeight);
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Transform t = transform;
			Vector3 local = Quaternion.Inverse(t.rotation) * (position - t.position);
			Vector2 half = HalfExtents(local.z);
			return new Vector3((local.x / half.x + 1f) * 0.5f * Screen.width, (local.y / half.y + 1f) * 0.5f * Screen.height, local.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			Transform t = transform;
			Vector2 half = HalfExtents(position.z);
			Vector3 local = new Vector3((position.x / Screen.width * 2f - 1f) * half.x, (position.y / Screen.height * 2f - 1f) * half.y, position.z);
			return t.position + t.rotation * local;
		}

		// From the near plane through the screen point.
		public Ray ScreenPointToRay(Vector3 position)
		{
			Vector3 origin = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
			Vector3 direction = orthographic ? transform.forward : origin - transform.position;
			return new Ray(origin, direction);
		}
	}

	public struct RaycastHit
	{
		public Vector3 point { get; set; }
	}

	// Nothing here makes a mask other than the default one, which has no layers.
	public struct LayerMask
	{
		public static implicit operator int(LayerMask mask) { return 0; }
	}

	public abstract class Collider : Component
	{
		// A hit from outside the collider within maxDistance; never while inactive.
		public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = default(RaycastHit);
			float distance;
			if (!gameObject.activeInHierarchy || !Intersect(ray, out distance) || distance > maxDistance) {
				return false;
			}
			hitInfo.point = ray.GetPoint(distance);
			return true;
		}

		internal abstract bool Intersect(Ray ray, out float distance);
	}

	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;

		// Slabs in the box's local space (its transform's position, rotation and scale).
		internal override bool Intersect(Ray ray, out float distance)
		{
			Vector3 origin = transform.InverseTransformPoint(ray.origin);
			Vector3 direction = transform.InverseTransformPoint(ray.origin + ray.direction) - origin;
			Vector3 min = center - size * 0.5f;
			Vector3 max = center + size * 0.5f;
			float enter = float.NegativeInfinity;
			float exit = float.PositiveInfinity;
			distance = 0f;
			if (!Slab(origin.x, direction.x, min.x, max.x, ref enter, ref exit)
				|| !Slab(origin.y, direction.y, min.y, max.y, ref enter, ref exit)
				|| !Slab(origin.z, direction.z, min.z, max.z, ref enter, ref exit)
				|| enter < 0f) {
				return false;
			}
			distance = enter;
			return true;
		}

		private static bool Slab(float origin, float direction, float min, float max, ref float enter, ref float exit)
		{
			if (System.Math.Abs(direction) < 1e-9f) {
				return origin >= min && origin <= max;
			}
			float t1 = (min - origin) / direction;
			float t2 = (max - origin) / direction;
			enter = Mathf.Max(enter, Mathf.Min(t1, t2));
			exit = Mathf.Min(exit, Mathf.Max(t1, t2));
			return enter <= exit;
		}
	}

	public static class Physics
	{
		// A hit on a collider of an active scene object in the layers of the mask.
		public static bool Raycast(Ray ray, float maxDistance, int layerMask)
		{
			foreach (GameObject go in Runtime.objects) {
				if ((layerMask & (1 << go.layer)) == 0 || !go.isSceneObject) {
					continue;
				}
				foreach (Component c in go.components) {
					RaycastHit hit;
					if (c is Collider collider && collider.Raycast(ray, out hit, maxDistance)) {
						return true;
					}
				}
			}
			return false;
		}
	}
}
