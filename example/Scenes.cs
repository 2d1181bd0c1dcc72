// Part of the example, a stand-in for the host (Unity's scenes, prefabs and player loop): it builds the scenes in code and runs the game.
using UnityEngine;
using UnityEngine.Audio;
using UnityHost;

namespace Example
{
	// The scenes the game loads (Game.LoadMainMenu / Game.LoadMap) and its Resources (the SoundManager prefab).
	public static class Scenes
	{
		public const string MAIN_MENU = "MainMenu";
		public const string MAP = "Map";
		public const string SOUND_MANAGER = "SoundManager";

		private const int SOUND_SOURCES = 4;
		private const int SOUND_SNAPSHOTS = 4;
		private const float SNAPSHOT_TRANSITION_TIME = 2f;

		public static void Register()
		{
			Host.RegisterScene(MAIN_MENU, MainMenuScene.Build);
			Host.RegisterScene(MAP, BuildMap);
			Host.RegisterResource(SOUND_MANAGER, BuildSoundManager().gameObject);
		}

		private static void BuildMap()
		{
			MapWorld.Build();
			MapUi.Build();
		}

		// The UI camera of the loaded scene.
		public static Camera FindUiCamera()
		{
			UIController controller = UIController.Find();
			return controller != null ? controller.uiCamera : null;
		}

		// Themes (mixer snapshots) and the game's sounds, one clip per SoundManager.Sound in its order.
		private static SoundManager BuildSoundManager()
		{
			SoundManager manager = UiKit.Part<SoundManager>(SOUND_MANAGER, null);
			manager.audioMixer = new AudioMixer { name = "Mixer" };
			manager.menuSnapshot = new AudioMixerSnapshot { name = "Menu" };
			manager.gameSnapshot = new AudioMixerSnapshot { name = "Game" };
			manager.pauseSnapshot = new AudioMixerSnapshot { name = "Pause" };
			manager.battleSnapshot = new AudioMixerSnapshot { name = "Battle" };
			manager.gameOverSnapshot = new AudioMixerSnapshot { name = "GameOver" };
			manager.snapshotTransitionTime = SNAPSHOT_TRANSITION_TIME;

			manager.audioSources = UiKit.Sources(manager.transform, SOUND_SOURCES);
			manager.soundSnapshots = new SoundSnapshot[SOUND_SNAPSHOTS];
			for (int i = 0; i < SOUND_SNAPSHOTS; i++) {
				SoundSnapshot snapshot = UiKit.Part<SoundSnapshot>("Snapshot" + i, manager.transform);
				snapshot.audioSource = snapshot.gameObject.AddComponent<AudioSource>();
				snapshot.audioSource.playOnAwake = false;
				manager.soundSnapshots[i] = snapshot;
			}

			string[] sounds = System.Enum.GetNames(typeof(SoundManager.Sound));
			manager.audioClips = new AudioClip[sounds.Length];
			for (int i = 0; i < sounds.Length; i++) {
				manager.audioClips[i] = UiKit.Clip(sounds[i]);
			}
			return UiKit.Prefab(manager);
		}
	}
}
