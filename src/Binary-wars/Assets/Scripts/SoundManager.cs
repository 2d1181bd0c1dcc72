/*
 * Plays game sounds and switches mixer snapshots. Find returns the cached manager, or else one in
 * the scene, or else a copy of the SoundManager prefab from Resources, and Awake keeps it across
 * scene loads. Plain sounds rotate through audioSources and positioned ones through
 * soundSnapshots. Each picks the next entry and cuts whatever that entry was still playing.
 */
using UnityEngine;
using UnityEngine.Audio;

public class SoundManager : MonoBehaviour
{
    /// <summary>
    /// audioClips is indexed by this enum's value, so the clip array must follow the same order.
    /// </summary>
    public enum Sound
    {
        StartConstruction,
        ConstructionDone,
        SwitchElement,
        GameOver,
        Notification,
        ConstructionRepair,
        ConstructionRefund,
        PickUpResources,
        SelectElement,
        ConstructionUpgarde,
        ConstructionError
    }

    public AudioMixer audioMixer;

    public AudioMixerSnapshot menuSnapshot;
    public AudioMixerSnapshot gameSnapshot;
    public AudioMixerSnapshot pauseSnapshot;
    public AudioMixerSnapshot battleSnapshot;
    public AudioMixerSnapshot gameOverSnapshot;

    public AudioSource[] audioSources;
    public SoundSnapshot[] soundSnapshots;
    public AudioClip[] audioClips;

    private int audioSourceIndex = 0;
    private int sourceSnapshotIndex = 0;

    private static SoundManager managerReference;

    public static SoundManager Find()
    {
        if (managerReference == null)
        {
            managerReference = (SoundManager)FindObjectOfType(typeof(SoundManager));
            if (managerReference == null)
            {
                GameObject obj = Instantiate(Resources.Load("SoundManager", typeof(GameObject))) as GameObject;
                managerReference = obj.GetComponent<SoundManager>();
            }
        }
        return managerReference;
    }

    private void Awake()
    {
        DontDestroyOnLoad(this);
    }

    public void Play(Sound sound)
    {
        AudioSource audioSource = GetAudioSource();
        audioSource.Stop();
        audioSource.clip = audioClips[(int)sound];
        audioSource.Play();
    }

    public void Play(Sound sound, Vector3 point)
    {
        SoundSnapshot soundSnapshot = GetSoundSnapshot();
        soundSnapshot.Play(audioClips[(int)sound], point);
    }

    private SoundSnapshot GetSoundSnapshot()
    {
        // The index is advanced before use, so with three snapshots the first calls take 1, 2, 0,
        // 1.
        sourceSnapshotIndex = (sourceSnapshotIndex + 1) % soundSnapshots.Length;
        return soundSnapshots[sourceSnapshotIndex];
    }

    private AudioSource GetAudioSource()
    {
        audioSourceIndex = (audioSourceIndex + 1) % audioSources.Length;
        return audioSources[audioSourceIndex];
    }

    public float snapshotTransitionTime = 2.0f;

    public void SetMenuTheme()
    {
        menuSnapshot.TransitionTo(snapshotTransitionTime);
    }

    public void SetGameTheme()
    {
        gameSnapshot.TransitionTo(snapshotTransitionTime);
    }

    /// <summary>
    /// Pause switches at once, while the other themes fade over snapshotTransitionTime.
    /// </summary>
    public void SetPauseTheme()
    {
        pauseSnapshot.TransitionTo(0);
    }

    public void SetBattleTheme()
    {
        battleSnapshot.TransitionTo(snapshotTransitionTime);
    }

    public void SetGameOverTheme(float time = 1)
    {
        gameOverSnapshot.TransitionTo(time);
    }
}
