/*
 * Fires a timed salvo with one rocket per launch point, starting at a random point and spreading
 * the rockets over a copied target list in turn. Update launches a rocket every launchDelay and
 * hides the point it used. OnReloaded shows all points again.
 */
using System.Collections.Generic;
using UnityEngine;

public class MultiRocketLauncher : Weapon {

    public Mount mountPrefab;
	public AObject[] launchPoints;
	public float launchDelay = 0.1f;
	private int pointIndexOffset;
	private int launchCount;
	private float launchTimer;

	private List<Target> targets = new List<Target>();

	public AudioSource[] audioSources;
	public AudioClip audioClip;
	public Interval soundPitch;
	private int targetIndex;
	private int audioSourceIndex;

	#region MonoBehaviour

	private void OnEnable()
	{
		aimRotation = Quaternion.identity;
		localRotation = Quaternion.identity;
		reloadTimer = 0f;
		launchTimer = 0f;
		launchCount = 0;
		targets.Clear();
		for (int i = 0; i < launchPoints.Length; i++)
		{
			launchPoints[i].show = true;
		}
	}

	private void Update()
	{
		if (launchCount > 0)
		{
			if((launchTimer -= Time.deltaTime) <= 0f)
			{
				// Walks the points from a random start, e.g. 4 points with offset 2: launchCount
				// 4, 3, 2, 1 gives indices 2, 3, 0, 1.
				var index = (launchPoints.Length - launchCount + pointIndexOffset) % launchPoints.Length;
				var launchPoint = launchPoints[index];

				// Targets are used round-robin, so with fewer targets than points some targets get
				// several rockets.
				var target = targets[targetIndex++ % targets.Count];
				var mount = mountPrefab.Instantiate(launchPoint.position, launchPoint.rotation);
				mount.Init(target, new Damage(damage));

				launchPoint.show = false;

				PlaySound();

				// The timer is only rearmed mid-salvo; it is left at or below zero afterwards, so
				// the next salvo's first rocket fires on the next frame.
				if ((launchCount -= 1) > 0)
				{
					launchTimer = launchDelay;
				}
			}
		}
	}

	#endregion

	#region Weapon

	public override void Attack(List<Target> targets)
	{
		this.targets.Clear();
		// The list is copied so the salvo keeps its own targets whatever the caller does to its
		// list later.
		this.targets.AddRange(targets);
		targetIndex = 0;
		
		launchCount = launchPoints.Length;
		// The random start changes which tube fires first on each salvo.
		pointIndexOffset = UnityEngine.Random.Range(0, launchCount);

		base.Attack(targets);
	}

	protected override void OnReloaded()
	{
		for (int i = 0; i < launchPoints.Length; i++)
		{
			launchPoints[i].show = true;
		}
	}

	protected virtual void PlaySound()
	{
		if (audioSources.Length > 0)
		{
			AudioSource audioSource = audioSources[audioSourceIndex++ % audioSources.Length];
			audioSource.Stop();
			audioSource.clip = audioClip;
			audioSource.pitch = soundPitch.random;
			audioSource.Play();
		}
	}

	#endregion
}
