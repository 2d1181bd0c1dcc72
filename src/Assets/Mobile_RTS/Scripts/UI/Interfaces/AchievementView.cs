/*
 * View for one achievement row: it sets the row's text and switches its icon to state 1 when
 * completed, 0 otherwise.
 */
using UnityEngine;

public class AchievementView : UIContainer
{
	public UIIndicator iconView;
	public UIText textLabel;

	public string description {
		set {
			textLabel.text = value;
		}
	}

	public bool completed {
		set {
			iconView.SetState(value ? 1 : 0);
		}
	}
}
