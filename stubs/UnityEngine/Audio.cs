// Stand-in for the Unity engine: audio keeps its state and prints a line when a clip starts
// ("Sound: <clip>", not while the listener's volume is 0) or a mixer snapshot is taken ("Snapshot: <name>"); nothing is heard.
namespace UnityEngine
{
	public class AudioClip : Object
	{
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			return new AudioClip { name = name };
		}
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		public bool playOnAwake { get; set; } = true;

		// Plays the clip from its start, on an enabled source of an active object; heard unless the listener is muted.
		public void Play()
		{
			if (clip == null || !isActiveAndEnabled || AudioListener.volume == 0f) {
				return;
			}
			UnityHost.Host.Print("Sound: " + clip.name);
		}

		public void Stop()
		{
		}

		internal override void SendEnable()
		{
			if (playOnAwake) {
				Play();
			}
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
