/*
 * Follows the same flow as the phase-completed stage but is triggered by onPhaseStarted. A stage
 * already marked completed never subscribes, so its texts appear once across sessions.
 */
using System;
using UnityEngine;

public class TutorialPhaseStartedStage : TutorialStage
{
	public int phaseIndex;
	public string[] texts = new String[] { "To defend your base you should construct battle turrets.", "Drag and drop the turret from the bar to the point where you want to construct it." };
	public float showInformationDelay = 1f;

	public override void Init()
	{
		if (!completed) {
			Scenario scenario = Scenario.Find();
			if (scenario != null) {
				scenario.onPhaseStarted += OnScenarioPhaseStarted;
			}
		}
	}

	private void OnScenarioPhaseStarted(Scenario scenario, Phase phase)
	{
		if (scenario.phaseIndex == phaseIndex) {
			scenario.onPhaseStarted -= OnScenarioPhaseStarted;
			// Completion is saved before the delayed text is shown.
			Complete();
			Invoke("ShowText", showInformationDelay);
		}
	}

	private void ShowText()
	{
		ShowInformation(texts);
	}
}
