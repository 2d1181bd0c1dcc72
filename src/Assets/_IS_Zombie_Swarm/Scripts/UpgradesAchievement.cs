/*
 * Completes when an upgrade improvement leaves Player.totalLevel at exactly 30, then stops
 * listening. It does not subscribe if the achievement is already completed or no upgrades screen
 * exists.
 */
using UnityEngine;

public class UpgradesAchievement : Achievement
{
	public override void Init()
	{
		if (!completed)
		{
			UpgradesScreen upgradesScreen = UIController.Find<UpgradesScreen>();
			if(upgradesScreen != null) upgradesScreen.onUpgradeImproved += OnUpgradeImproved;
		}
	}

	private void OnUpgradeImproved(UpgradesScreen upgradeScreen)
	{
		if (Player.totalLevel == 30)
		{
			upgradeScreen.onUpgradeImproved -= OnUpgradeImproved;
			Complete();
		}
	}
}
