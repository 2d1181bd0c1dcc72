/*
 * Fires a timed salvo of rockets, one per launch point, all at a single target. Update launches
 * one rocket every launchDelay, starting at a random point, and hides each point after use.
 * OnReloaded shows all points again.
 */
using UnityEngine;

public class RocketLauncher : Weapon {

    public Mount mountPrefab;
	public AObject[] launchPoints;
	public float launchDelay = 0.1f;
	private int pointIndexOffset;
	private int launchCount;
	private float launchTimer;
	private Target target;

	public AudioSource[] audioSources;
	public AudioClip audioClip;
	public Interval soundPitch;
	private int audioSourceIndex;

	#region MonoBehaviour

	private void OnEnable()
	{
		aimRotation = Quaternion.identity;
		localRotation = Quaternion.identity;
		reloadTimer = 0f;
		launchTimer = 0f;
		launchCount = 0;
		// Clears the target of any salvo that was interrupted by disabling.
		target = null;
		for (int i = 0; i < launchPoints.Length; i++)
		{
			launchPoints[i].show = true;
		}

		for (int i = 0; i < audioSources.Length; i++)
		{
			audioSources[i].Stop();
		}
	}

	private void Update()
	{
		if (launchCount > 0)
		{
			if((launchTimer -= Time.deltaTime) <= 0f)
			{
				// Walks the points from a random start, e.g. 3 points with offset 1: launchCount
				// 3, 2, 1 gives indices 1, 2, 0.
				var index = (launchPoints.Length - launchCount + pointIndexOffset) % launchPoints.Length;
				var launchPoint = launchPoints[index];

				var mount = mountPrefab.Instantiate(launchPoint.position, launchPoint.rotation);
				// Every rocket in the salvo uses the target stored by the last Attack.
				mount.Init(target, new Damage(damage));

				launchPoint.show = false;

				PlaySound();

				// The timer is only rearmed mid-salvo, so the next salvo's first rocket fires on
				// the next frame.
				if ((launchCount -= 1) > 0)
				{
					launchTimer = launchDelay;
				}
			}
		}
	}

	#endregion

	#region Weapon

	public override void Attack(Target target)
	{
		this.target = target;
		launchCount = launchPoints.Length;
		// The random start changes which tube fires first on each salvo.
		pointIndexOffset = UnityEngine.Random.Range(0, launchCount);

		base.Attack(target);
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
			// Cycling through sources lets rockets launched close together play overlapping
			// sounds.
			AudioSource audioSource = audioSources[audioSourceIndex++ % audioSources.Length];
			audioSource.Stop();
			audioSource.clip = audioClip;
			audioSource.pitch = soundPitch.random;
			audioSource.Play();
		}
	}

	#endregion
}
