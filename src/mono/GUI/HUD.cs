/*
 * In-game overlay that turns the pause button, or an Escape press followed by its release, into
 * onPauseClicked, and reappears when the pause menu or the information screen closes. It also
 * delivers delayed text messages. AddDeferredMessage stores a message with a delay, and
 * FixedUpdate counts the delays down and moves due messages into a first-in, first-out queue.
 * Queued messages are handed to the game messenger one at a time, each with a notification sound,
 * whenever the messenger reports it is ready.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class HUD : UIScreen {

	public ActionBar actionBar;
	public PlayerInfoBar playerInfoBar;
	public InteractiveElementController elementController;
	public MiniMapView miniMapView;

	public UIButton pauseButton;
	public PauseMenuScreen pauseMenuScreen;

	public GameOverScreen gameOverScreen;
	public LoadingScreen loadingScreen;
	public InformationScreen informationScreen;

	public UIGameMessanger gameMessanger;

	[System.Serializable]
	public class DeferredMessage {
	
		public string text;
		public float time;
		public bool icon;
		private float timer;

		/// <summary>
		/// timer holds the delay before the message is shown, while time is how long the messenger
		/// displays the text.
		/// </summary>
		public DeferredMessage(string text, float time, bool icon, float timer) {
		
			this.text = text;
			this.time = time;
			this.icon = icon;
			this.timer = timer;
		}

		public bool Update(float deltaTime) {
		
			timer -= deltaTime;

			return timer <= 0.0f;
		}
	}

	public List<DeferredMessage> deferredMessages;

	private Queue<DeferredMessage> messagesQueue = new Queue<DeferredMessage> ();

	public event System.Action<HUD> onPauseClicked;

	private SoundManager soundManager;

	void Start () {

		pauseButton.onClicked += (UIButton a) => {

			if (onPauseClicked != null) {
			
				onPauseClicked (this);
			}
		};

		pauseMenuScreen.onClosed += (UIScreen a) => {

			Show ();
		};

		informationScreen.onClosed += (UIScreen a) =>
		{
			Show();
		};

		soundManager = SoundManager.Find ();
	}

	public void Hide() {

		show = false;
	}

	void FixedUpdate ()
	{

		float deltaTime = Time.deltaTime;

		int i = 0;

		// The index only advances when nothing was removed, because Remove shifts the following
		// items down into slot i.
		while (i < deferredMessages.Count) {
		
			DeferredMessage item = deferredMessages[i];
			
			if (item.Update(deltaTime)) {
				
				messagesQueue.Enqueue (item);
				
				deferredMessages.Remove (item);

			} else {

				i ++;
			}
		}

		// At most one message is shown per fixed step, and only when the messenger is ready, so
		// due messages wait in their order.
		if (messagesQueue.Count > 0 && gameMessanger.ready) {
		
			DeferredMessage message = messagesQueue.Dequeue ();
		 
			gameMessanger.Show (message.text, message.time, message.icon);

			soundManager.Play (SoundManager.Sound.Notification);
		}
	}

	public void AddDeferredMessage(float delay, string text, float time = 2f, bool icon = false) {
	
		DeferredMessage deferredMessage = new DeferredMessage (text, time, icon, delay);
	
		deferredMessages.Add (deferredMessage);
	}

	void Update ()
	{
	
		if (show) {
			
			if (Input.GetKeyDown (KeyCode.Escape)) {
			
				// Escape must be pressed while the HUD is shown before its release counts, so a
				// release with no matching press is ignored.
				isFocused = true; 
			}
		
			if (isFocused && Input.GetKeyUp (KeyCode.Escape)) {

				isFocused = false;

				if (onPauseClicked != null) {
				
					onPauseClicked (this);
				}
			}
		}
	}
}
