/*
 * Restarts its indicator animation each time the loading screen is about to appear.
 */
using UnityEngine;

public class LoadingScreen : UIScreen {

	public UIIndicatorAnimation indicatorAnimation;
	
	public override void ViewWillAppear ()
	{
		indicatorAnimation.Reset ();
	}
}
