using UnityEngine;

// The frame drawn around the building area: a unit square scaled to the area's size.
public class BuildingBorder : AObject
{
	private static BuildingBorder borderReference;

	private Renderer[] renderers;
	private bool visibleValue;
	private float size;

	public event System.Action<BuildingBorder> onBuildingAreaUpdated;

	// Shows or hides what the border draws; the GameObject stays active so the border can be found.
	public bool visible
	{
		get { return visibleValue; }
		set
		{
			visibleValue = value;
			for (int i = 0; i < renderers.Length; i++)
			{
				renderers[i].enabled = value;
			}
		}
	}

	public static BuildingBorder Find()
	{
		if (borderReference == null)
		{
			borderReference = (BuildingBorder)FindObjectOfType(typeof(BuildingBorder));
		}
		return borderReference;
	}

	#region Unity methods
	void Awake()
	{
		renderers = GetComponentsInChildren<Renderer>(true);
		visible = false;
	}
	#endregion

	#region Methods
	public void SetArea(Vector3 center, float size)
	{
		this.size = size;
		position = center;
		goTransform.localScale = new Vector3(size, 1f, size);
		if (onBuildingAreaUpdated != null)
		{
			onBuildingAreaUpdated(this);
		}
	}

	public bool BuildingAreaContains(Vector3 point)
	{
		Vector3 cachedPosition = position;
		return Mathf.Abs(point.x - cachedPosition.x) <= size / 2 && Mathf.Abs(point.z - cachedPosition.z) <= size / 2;
	}
	#endregion
}
