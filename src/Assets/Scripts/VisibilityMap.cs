/*
 * Tracks which cells of a square world grid have been revealed, centred on the world origin, with
 * one cell per world unit on x and z. In Awake it subscribes to FogOfWar dispeller updates. Each
 * update marks the cells around the dispeller as visible and notifies the observers registered on
 * newly revealed cells. CheckVisibility and AddObserver map a world point to a cell in the same
 * way.
 */
using System.Collections.Generic;
using UnityEngine;

public class VisibilityMap : MonoBehaviour {

	public int size;

	/// <summary>
	/// Row-major cell flags indexed y * size + x; this code only ever sets them to true, so a
	/// revealed cell stays revealed.
	/// </summary>
	private bool[] map;
	private List<VisibilityMapObserver>[] observers;

	/// <summary>
	/// Largest dispeller range already processed per cell, so a repeat update with the same or a
	/// smaller range is skipped.
	/// </summary>
	private float[] ranges;

	#region static

	private static VisibilityMap visibilityMapReference;

	public static VisibilityMap Find()
	{
		if (visibilityMapReference == null)
		{
			// Cached after the first successful lookup; a null result is searched again on the
			// next call.
			visibilityMapReference = (VisibilityMap)FindObjectOfType(typeof(VisibilityMap));
		}
		return visibilityMapReference;
	}

	#endregion

	#region MonoBehaviour

	private void Awake()
	{
		// Requires a FogOfWar to exist when Awake runs.
		var fog = FogOfWar.Find();
		fog.onDispellerLocarionUpdated += OnDispellerLocarionUpdated;

		map = new bool[size * size];
		observers = new List<VisibilityMapObserver>[size * size];

		ranges = new float[size * size];
	}

	#endregion

	#region FogOfWar

	private void OnDispellerLocarionUpdated(FogOfWar fogOfWar, Vector3 point, float range)
	{
		// Shift by half the grid and round to the nearest cell, e.g. size 100, x 3.4: 3.4 + 50 +
		// 0.5 = 53.9, giving column 53.
		var x = (int)(point.x + size / 2f + 0.5f);
		var y = (int)(point.z + size / 2f + 0.5f);

		// Clamped so a dispeller outside the grid still records its range on an edge cell; the
		// scan below uses the unclamped x and y.
		var index = Mathf.Clamp(y, 0, size - 1) * size + Mathf.Clamp(x, 0, size - 1);
		
		if (ranges[index] < range)
		{
			ranges[index] = range;

			// Scan a square of side 2 * range around the cell, e.g. range 3 gives columns x - 3 to
			// x + 2.
			int range2 = Mathf.RoundToInt(2f * range);
			int offsetX = x - range2 / 2;
			int offsetY = y - range2 / 2;
			for (int j = 0; j < range2; j++)
			{
				for (int i = 0; i < range2; i++)
				{
					var ox = offsetX + i;
					var oy = offsetY + j;
					if (ox >= 0 && ox < size && oy >= 0 && oy < size)
					{
						var oIndex = oy * size + ox;
						// Already visible cells are skipped, so observers hear only the change
						// from hidden to visible.
						if(!map[oIndex] && Utils.IsRangeLow(GetPoint(ox, oy), point, range))
						{
							map[oIndex] = true;

							if (observers[oIndex] != null)
							{
								var list = observers[oIndex];
								for (int m = 0; m < list.Count; m++)
								{
									list[m].OnVisibilityUpdated(true);
								}
							}
						}
					}
				}
			}
		}
	}

	#endregion

	public bool CheckVisibility(Vector3 point)
	{
		var x = (int)(point.x + size / 2f + 0.5f);
		var y = (int)(point.z + size / 2f + 0.5f);
		// Points outside the grid count as not visible.
		return (x >= 0 && x < size && y >= 0 && y < size) ? map[y * size + x] : false;
	}

	/// <summary>
	/// Points outside the grid are ignored. An observer added to an already visible cell is not
	/// told until a later change, which does not happen for that cell.
	/// </summary>
	public void AddObserver(VisibilityMapObserver observer, Vector3 point)
	{
		var x = (int)(point.x + size / 2f + 0.5f);
		var y = (int)(point.z + size / 2f + 0.5f);
		if (x >= 0 && x < size && y >= 0 && y < size)
		{
			var index = y * size + x;
			if (observers[index] == null)
			{
				observers[index] = new List<VisibilityMapObserver>();
			}
			observers[index].Add(observer);
		}
	}

	private Vector3 GetPoint(int x, int y)
	{
		// Inverse of the point-to-cell mapping without the rounding offset, e.g. size 100, column
		// 53 gives x = 3.
		return new Vector3(x - size / 2f, 0f, y - size / 2f);
	}

	private int GetIndex(Vector3 point)
	{
		// No bounds check, unlike the other lookups.
		var x = (int)(point.x + size / 2f + 0.5f);
		var y = (int)(point.z + size / 2f + 0.5f);
		return y * size + x;
	}
}
