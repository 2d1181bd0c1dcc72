/*
 * Shows end-of-game counts padded to five digits, starts the battle rank bar animation, and relays
 * the exit button as onExitClicked.
 */
using UnityEngine;

public class GameOverScreen : UIScreen {

	public UIButton exitButton;
	public UIText structuresLabel;
	public UIText resourcesLabel;
	public UIText unitsLabel;
	public BattleRankBar battleRankBar;

	public event System.Action<GameOverScreen> onExitClicked;

	void Start ()
	{
		exitButton.onClicked += (UIButton a) => {
		
			if (onExitClicked != null) {

				onExitClicked(this);
			}
		};
	}

	public void Show (int structures, int resources, int units, int rank, float startProgerss, float endProgress)
	{

		structuresLabel.text	= FormatNumber (structures);
		resourcesLabel.text		= FormatNumber (resources);
		unitsLabel.text			= FormatNumber (units);
		
		battleRankBar.SetBattleRankData (rank, startProgerss, endProgress);
		
		Show ();
	}

	void Update () {}

	private string FormatNumber (int value)
	{
		
		string result = string.Empty;
		
		// Adds a zero for each power of ten above the value, then appends the value itself. 42
		// gives 00042, zero or a negative value gives 00000, and 10000 or more is printed
		// unchanged.
		for (int e = 4; e>=0; e--) {
			
			if (Mathf.Pow(10, e) > value) {
				
				result += "0";

				continue;
			}
			
			result += value;
			
			break;
		}
		
		return result;
	}
}
