/*
 * Lays out a column of information bars for a list of texts, and raises onDoneButtonClicked from
 * its done button.
 */
using UnityEngine;
using System.Collections.Generic;

public class InformationScreen : UIScreen {
	
	public UIButton doneButton;
	public List<InformationBar> bars;
	public float barHeightOffset = 0f;
	public Vector3 barsPivot;

	public event System.Action<InformationScreen> onDoneButtonClicked;

	void Start () {

		doneButton.onClicked += (UIButton a) => {
		
			if (onDoneButtonClicked != null) {
			
				onDoneButtonClicked (this);
			}
		};
	}

	public void Show (string[] texts)
	{

		Vector3 pivot = transform.InverseTransformPoint (barsPivot);

		for (int i = 0; i < bars.Count; i ++) {
		
			InformationBar bar = bars[i];

			if (i < texts.Length) {
			
				bar.hidden = false;

				bar.text = texts[i];
				
				float height = bar.height;

				// Each bar is centered half its height below the running pivot, and the pivot then
				// drops by that height plus the gap. Heights 60 and 40 with a gap of 10 put the
				// centers 30 and 90 below the start.
				bar.localPosition = pivot + Vector3.down * Mathf.Round (height / 2.0f);

				pivot += Vector3.down * (height + barHeightOffset);

			} else {

				// Bars without a text are hidden, and texts beyond the number of bars are ignored.
				bar.hidden = true;
			}
		}

		Show ();
	}

	void Update () {}

	void OnDrawGizmosSelected ()
	{
	
		Gizmos.color = Color.yellow;

		Gizmos.DrawCube (transform.InverseTransformPoint (barsPivot), Vector3.one * 10.0f);
	}
}
