/*
 * Pooled placement preview for a structure. It glides toward a target location and tints its
 * renderers to show whether placement is allowed.
 */
using UnityEngine;

public class StructureSample : AObject
{
	private const float SMOOTH_TIME = 0.1f;
	public Renderer[] renderers;
	public Vector2 size;
	public Color enableColor = Color.green;
	public Color disableColor = Color.red;

	private Material[] materials;
	private Vector3 location;
	private Vector3 smoothVelocity;

	public bool disable {
		set { 
			// Reading Renderer.material hands back a per-renderer copy, so tinting does not change
			// the shared material. The copies are made on first use and reused after that.
			if (materials == null) {
				materials = new Material[renderers.Length];
				for (int i = 0; i < materials.Length; i++) {
					materials[i] = renderers[i].material;
					renderers[i].material = materials[i];
				}
			}
			for (int i = 0; i < materials.Length; i++) {
				materials[i].color = value ? disableColor : enableColor;
			}
		}
	}

	public StructureSample Instantiate(Vector3 position, Quaternion rotation)
	{
		GameObject gameObject = SceneResources.Pop(base.gameObject, position, rotation);
		gameObject.gameObject.SetActive(true);
		return gameObject.GetComponent<StructureSample>();
	}

	public void Remove()
	{
		gameObject.SetActive(false);
		SceneResources.Push(gameObject);
	}

	private void Update()
	{
		// Eases toward location with roughly SMOOTH_TIME seconds of lag; SetLocation with animate
		// false snaps instead.
		position = Vector3.SmoothDamp(position, location, ref smoothVelocity, SMOOTH_TIME);
	}

	public void SetLocation(Vector3 value, bool animate = true)
	{
		location = value;
		if (!animate) {
			position = location;
		}
	}

	private void OnDrawGizmosSelected()
	{
		Gizmos.color = Color.blue;
		Gizmos.DrawWireCube(position, new Vector3(size.x, 0f, size.y));
	}
}
