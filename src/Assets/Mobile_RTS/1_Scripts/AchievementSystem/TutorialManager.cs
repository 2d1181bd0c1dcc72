/*
 * Scene-wide relay that initialises every stage and re-raises each stage's information texts as
 * its own onStageShowInformation event. Find locates the instance once and caches it in a static
 * field.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TutorialManager : MonoBehaviour
{
	public event Action<TutorialManager, string[]> onStageShowInformation;

	public List<TutorialStage> stages;

	private static TutorialManager managerReference;

	public static TutorialManager Find() {
		if (managerReference == null) {
			managerReference = (TutorialManager)FindObjectOfType(typeof(TutorialManager));
		}
		return managerReference;
	}

    public void Init() {
		for (int i = 0; i < stages.Count; i++) {
			TutorialStage stage = stages[i];
			// Subscribed before stage.Init, so anything the stage raises from Init already reaches
			// this relay.
			stage.onShowInformation += OnStageShowInformation;
			stage.Init();
		}
	}

	private void OnStageShowInformation(TutorialStage stage, string[] texts)
	{
		if (onStageShowInformation != null) {
			onStageShowInformation(this, texts);
		}
	}
}
