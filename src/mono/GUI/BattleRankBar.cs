/*
 * Animates a rank progress bar whose fill can roll over into the next rank. SetBattleRankData sets
 * the starting rank, the starting fill and a target. Update then eases toward that target,
 * wrapping the fill past 1.0 and incrementing the shown rank.
 */
using UnityEngine;


public class BattleRankBar : UIContainer {

	
	public UIText rankLabel;
	public UIProgressBar progressBar;
	public float smoothTime = 1.0f;
	private int rank;
	private float progress;
	private float animationProgress;
	private float finalProgress;
	private float velocity;
	private bool isAnimating;
	private const float DELTA_TIME = 1.0f / 30.0f;
	private const float MAX_SPEED = 2.0f;
	
	void Update()
	{
		if (animationProgress != finalProgress)
		{
			float previousProgress = animationProgress;
			
			// Uses a fixed 1/30 s step on every frame. With MAX_SPEED 2 a single frame advances at
			// most about 0.067, so the fill never wraps more than once per frame.
			animationProgress = Mathf.SmoothDamp(animationProgress, finalProgress, ref velocity, smoothTime, MAX_SPEED, DELTA_TIME);
			
			float deltaProgress = (animationProgress - previousProgress);
			
			progress += deltaProgress;

			if (progress >= 1.0f) {
			
				progress -= 1.0f;
			
				rank++;
			
				rankLabel.text = rank.ToString();
			}

			progressBar.progress = progress;
		}
	}
	
	public void SetBattleRankData(int rank, float startProgress, float endProgress)
	{

		this.rank = rank;
		progress = startProgress;
		// endProgress is an amount added to the start: rank 3 at 0.8 with 0.5 added ends at rank 4
		// with 0.3 filled.
		finalProgress = startProgress + endProgress;
		animationProgress = startProgress;
		rankLabel.text = rank.ToString();
		progressBar.progress = startProgress;
	}
}
