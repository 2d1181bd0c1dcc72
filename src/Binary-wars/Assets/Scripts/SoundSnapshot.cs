/*
 * Moves itself to a point and plays a clip there, cutting any current clip.
 */
using UnityEngine;

public class SoundSnapshot : AObject
{
    public AudioSource audioSource;

    public void Play(AudioClip clip, Vector3 point)
    {
        audioSource.Stop();
        position = point;
        audioSource.clip = clip;
        audioSource.Play();
    }
}
