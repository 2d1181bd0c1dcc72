/*
 * Plays interface sounds for buttons, dialogs and the action bar. Start hands each serialized
 * group this manager, and the groups subscribe to their controls' events and send the matching
 * clip to Play. Play rotates through audioSources and stops the chosen source before playing.
 * Groups must be initialized before their events fire, since the handlers use the stored manager.
 */
using UnityEngine;

public class UISoundManager : MonoBehaviour
{
    public AudioSource[] audioSources;

    public ButtonSound[] buttonsSounds;
    public DialogSound[] dialogsSounds;
    public ActionBarSound actionBar;

    private int audioSourceIndex = 0;

    private void Start()
    {
        for (int i = 0; i < buttonsSounds.Length; i++)
        {
            buttonsSounds[i].Init(this);
        }

        for (int i = 0; i < dialogsSounds.Length; i++)
        {
            dialogsSounds[i].Init(this);
        }

        actionBar.Init(this);
    }

    public void Play(AudioClip clip)
    {
        AudioSource audioSource = GetAudioSource();
        audioSource.Stop();
        audioSource.clip = clip;
        audioSource.Play();
    }

    private AudioSource GetAudioSource()
    {
        // The index is advanced before use, so the first sound plays on the second source when
        // there are several.
        audioSourceIndex = (audioSourceIndex + 1) % audioSources.Length;
        return audioSources[audioSourceIndex];
    }

    /// <summary>
    /// Serializable so its clips and action bar can be set in the inspector on the manager.
    /// </summary>
    [System.Serializable]
    public class ActionBarSound
    {
        public AudioClip focusSound;
        public AudioClip clickSound;
        public ActionBar actionBar;
        private UISoundManager manager;

        public void Init(UISoundManager manager)
        {
            this.manager = manager;
            // Both handlers are attached whenever the action bar is set, even if a clip is
            // missing.
            if (actionBar != null)
            {
                actionBar.onButtonFocused += OnButtonFocused;
                actionBar.onButtonClicked += OnButtonClicked;
            }
        }

        private void OnButtonFocused(ActionBar actionBar, int index)
        {
            manager.Play(focusSound);
        }

        private void OnButtonClicked(ActionBar actionBar, int index)
        {
            manager.Play(clickSound);
        }
    }

    [System.Serializable]
    public class ButtonSound
    {
        public string name;
        public AudioClip focusSound;
        public AudioClip clickSound;
        public UIButton[] buttons;
        private UISoundManager manager;

        public void Init(UISoundManager manager)
        {
            this.manager = manager;
            for (int i = 0; i < buttons.Length; i++)
            {
                // Handlers are attached only for clips that are set, so a group without a focus or
                // click sound adds no listener for it.
                if (focusSound != null)
                {
                    buttons[i].onFocused += OnButtonFocused;
                }

                if (clickSound != null)
                {
                    buttons[i].onClicked += OnButtonClicked;
                }
            }
        }

        private void OnButtonFocused(UIButton button)
        {
            manager.Play(focusSound);
        }

        private void OnButtonClicked(UIButton button)
        {
            manager.Play(clickSound);
        }
    }

    [System.Serializable]
    public class DialogSound
    {
        public string name;
        public AudioClip openSound;
        public AudioClip closeSound;
        public UIScreen[] screens;
        private UISoundManager manager;

        public void Init(UISoundManager manager)
        {
            this.manager = manager;
            for (int i = 0; i < screens.Length; i++)
            {
                // As with buttons, each screen gets only the listeners whose clips exist.
                if (openSound != null)
                {
                    screens[i].onShowed += OnScreenShowed;
                }

                if (closeSound != null)
                {
                    screens[i].onClosed += OnScreenClosed;
                }
            }
        }

        private void OnScreenShowed(UIScreen screen)
        {
            manager.Play(openSound);
        }

        private void OnScreenClosed(UIScreen screen)
        {
            manager.Play(closeSound);
        }
    }
}
