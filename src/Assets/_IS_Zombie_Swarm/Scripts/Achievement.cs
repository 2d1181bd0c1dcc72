/*
 * Base for persisted achievements: completion is stored in PlayerPrefs under id, and Complete
 * saves it and then notifies onCompleted listeners, while subclasses hook their progress tracking
 * in Init.
 */
using System;
using UnityEngine;

public class Achievement : MonoBehaviour
{
	public string id;
	public string description;

	public event Action<Achievement> onCompleted;

	public bool completed { get { return PlayerPrefs.GetInt(id, 0) > 0; } set { PlayerPrefs.SetInt(id, value ? 1 : 0); } }

	public virtual void Init()
	{
	}

	[ContextMenu("Complete")]
	public virtual void Complete()
	{
		completed = true;
		if (onCompleted != null) onCompleted(this);
	}
}
