/*
 * Completes once a scenario phase finishes with phaseIndex at or past the configured one, and does
 * not subscribe at all if the achievement is already completed.
 */
using UnityEngine;

public class ProgressAchievement : Achievement
{
	public int phaseIndex;

	public override void Init()
	{
		if (!completed)
		{
			Scenario scenario = Scenario.Find();
			if (scenario != null) scenario.onPhaseCompleted += OnScenarioPhaseCompleted;
		}
	}

	private void OnScenarioPhaseCompleted(Scenario scenario, Phase phase)
	{
		if (scenario.phaseIndex >= phaseIndex)
		{
			scenario.onPhaseCompleted -= OnScenarioPhaseCompleted;
			Complete();
		}
	}
}
