/*
 * Buys the player's six upgrades. Start wires each button to Upgrade with that stat's level, cost
 * and Player upgrade call. Upgrade applies the call only below MAX_LEVEL and with enough free
 * points, then refreshes the labels and raises onUpgradeImproved. UpdateLevels runs each time the
 * screen is about to appear and after each upgrade, writing the free points, each "level/max"
 * label and which buttons are disabled.
 */
using UnityEngine;

public class UpgradesScreen : UIScreen
{
	public UIButton closeButton;
	public UIText pointsLabel;

	public UIText damageLevelLabel;
	public UIText armorLevelLabel;
	public UIText ammoLevelLabel;
	public UIText incomeLevelLabel;
	public UIText resourcesLevelLabel;
	public UIText intelligenceLevelLabel;

	public UIButton damageButton;
	public UIButton armorButton;
	public UIButton ammoButton;
	public UIButton incomeButton;
	public UIButton resourcesButton;
	public UIButton intelligenceButton;

	public event System.Action<UpgradesScreen> onUpgradeImproved;

	/// <summary>
	/// For example, 7 free points read "Points : 7", and level 2 of 5 reads "2/5".
	/// </summary>
	private const string POINTS_FORMAT	= "Points : {0}";
	private const string LEVEL_FORMAT	= "{0}/{1}";

	void Start ()
	{
		closeButton.onClicked += (UIButton a) => {

			Close ();
		};

		// Level and cost are read inside the handler, so each click uses the current values rather
		// than those at Start.
		damageButton.onClicked += (UIButton a) => {

			Upgrade (Player.damageLevel, Player.GetDamageUpgradePoints (), () => Player.UpgradeDamageLevel ());
		};

		armorButton.onClicked += (UIButton a) => {

			Upgrade (Player.armorLevel, Player.GetArmorUpgradePoints (), () => Player.UpgradeArmorLevel ());
		};

		ammoButton.onClicked += (UIButton a) => {

			Upgrade (Player.ammoLevel, Player.GetAmmoUpgradePoints (), () => Player.UpgradeAmmoLevel ());
		};

		incomeButton.onClicked += (UIButton a) => {

			Upgrade (Player.incomeLevel, Player.GetIncomeUpgradePoints (), () => Player.UpgradeIncomeLevel ());
		};

		resourcesButton.onClicked += (UIButton a) => {

			Upgrade (Player.resourcesLevel, Player.GetResourcesUpgradePoints (), () => Player.UpgradeResourcesLevel ());
		};

		intelligenceButton.onClicked += (UIButton a) => {

			Upgrade (Player.intelligenceLevel, Player.GetIntellegenceUpgradePoints (), () => Player.UpgradeIntelligenceLevel ());
		};
	}

	public override void ViewWillAppear ()
	{
		UpdateLevels ();
	}

	private void Upgrade (int level, int points, System.Action upgrade)
	{
		// This repeats the test that disables the button, so a purchase is refused even if Upgrade
		// is reached while the button is enabled.
		if (level < Player.MAX_LEVEL && Player.GetFreePoints () >= points) {

			upgrade ();

			// Every button is refreshed, not only the bought one, because spending points can put
			// other upgrades out of reach.
			UpdateLevels ();

			if (onUpgradeImproved != null) {

				onUpgradeImproved (this);
			}
		}
	}

	private void UpdateLevels ()
	{
		int freePoints = Player.GetFreePoints ();

		pointsLabel.text = string.Format (POINTS_FORMAT, freePoints);

		SetLevel (damageLevelLabel, damageButton, Player.damageLevel, Player.GetDamageUpgradePoints (), freePoints);
		SetLevel (armorLevelLabel, armorButton, Player.armorLevel, Player.GetArmorUpgradePoints (), freePoints);
		SetLevel (ammoLevelLabel, ammoButton, Player.ammoLevel, Player.GetAmmoUpgradePoints (), freePoints);
		SetLevel (incomeLevelLabel, incomeButton, Player.incomeLevel, Player.GetIncomeUpgradePoints (), freePoints);
		SetLevel (resourcesLevelLabel, resourcesButton, Player.resourcesLevel, Player.GetResourcesUpgradePoints (), freePoints);
		SetLevel (intelligenceLevelLabel, intelligenceButton, Player.intelligenceLevel, Player.GetIntellegenceUpgradePoints (), freePoints);
	}

	private void SetLevel (UIText label, UIButton button, int level, int points, int freePoints)
	{
		label.text = string.Format (LEVEL_FORMAT, level, Player.MAX_LEVEL);

		// For example, with MAX_LEVEL 5, level 3, a cost of 4 and 2 free points, the label reads
		// "3/5" and the button is disabled because 2 < 4. At level 5 it is disabled whatever the
		// points.
		button.disable = level >= Player.MAX_LEVEL || freePoints < points;
	}
}
