// Stand-in for the Unity engine: audio keeps its state and prints a line when a clip starts
// ("Sound: <clip>") or a mixer snapshot is taken ("Snapshot: <name>"); nothing is heard.
using System;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		public float length { get; private set; } = 1f;   // seconds

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			return new AudioClip { name = name, length = (float)lengthSamples / frequency };
		}
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		public bool loop { get; set; }
		public bool mute { get; set; }
		public bool playOnAwake { get; set; } = true;

		[NonSerialized] private bool m_Playing;
		[NonSerialized] private bool m_Paused;
		[NonSerialized] private double m_Position;    // seconds into the clip when m_Since was taken
		[NonSerialized] private double m_Since;       // unscaled time, audio runs in real time

		private double elapsed
		{
			get { return m_Position + (m_Paused ? 0.0 : (Time.m_UnscaledTime - m_Since) * Math.Abs(pitch)); }
		}

		public bool isPlaying
		{
			get { return m_Playing && !m_Paused && clip != null && (loop || elapsed < clip.length); }
		}

		public float time
		{
			get { return clip == null ? 0f : (float)(loop ? elapsed % clip.length : Math.Min(elapsed, clip.length)); }
			set { m_Position = value; m_Since = Time.m_UnscaledTime; }
		}

		// Plays the clip from its start, on an enabled source of an active object.
		public void Play()
		{
			if (clip == null || !isActiveAndEnabled) {
				return;
			}
			m_Playing = true;
			m_Paused = false;
			m_Position = 0.0;
			m_Since = Time.m_UnscaledTime;
			UnityHost.Host.Print("Sound: " + clip.name);
		}

		public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
		{
			if (clip != null && isActiveAndEnabled) {
				UnityHost.Host.Print("Sound: " + clip.name);
			}
		}

		public void Stop()
		{
			m_Playing = false;
			m_Paused = false;
		}

		public void Pause()
		{
			if (!m_Paused) {
				m_Position = elapsed;
				m_Paused = true;
			}
		}

		internal override void SendEnable()
		{
			if (playOnAwake) {
				Play();
			}
		}

		internal override void SendDisable()
		{
			Stop();
		}
	}

	public class AudioListener : Behaviour
	{
		public static float volume { get; set; } = 1f;
	}
}

namespace UnityEngine.Audio
{
	public class AudioMixer : Object
	{
	}

	public class AudioMixerSnapshot : Object
	{
		public void TransitionTo(float timeToReach)
		{
			UnityHost.Host.Print("Snapshot: " + name);
		}
	}
}
