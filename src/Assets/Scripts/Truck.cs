using System;
using UnityEngine;

public class Truck : Target {
	private const int DELAT = 10;

	public event Action<Truck> onPathCompleted;
	public event Action<Truck> onStructureIsUnreachable;
	public event Action<Truck> onUploadCompleted;

	public enum State {
		None,
		Follow
	}

	public Movement movement;
	public Effect explosionEffect;
	public State state;
	public Structure structure;

	public AudioSource audioSource;
	public Interval enginePitchRange;
	public Interval engineVolumeRange;
	private float engineRate;

	public int maxContainersCount = 5;
	public UITruckStatusBar statusBarPrefab;
	public float statusBarOffset;
	public int resources;
	public int containerCapacity;
	public int containersCount;
	protected UITruckStatusBar statusBar;
	protected InformationLayer informationLayer;

	private void OnEnable()
	{
		RestoreHealth(1f);
		structure = null;
		state = State.None;

		// Set initial engine sound
		engineRate = 0f;
		audioSource.volume = engineVolumeRange.Lerp(engineRate);
		audioSource.pitch = enginePitchRange.Lerp(engineRate);
	}

	public override void Init()
	{
		base.Init();
		if (statusBarPrefab != null)
		{
			if (informationLayer == null)
			{
				informationLayer = InformationLayer.Find();
				statusBar = statusBarPrefab.Instantiate<UITruckStatusBar>(Vector3.zero, Quaternion.identity, null);
				statusBar.SetTruck(this, statusBarOffset);
			}
			statusBar.disable = false;
			informationLayer.AddStatusBar(statusBar);
		}
	}

	public override void Explose()
	{
		if (explosionEffect != null)
		{
			explosionEffect.Instantiate(position, rotation);
		}

		if (statusBar != null)
		{
			informationLayer.RemoveStatusBar(statusBar);
			statusBar.disable = true;
		}

		movement.Reset();
		Destroy();
	}

	public override void Destroy()
	{
		base.Destroy();
		Remove();
	}

	public void Load(int value)
	{
		resources += value;
		containersCount++;

		SetProgress((float)containersCount / (float)maxContainersCount);
	}

	public int Upload()
	{
		var result = Mathf.Min(resources, containerCapacity);
		resources -= result;
		containersCount--;

		SetProgress((float)containersCount / (float)maxContainersCount);

		return result;
	}

	public void InterruptUpload()
	{
		if (onStructureIsUnreachable != null)
		{
			onStructureIsUnreachable.Invoke(this);
		}
	}

	public void ResetResources()
	{
		resources = 0;
		containersCount = 0;
		SetProgress(0f);
	}

	#region Monobehaviour

	private void FixedUpdate()
	{
		if (state == State.Follow && GetTick(DELAT))
		{
			if (structure != null && structure.alive)
			{
				if (Utils.IsRangeLow(position, structure.position, structure.interactiveRadius))
				{
					movement.Stop();
					state = State.None;
					if (onPathCompleted != null)
					{
						onPathCompleted.Invoke(this);
					}
				}
				else if (Utils.IsDistanceHigh(movement.destinationPoint, structure.position, structure.interactiveRadius))
				{
					Follow(structure);
				}
			}
			else if (onStructureIsUnreachable != null)
			{
				onStructureIsUnreachable.Invoke(this);
			}
		}

		// Update engine sound
		if (movement.isMoving)
		{
			if (engineRate < 1f)
			{
				engineRate = Mathf.Clamp01(engineRate + Time.deltaTime);
				audioSource.volume = engineVolumeRange.Lerp(engineRate);
				audioSource.pitch = enginePitchRange.Lerp(engineRate);
			}
		}
		else if (engineRate > 0f)
		{
			engineRate = Mathf.Clamp01(engineRate - Time.deltaTime);
			audioSource.volume = engineVolumeRange.Lerp(engineRate);
			audioSource.pitch = enginePitchRange.Lerp(engineRate);
		}
	}

	#endregion

	public void Follow(Structure structure)
	{
		this.structure = structure;
		state = State.Follow;
		movement.Move(structure.position + (position - structure.position).normalized * (structure.interactiveRadius - 1f));
	}

	public void SetProgress(float value)
	{
		if (statusBar != null)
		{
			statusBar.SetStatus(value);
		}
	}

	public void CompleteUpload()
	{
		if (onUploadCompleted != null)
		{
			onUploadCompleted.Invoke(this);
		}
	}

	#region Editor

#if (UNITY_EDITOR)

	private void OnDrawGizmosSelected()
    {
		Gizmos.color = Color.yellow;
		Gizmos.DrawWireSphere(position, bound);
	}

#endif

	#endregion
}
