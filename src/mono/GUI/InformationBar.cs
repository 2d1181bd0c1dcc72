/*
 * Text bar whose background height follows its text, with a hidden flag that keeps it from being
 * shown.
 */
using UnityEngine;

public class InformationBar : UIContainer {

	public UIText textLabel;
	public PlaneNineEditor backgroundEditor;
	public bool hidden;
	public float backgroundHeightOffset = 28f;

	public float height {
		get {

			return backgroundEditor.size.y;
		}
	}

	public override bool show {
		get {
			return base.show;
		}
		set {
			// hidden overrides any request to show the bar.
			base.show = value && !hidden;
		}
	}

	public string text {
		set {

			textLabel.text = value;
			
			Vector2 size = backgroundEditor.size;

			// The height is the text height plus the offset, for example 40 + 28 = 68.
			// InformationScreen reads this height when it stacks bars.
			size.y = textLabel.textHeight + backgroundHeightOffset;

			backgroundEditor.size = size;
		}
	}
}
