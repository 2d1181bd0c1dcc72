/*
 * Base tutorial step whose completed flag is stored in PlayerPrefs under a key built from the
 * GameObject name. The flag survives restarts, and stages that share a name share one flag.
 */
using System;
using UnityEngine;

public class TutorialStage : MonoBehaviour
{
	public event Action<TutorialStage, string[]> onShowInformation;

	private string COMPLETE {
		get {
			return string.Format("tutorial.stage.{0}.completed", name);
		}
	}

	public bool completed {
		get {
			return PlayerPrefs.GetInt(COMPLETE, 0) > 0;
		}
		set {
			PlayerPrefs.SetInt(COMPLETE, value ? 1 : 0);
		}
	}

	public virtual void Init()
	{
	}

	public virtual void ShowInformation(string[] texts)
	{
		if (onShowInformation != null) {
			onShowInformation(this, texts);
		}
	}

    public virtual void Complete()
	{
		completed = true;
	}
}
