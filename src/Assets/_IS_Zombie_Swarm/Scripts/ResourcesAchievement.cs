/*
 * Completes when every resources point that held resources at map initialisation has run out,
 * tracking the remaining points in activeResourcesPoints.
 */
using System.Collections.Generic;
using UnityEngine;

public class ResourcesAchievement : Achievement
{
	public List<ResourcesPoint> activeResourcesPoints;

	public override void Init()
	{
		if (!completed)
		{
			Map map = Map.Find();
			if (map != null) map.onInitCompleted += OnMapInitCompleted;
		}
	}

	/// <summary>
	/// Points already empty at this moment are skipped, so they never hold completion back.
	/// </summary>
	private void OnMapInitCompleted(Map map)
	{
		for (int i = 0; i < map.resourcesPoints.Count; i++)
		{
			ResourcesPoint resourcesPoint = map.resourcesPoints[i];
			if (resourcesPoint.resources > 0)
			{
				resourcesPoint.onResourcesFinished += OnResourcesPointFinished;
				activeResourcesPoints.Add(resourcesPoint);
			}
		}
	}

	private void OnResourcesPointFinished(ResourcesPoint resourcesPoint)
	{
		activeResourcesPoints.Remove(resourcesPoint);
		if (activeResourcesPoints.Count == 0) Complete();
	}
}
