/*
 * Owns the scene's achievement list: Awake hooks each achievement's completion event and calls its
 * Init, then re-raises every completion with the controller as sender.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AchievementsController : MonoBehaviour
{
	public List<Achievement> achievements;

	private static AchievementsController controllerReference;

	public event Action<AchievementsController, Achievement> onAchievementCompleted;

	/// <summary>
	/// Caches the first instance found, so the scene search runs again only while the cache is
	/// null.
	/// </summary>
	public static AchievementsController Find()
	{
		if (controllerReference == null) controllerReference = (AchievementsController)FindObjectOfType(typeof(AchievementsController));
		return controllerReference;
	}

	private void Awake()
	{
		for (int i = 0; i < achievements.Count; i++)
		{
			achievements[i].onCompleted += OnAchievementCompleted;
			achievements[i].Init();
		}
	}

	private void OnAchievementCompleted(Achievement achievement)
	{
		if (onAchievementCompleted != null) onAchievementCompleted(this, achievement);
	}

	/// <summary>
	/// Returns null for an out-of-range index instead of throwing.
	/// </summary>
	public Achievement GetAchievementByIndex(int index)
	{
		return index >= 0 && index < achievements.Count ? achievements[index] : null;
	}
}
