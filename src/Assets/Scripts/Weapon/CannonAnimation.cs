/*
 * Animates barrel recoil for each barrel separately. Start records each barrel's rest position.
 * Play starts a countdown for one barrel, and Update moves it along fireVector by the curve over
 * the elapsed fraction. OnEnable puts the barrels back at rest.
 */
using UnityEngine;

public class CannonAnimation : WeaponAnimation {
	public AnimationCurve animationCurve;
	public float animationTime;
	public Vector3 fireVector;
	private Vector3[] defaultPositions;
	public Transform[] barrelTransforms;
	private float[] timers;

	private void OnEnable()
	{
		// Null until Start has run, so the first enable has nothing to restore.
		if(defaultPositions != null)
		{
			for (int i = 0; i < barrelTransforms.Length; i++)
			{
				barrelTransforms[i].localPosition = defaultPositions[i];
			}
		}

		if (timers != null)
		{
			for (int i = 0; i < timers.Length; i++)
			{
				timers[i] = 0f;
			}
		}
	}

	private void Start()
	{
		timers = new float[barrelTransforms.Length];
		defaultPositions = new Vector3[barrelTransforms.Length];
		for (int i = 0; i < defaultPositions.Length; i++)
		{
			defaultPositions[i] = barrelTransforms[i].localPosition;
		}
	}

	private void Update()
	{
		float deltaTime = Time.deltaTime;
		for (int i = 0; i < timers.Length; i++)
		{
			if (timers[i] > 0f)
			{
				float timer = timers[i] - deltaTime;
				timers[i] = timer;
				var dvector = defaultPositions[i];
				// Curve input is the elapsed fraction, e.g. animationTime 0.2 with 0.05 left
				// evaluates the curve at 0.75.
				barrelTransforms[i].localPosition = Vector3.Lerp(dvector, dvector + fireVector, animationCurve.Evaluate(1f - timer / animationTime));
			}
		}
	}

	public override void Play(int index = 0)
	{
		timers[index] = animationTime;
	}
}
