using UnityEngine;

// Cells of the building map: each keeps how many platforms, resource points and obstacles stand on it.
public class BuildingGrid : AObject
{
	private const float CELL_SIZE = 0.5f;
	private const float EPSILON = 0.01f;

	private static BuildingGrid gridReference;

	// Cells along the x and the z axis, centred on the grid's position.
	public int columns = 400;
	public int rows = 400;

	private int[] cells;
	private int firstColumn;
	private int firstRow;
	private float buildingAreaSize;
	private BuildingBorder border;

	public bool showBuildingBorder
	{
		get { return border.visible; }
		set { border.visible = value; }
	}

	public static BuildingGrid Find()
	{
		if (gridReference == null)
		{
			gridReference = (BuildingGrid)FindObjectOfType(typeof(BuildingGrid));
		}
		return gridReference;
	}

	#region Unity methods
	void Awake()
	{
		cells = new int[columns * rows];
		firstColumn = Mathf.FloorToInt(position.x / CELL_SIZE) - columns / 2;
		firstRow = Mathf.FloorToInt(position.z / CELL_SIZE) - rows / 2;
		border = BuildingBorder.Find();
	}
	#endregion

	#region Methods
	// Marks the cells under a rectangle (centre and size on the ground plane) busy or releases them.
	public void SetRange(Vector3 point, Vector2 size, bool busy)
	{
		int x0, z0, x1, z1;
		GetRange(point, size, out x0, out z0, out x1, out z1);
		for (int z = Mathf.Max(z0, 0); z <= Mathf.Min(z1, rows - 1); z++)
		{
			for (int x = Mathf.Max(x0, 0); x <= Mathf.Min(x1, columns - 1); x++)
			{
				int index = z * columns + x;
				cells[index] = Mathf.Max(cells[index] + (busy ? 1 : -1), 0);
			}
		}
	}

	// True when every cell under the rectangle is on the grid and free.
	public bool CheckRange(Vector3 point, Vector2 size)
	{
		int x0, z0, x1, z1;
		GetRange(point, size, out x0, out z0, out x1, out z1);
		if (x0 < 0 || z0 < 0 || x1 >= columns || z1 >= rows)
		{
			return false;
		}
		for (int z = z0; z <= z1; z++)
		{
			for (int x = x0; x <= x1; x++)
			{
				if (cells[z * columns + x] > 0)
				{
					return false;
				}
			}
		}
		return true;
	}

	// True when the rectangle lies inside the square building area around the grid's centre.
	public bool CheckBuildingArea(Vector3 point, Vector2 size)
	{
		float half = buildingAreaSize / 2 + EPSILON;
		return Mathf.Abs(point.x - position.x) + size.x / 2 <= half && Mathf.Abs(point.z - position.z) + size.y / 2 <= half;
	}

	// The side of the square building area (the main base's buildingArea).
	public void SetBuildingAreaSize(float size)
	{
		buildingAreaSize = size;
		border.SetArea(position, size);
	}

	// Snaps a point to the nearest corner of the cells.
	public Vector3 CorrectWorldPoint(Vector3 point)
	{
		return new Vector3(Mathf.Round(point.x / CELL_SIZE) * CELL_SIZE, point.y, Mathf.Round(point.z / CELL_SIZE) * CELL_SIZE);
	}

	private void GetRange(Vector3 point, Vector2 size, out int x0, out int z0, out int x1, out int z1)
	{
		x0 = Mathf.FloorToInt((point.x - size.x / 2) / CELL_SIZE + EPSILON) - firstColumn;
		z0 = Mathf.FloorToInt((point.z - size.y / 2) / CELL_SIZE + EPSILON) - firstRow;
		x1 = Mathf.CeilToInt((point.x + size.x / 2) / CELL_SIZE - EPSILON) - 1 - firstColumn;
		z1 = Mathf.CeilToInt((point.z + size.y / 2) / CELL_SIZE - EPSILON) - 1 - firstRow;
	}
	#endregion
}
