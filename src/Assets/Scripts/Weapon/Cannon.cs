/*
 * Fires one projectile per attack from its fire points in turn. Each shot plays a recoil animation
 * for that barrel and a randomly chosen, pitch-varied sound, cycling through several audio
 * sources.
 */
using System;
using UnityEngine;

public class Cannon : Weapon {

	private int firePointIndex;

	public Mount mountPrefab;
	public Transform[] firePoints;
	public WeaponAnimation fireAnimation;

	public AudioSource[] audioSources;
	public AudioClip[] audioClips;
	public Interval soundPitch;
	private int audioSourceIndex;
	private int audioClipIndex;
	
	#region MonoBehaviour

	private void OnEnable()
	{
		// Resets aim, rotation and reload when re-enabled, and silences any sound still playing.
		aimRotation = Quaternion.identity;
		localRotation = Quaternion.identity;
		reloadTimer = 0f;

		for (int i = 0; i < audioSources.Length; i++)
		{
			audioSources[i].Stop();
		}
	}

	#endregion

	#region Weapon

	public override void Attack(Target target)
	{
		// Create new Mount
		var index = firePointIndex++ % firePoints.Length;
		var firePoint = firePoints[index];
		var mount = mountPrefab.Instantiate(firePoint.position, firePoint.rotation);

		// Init Mount
		mount.Init(target, new Damage(damage));

		PlaySound();

		// Play fire animation
		if (fireAnimation != null)
		{
			// The animation index matches the fire point, so only the barrel that fired recoils.
			fireAnimation.Play(index);
		}

		base.Attack(target);
	}

	#endregion

	#region Virtual

	protected virtual void PlaySound()
	{
		if(audioSources.Length > 0 && audioClips.Length > 0)
		{
			// Rotating through sources lets a new shot play without cutting off the one before it.
			AudioSource audioSource = audioSources[audioSourceIndex++ % audioSources.Length];
			audioSource.Stop();
			audioSource.clip = GetRandomClip();
			audioSource.pitch = soundPitch.random;
			audioSource.Play();
		}
	}

	private AudioClip GetRandomClip()
	{
		return audioClips[UnityEngine.Random.Range(0, audioClips.Length)];
	}

	#endregion
}
