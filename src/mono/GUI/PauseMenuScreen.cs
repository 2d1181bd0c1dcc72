/*
 * Pause menu that turns its resume, exit and sound buttons into onResumeClicked,
 * onSurrenderClicked and onSoundClicked. Pressing Escape and then releasing it while the menu is
 * shown also counts as resume.
 */
using UnityEngine;

public class PauseMenuScreen : UIScreen {

	public UIButton resumeButton;
	public UIButton soundButton;
	public UIButton exitButton;

	public event System.Action<PauseMenuScreen> onResumeClicked;
	public event System.Action<PauseMenuScreen> onSurrenderClicked;
	public event System.Action<PauseMenuScreen> onSoundClicked;

	void Start () {

		resumeButton.onClicked += (UIButton a) => {

			if (onResumeClicked != null) {
			
				onResumeClicked (this);
			}
		};

		exitButton.onClicked += (UIButton a) => {

			if (onSurrenderClicked != null) {
			
				onSurrenderClicked (this);
			}
		};

		soundButton.onClicked += (UIButton a) => {

			if (onSoundClicked != null) {
			
				onSoundClicked (this);
			}
		};
	}

	public void SetSoundMode (bool value)
	{
	
		UIIndicatorButtonView view = soundButton.view as UIIndicatorButtonView;

		// Indicator state 0 marks sound as on and state 1 marks it as off.
		view.SetIndicatorState (value ? 0 : 1);
	}

	void Update ()
	{
	
		if (show) {
			
			if (Input.GetKeyDown (KeyCode.Escape)) {
			
				isFocused = true; 
			}
			
			if (isFocused && Input.GetKeyUp (KeyCode.Escape)) {

				isFocused = false;

				if (onResumeClicked != null) {
				
					onResumeClicked (this);
				}
			}
		}
	}
}
