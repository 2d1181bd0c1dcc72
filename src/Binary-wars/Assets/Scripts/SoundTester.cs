/*
 * Plays a random clip every delay seconds at a random pitch, rotating through its audio sources,
 * under the battle theme.
 */
using UnityEngine;

public class SoundTester : MonoBehaviour
{
    public AudioSource[] audioSources;
    public AudioClip[] audioClips;

    public float delay = 0.25f;
    public Interval soundPitch;

    private int firePointIndex;
    private int audioSourceIndex;
    private int audioClipIndex;

    private float timer;

    private void Start()
    {
        SoundManager soundManager = SoundManager.Find();
        if (soundManager != null)
        {
            soundManager.SetBattleTheme();
        }
    }

    private void Update()
    {
        if ((timer += Time.deltaTime) >= delay)
        {
            PlaySound();
            // Resetting to zero drops any overshoot past delay.
            timer = 0;
        }
    }

    private void PlaySound()
    {
        if(audioSources.Length > 0 && audioClips.Length > 0)
        {
            AudioSource audioSource = audioSources[audioSourceIndex++ % audioSources.Length];
            audioSource.Stop();
            audioSource.clip = GetRandomClip();
            audioSource.pitch = soundPitch.random;
            audioSource.Play();
        }
    }

    private AudioClip GetRandomClip()
    {
        // Steps forward 1 to Length-1 places, so the same clip never plays twice in a row when
        // there are several. With four clips at index 2, a step of 3 gives (2+3)%4 = 1.
        audioClipIndex = (audioClipIndex + UnityEngine.Random.Range(1, audioClips.Length)) % audioClips.Length;
        return audioClips[audioClipIndex];
    }
}
