/*
 * Screen listing achievements. Show stores the controller, and when the screen appears each view
 * is filled from the achievement with the same index, or hidden if there is none.
 */
using UnityEngine;

public class AchievementsScreen : UIScreen 
{
	public UIButton closeButton;
	public AchievementView[] achievementViews;

	private AchievementsController achievementsController;

	private void Start()
	{
		closeButton.onClicked += c => Close();
	}

	public void Show(AchievementsController achievementsController)
	{
		// Must be set before the screen appears, since ViewDidAppear reads it.
		this.achievementsController = achievementsController;
		Show();
	}

	public override void ViewDidAppear()
	{
		for (int i = 0; i < achievementViews.Length; i++) {
			AchievementView view = achievementViews[i];
			Achievement achievement = achievementsController.GetAchievementByIndex(i);
			if (achievement != null) {
				view.description = achievement.description;
				view.completed = achievement.completed;
			} else {
				view.show = false;
			}
		}
	}
}
