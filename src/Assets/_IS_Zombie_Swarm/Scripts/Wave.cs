/*
 * Groups the units of one spawned wave, keeps a blinking, locatable minimap alert on their average
 * position, and raises onWaveFinished when the last unit is destroyed. Phase creates a wave
 * through Instantiate and Init and removes it through Remove.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Wave : AObject, MiniMapAlertObserver
{
	public Renderer miniMapRenderer;
	public List<Unit> units;

	private MiniMapAlertSystem alertSystem;

	private Vector3 previousPosition;

	private MiniMapAlert alert;

	public event Action<Wave> onWaveFinished;

	/// <summary>
	/// Seeds the change check, so LateUpdate only pushes an alert update after the wave has
	/// actually moved.
	/// </summary>
	private void OnEnable()
	{
		previousPosition = position;
	}

	public Wave Instantiate(Vector3 position, Quaternion rotation)
	{
		GameObject gameObject = SceneResources.Pop(base.gameObject, position, rotation);
		gameObject.gameObject.SetActive(true);
		return gameObject.GetComponent<Wave>();
	}

	/// <summary>
	/// Averages only units flagged for minimap alerts, and shows the icon only while none of those
	/// units is visible itself. With no flagged units, the icon hides and the position stays put.
	/// Init must have run first, because alertSystem and alert are used here.
	/// </summary>
	private void LateUpdate()
	{
		if (units.Count > 0)
		{
			Vector3 position = Vector3.zero;
			bool visible = true;
			int count = 0;
			for (int i = 0; i < units.Count; i++)
			{
				Unit unit = units[i];
				if (unit.miniMapAlert)
				{
					++count;
					position += unit.position;
					if (visible && unit.visible) visible = false;
				}
			}

			if (count > 0)
			{
				this.position = position / count;
				miniMapRenderer.enabled = visible;
			}
			else
			{
				miniMapRenderer.enabled = false;
			}

			if (previousPosition != this.position)
			{
				previousPosition = this.position;
				alertSystem.UpdateAlertPosition(alert);
			}
		}
	}

	public void Remove()
	{
		alertSystem.RemoveAlert(alert);

		base.gameObject.SetActive(false);
		SceneResources.Push(base.gameObject);
	}

	public void Init(List<Unit> prefabs, List<Vector3> points, Vector3 direction, float progress)
	{
		Quaternion rotation = Quaternion.LookRotation(direction, Vector3.up);
		// Units beyond the number of spawn points are not created.
		for (int i = 0; i < prefabs.Count && i < points.Count; i++)
		{
			Unit unit = prefabs[i].Instantiate<Unit>(points[i], rotation);
			unit.Init();
			unit.SetDifficulty(progress);
			AddUnit(unit);
		}

		if (alertSystem == null) alertSystem = MiniMapAlertSystem.Find();

		alert = alertSystem.AddAlert(this);
		alert.blink = true;
		alert.locatable = true;
		alertSystem.UpdateAlertPosition(alert);
	}

	public void AddUnit(Unit unit)
	{
		unit.onDestroyed += OnUnitDestroyed;
		units.Add(unit);
	}

	private void OnUnitDestroyed(Target unit)
	{
		unit.onDestroyed -= OnUnitDestroyed;
		units.Remove((Unit)unit);

		if (units.Count == 0 && onWaveFinished != null) onWaveFinished(this);
	}

	public Vector3 GetAlertLocation(MiniMapAlert alert)
	{
		return position;
	}
}
