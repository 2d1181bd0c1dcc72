/*
 * Keeps the sound switch in PlayerPrefs and applies it to the global audio volume, pauses by
 * stopping game time, and loads the two scenes by name.
 */
using UnityEngine;

public static class Game
{
	private const string SOUND = "game.sound";
	private const string MAP_SCENE = "Map";
	private const string MAIN_MENU_SCENE = "MainMenu";

	public static bool sound {
		// A key that was never set reads as 1, so sound starts on.
		get { return PlayerPrefs.GetInt(SOUND, 1) == 1; }
		set {
			PlayerPrefs.SetInt(SOUND, value ? 1 : 0);
			InitAudioListaner();
		}
	}

	public static void SetPause(bool value)
	{
		Time.timeScale = value ? 0f : 1f;
	}

	// Applies the kept sound setting.
	public static void InitAudioListaner()
	{
		AudioListener.volume = sound ? 1f : 0f;
	}

	public static void LoadMap()
	{
		Application.LoadLevel(MAP_SCENE);
	}

	public static void LoadMainMenu()
	{
		Application.LoadLevel(MAIN_MENU_SCENE);
	}
}
