/*
 * Tutorial stage that waits for the scenario to finish the phase at phaseIndex. It then marks
 * itself completed and, after showInformationDelay seconds, passes texts on through
 * ShowInformation.
 */
using System;
using UnityEngine;

public class TutorialPhaseCompletedStage : TutorialStage
{
	public int phaseIndex;
	public string[] texts = new String[] { "The turrets have a limited amount of ammo, you should construct Supply to resupply them.", "Supply also could be used to store oil resources." };
	public float showInformationDelay = 4f;

	public override void Init()
	{
		if (!completed) {
			Scenario scenario = Scenario.Find();
			if (scenario != null) {
				scenario.onPhaseCompleted += OnScenarioPhaseCompleted;
			}
		}
	}

	private void OnScenarioPhaseCompleted(Scenario scenario, Phase phase)
	{
		if (scenario.phaseIndex == phaseIndex) {
			// Unsubscribes first so the stage reacts only once; ShowText is called by its name
			// through Invoke.
			scenario.onPhaseCompleted -= OnScenarioPhaseCompleted;
			Complete();
			Invoke("ShowText", showInformationDelay);
		}
	}

	private void ShowText()
	{
		ShowInformation(texts);
	}
}
