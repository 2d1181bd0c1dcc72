/*
 * Entry point of the main menu. Start unpauses the game, wires the menu buttons and sub-screens,
 * starts the menu music, and decides whether to open with the rate dialog or the menu itself.
 * Closing any sub-screen returns to the menu. Resume and New Game both show the loading screen and
 * load the map, and New Game first advances the scenario session.
 */
using UnityEngine;

public class MainMenu : UIScreen
{

	public UIButton resumeGameButton;
	public UIButton newGameButton;
	public UIButton achievementButton;
	public UIButton moreGamesButton;
	public UIButton upgradesButton;

	public UIText	rankLabel;
	public UIText	pointsLabel;

	public UpgradesScreen upgradesScreen;
	public AchievementsScreen achievementsScreen;
	public ConfirmDialog exitDialog;
	public ConfirmDialog rateDialog;

	public LoadingScreen loadingScreen;

	public int rateAppBattleRank = 10;

	private const string RANK_FORMAT		= "Rank {0}";
	private const string POINTS_FORMAT		= "Points : {0}";
	
	private const string RATE_COMPLETED		= "game.rate.completed";

	private AchievementsController achievementsController;

	private SoundManager soundManager;

	private void Start () {
	
		Game.SetPause (false);

		// Resume is only available while a scenario is in progress.
		resumeGameButton.disable = !Scenario.inProgress;

		resumeGameButton.onClicked += OnResumeClicked;
		newGameButton.onClicked += OnNewGameClicked;
		upgradesButton.onClicked += OnUpgardesClicked;
		achievementButton.onClicked += OnAchievementButtonClicked;
		moreGamesButton.onClicked += OnMoreGamesButtonClicked;
	
		rateDialog.onClosed += (UIScreen a) => {

			Show ();
		};

		upgradesScreen.onClosed += (UIScreen a) => {

			Show ();
		};

		achievementsScreen.onClosed += (UIScreen a) => {

			Show ();
		};

		exitDialog.onClosed += (UIScreen a) => {
		
			Show ();
		};
	
		exitDialog.onConfirmed += (ConfirmDialog a) => {
		
			Application.Quit ();
		};
	
		Game.InitAudioListaner ();

		soundManager = SoundManager.Find ();

		soundManager.SetMenuTheme ();
		
		achievementsController = AchievementsController.Find ();
		
		if (achievementsController != null) {

			achievementsController.onAchievementCompleted += OnAchievementCompleted;
		}
		
		// The rate prompt appears at most once. When the battle rank reaches rateAppBattleRank,
		// the dialog is shown instead of the menu and the key is stored, and closing the dialog
		// brings the menu up.
		if (PlayerPrefs.HasKey (RATE_COMPLETED)) {
		
			Show ();

		} else {
		
			if (Player.battleRank >= rateAppBattleRank) {
			
				rateDialog.onConfirmed += OnRateDialogConfirmed;
				
				rateDialog.Show ();
				
				PlayerPrefs.SetInt (RATE_COMPLETED, 1);

			} else {
			
				Show ();
			}
		}
	}
	
	private void OnRateDialogConfirmed (ConfirmDialog dialog)
	{
	
		// Closes the dialog before opening the store page.
		dialog.Close ();
				
		AppStoreController.OpenApp ();
	}

	private void OnRateDialogClosed (UIScreen dialog)
	{
	
		dialog.Close ();
	}

	private void OnMoreGamesButtonClicked (UIButton button)
	{
	
		AppStoreController.OpenMoreGames ();
	}
	
	private void OnAchievementCompleted (AchievementsController controller, Achievement achievement)
	{

		soundManager.Play (SoundManager.Sound.Notification);
	}
	
	private void OnAchievementButtonClicked (UIButton button)
	{
		
		if (achievementsController != null) {
			
			achievementsScreen.Show (achievementsController);
		}
	}

	private void OnResumeClicked (UIButton button)
	{
	
		loadingScreen.Show ();

		Game.LoadMap ();
	}

	public override void ViewWillAppear ()
	{
	
		UpdatePlayerInfo ();
	}

	private void UpdatePlayerInfo ()
	{
	
		// The battle rank is shown one-based, so a stored rank of 0 reads as Rank 1.
		rankLabel.text		= string.Format (RANK_FORMAT, Player.battleRank + 1);
		pointsLabel.text 	= string.Format (POINTS_FORMAT, Player.GetFreePoints ());
	}

	private void OnUpgardesClicked (UIButton button)
	{

		upgradesScreen.Show ();
	}

	private void OnNewGameClicked (UIButton button)
	{

		Scenario.session ++;

		loadingScreen.Show ();

		Game.LoadMap ();
	}

	private void Update ()
	{
	
		if (show) {
			
			if (Input.GetKeyDown (KeyCode.Escape)) {
			
				// Escape has to be pressed and then released while the menu is shown. The release
				// opens the exit dialog, and confirming that dialog quits the application.
				isFocused = true; 
			}
			
			if (isFocused && Input.GetKeyUp (KeyCode.Escape)) {

				isFocused = false;

				exitDialog.Show ();
			}
		}
	}


	private void OnApplicationPause (bool pause)
	{

		if (pause) {

			// Saves preferences, including the rate flag, when the app is paused or quits.
			PlayerPrefs.Save ();
		}
	}

	private void OnApplicationQuit ()
	{

		PlayerPrefs.Save ();
	}
}
