/*
 * Drives one action-bar slot. SetAssets fills in its header, icon and price and resets it to the
 * default look. SetSelect and SetDisable switch the background indicator stage, and Update eases
 * the view's scale and position toward the selected or default pose on every frame.
 */
using UnityEngine;

public class ActionBarElement : UIInteractiveElement
{
	public UIText headerLabel;
	public UIText priceLabel;
	public UIView priceBackgroundView;
	public PlaneTreeEditor priceBackgroundEditor;
	public UIView iconView;
	public UIIndicator background;
	public UIIndicator priceIndicator;
	public float priceBackgroundBorder = 8.0f;
	public Color defaultColor;
	public Color disableColor;
	public AnimationCurve animationCurve;
	public float animationTime;
	public Interval scaleAnimation = new Interval (1.0f, 1.25f);
	public Transform viewTransform;
	public Vector3 defaultPosition;
	public Vector3 selectedPosition;
	/// <summary>
	/// Runs from 0 (default pose) to 1 (selected pose), and Update moves it toward whichever end
	/// matches the current selection.
	/// </summary>
	private float animationProgress;

	private const float DEFAULT_ALPHA = 1.0f;
	private const float DISABLE_ALPHA = 0.5f;
	private const int DEFAULT_STAGE = 0;
	private const int DISABLE_STAGE = 1;
	private const int SELECTED_STAGE = 2;

	public bool selected {
		get; private set;
	}

	public string header {
		set {
			headerLabel.text = value;
		}
	}

	public Texture icon {
		set {
			iconView.texture = value;
		}
	}

	/// <summary>
	/// Only a positive price shows the price tag. Zero or a negative price switches the price
	/// indicator to stage 0 and leaves the previous label text as it was.
	/// </summary>
	public int price {
		set {
			if (value > 0) {
				priceLabel.text = string.Format ("${0}", value);
				Vector2 backgroundSize = priceBackgroundEditor.size;
				float labelWidth = priceLabel.textWidth;
				// The background is as wide as the text plus one border on each side: a 40-unit
				// label with the default border of 8 gives a width of 56.
				backgroundSize.x = labelWidth + priceBackgroundBorder * 2.0f;
				priceBackgroundEditor.size = backgroundSize;
				Vector3 labelPosition = priceLabel.localPosition;
				labelPosition.z = priceBackgroundView.localPosition.z;
				// Moves the background left by half the label width, rounded to whole units, while
				// keeping the background's own depth.
				labelPosition += Vector3.left * Mathf.Round (labelWidth / 2.0f);
				priceBackgroundView.localPosition = labelPosition;
				priceIndicator.SetState (DISABLE_STAGE);
			} else {
				priceIndicator.SetState (DEFAULT_STAGE);
			}
		}
	}

	void Update ()
	{
		if (selected) {
			if (animationProgress < 1.0f) {
				// Each frame adds deltaTime / animationTime, so the full transition takes
				// animationTime seconds; 0.25 s at 60 fps is about 15 frames.
				animationProgress = Mathf.Clamp01 (animationProgress + Time.deltaTime * (1.0f / animationTime));
				viewTransform.localScale = Vector3.one * scaleAnimation.Lerp (animationCurve.Evaluate (animationProgress));
				viewTransform.localPosition = Vector3.Lerp (defaultPosition, selectedPosition, animationCurve.Evaluate (animationProgress));
			}
		} else {
			if (animationProgress > 0.0f) {
				animationProgress = Mathf.Clamp01 (animationProgress - Time.deltaTime * (1.0f / animationTime));
				viewTransform.localScale = Vector3.one * scaleAnimation.Lerp (animationCurve.Evaluate (animationProgress));
				viewTransform.localPosition = Vector3.Lerp (defaultPosition, selectedPosition, animationCurve.Evaluate (animationProgress));
			}
		}
	}

	public void SetAssets (ActionBar.ElementAssets assets)
	{
		header = assets.name;
		icon = assets.icon;
		price = assets.price;

		// The flags are assigned directly rather than through SetSelect and SetDisable, so the
		// background stage and colors are reset explicitly below. animationProgress is left as it
		// is, so Update eases the view back to the default pose.
		selected = false;
		disable = false;
		iconView.alpha = DEFAULT_ALPHA;
		headerLabel.alpha = DEFAULT_ALPHA;

		priceLabel.color = defaultColor;
		background.SetState (DEFAULT_STAGE);
	}

	public void SetSelect (bool value)
	{
		if (selected != value) {
			selected = value;
			// Disable takes precedence over selection, so a disabled element that is also selected
			// shows stage 1.
			background.SetState (disable ? DISABLE_STAGE : (selected ? SELECTED_STAGE : DEFAULT_STAGE));
		}
	}

	public void SetDisable (bool value)
	{
		if (disable != value) {
			disable = value;
			background.SetState (disable ? DISABLE_STAGE : (selected ? SELECTED_STAGE : DEFAULT_STAGE));
			iconView.alpha = disable ? DISABLE_ALPHA : DEFAULT_ALPHA;
			headerLabel.alpha = disable ? DISABLE_ALPHA : DEFAULT_ALPHA;
			priceLabel.color = disable ? disableColor : defaultColor;
		}
	}
}
