/*
 * Runs one sandstorm through three timed stages on the physics tick: fade in, hold, then fade out.
 * The audio volume ramps up and down with the fades. The storm animation is stopped as the
 * fade-out begins, and onFinished is raised once the fade-out ends.
 */
using UnityEngine;

public class SandStorm : Effect
{
	private const float SIZE = 12;

	public Interval time;

	public StormAnimation stormAnimation;
	public AudioSource audioSource;

	public float fadeTime = 5.0f;
	public float volume = 0.5f;

	private Stage stage = Stage.None;
	private float timer = 0.0f;


	public enum Stage
	{
		None,
		Start,
		Normal,
		End
	}


	public event System.Action<SandStorm> onFinished;


	void OnEnable()
	{
		stormAnimation.Play();
		audioSource.volume = 0;
		timer = fadeTime;
		stage = Stage.Start;
	}

	void FixedUpdate()
	{
		switch (stage)
		{
			case Stage.Start:
				timer -= Time.deltaTime;
				// Lerp's t rises from 0 to 1 as timer counts down. For example, with fadeTime 5
				// and volume 0.5, after 2 seconds the timer is 3, t is 0.4 and the volume is 0.2.
				audioSource.volume = Mathf.Lerp(0, volume, 1 - timer / fadeTime);
				if (timer <= 0)
				{
					stage = Stage.Normal;
					timer = time.random;
				}
				break;
			case Stage.Normal:
				timer -= Time.deltaTime;
				if (timer <= 0)
				{
					// Stopping here lets StormAnimation fade its alpha out while this End stage
					// fades the audio.
					stormAnimation.Stop();
					stage = Stage.End;
					timer = fadeTime;
				}
				break;
			case Stage.End:
				timer -= Time.deltaTime;
				audioSource.volume = Mathf.Lerp(volume, 0, 1 - timer / fadeTime);
				if (timer <= 0)
				{
					// Setting None ends all stage handling, so Finish fires only once per enable.
					stage = Stage.None;
					Finish();
				}
				break;
		}
	}

	public bool Contains(Vector3 point)
	{
		// The test works in the storm's local space: a square of half-width SIZE on x and z, with
		// y ignored and edges excluded.
		Vector3 localPoint = goTransform.InverseTransformPoint(point);
		return localPoint.x > -SIZE
			&& localPoint.x < SIZE
			&& localPoint.z > -SIZE
			&& localPoint.z < SIZE;
	}

	public void Finish()
	{
		if (onFinished != null)
		{
			onFinished(this);
		}
	}
}
