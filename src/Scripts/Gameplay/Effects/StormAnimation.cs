/*
 * Fades a storm material's alpha in while playing and out after Stop. It also scrolls three
 * texture offsets while the material is visible and not fully transparent.
 */
using UnityEngine;

public class StormAnimation : MonoBehaviour
{
	public Renderer meshRenderer;

	public Vector2 wispVelocity;
	public Vector2 cloudVelocity;
	public Vector2 dustVelocity;

	public float fadeTime;

	private Material material;

	private Vector2 wispOffset;
	private Vector2 cloudOffset;
	private Vector2 dustOffset;

	private bool isPlaying;

	private float alpha;

	private Color mainColor;
	private Color dustColor;

	public void Play()
	{
		if (material == null)
		{
			// Renderer.material yields a per-renderer material instance. The two colors are cached
			// once, so later alpha writes keep their original RGB.
			material = meshRenderer.material;
			meshRenderer.material = material;
			mainColor = material.GetColor("_Color");
			dustColor = material.GetColor("_DustColor");
		}
		// Every Play restarts from zero alpha and zero offsets, so a replay starts fresh.
		SetAlpha(0.0f);
		isPlaying = true;

		wispOffset = Vector2.zero;
		cloudOffset = Vector2.zero;
		dustOffset = Vector2.zero;

		material.SetTextureOffset("_WispTex", wispOffset);
		material.SetTextureOffset("_CloudTex", cloudOffset);
		material.SetTextureOffset("_DustTex", dustOffset);
	}

	public void Stop()
	{
		isPlaying = false;
	}

	void Update()
	{
		float deltatime = Time.deltaTime;
		// A zero deltaTime, such as when time is paused, skips both fading and scrolling.
		if (deltatime > 0)
		{

			if (isPlaying)
			{
				if (alpha < 1)
				{
					// With fadeTime 2 at 60 frames per second, each frame adds about 0.0083, so
					// alpha is full after 2 seconds. SetAlpha clamps any overshoot.
					SetAlpha(alpha + deltatime / fadeTime);
				}
			}
			else
			{
				if (alpha > 0)
				{
					SetAlpha(alpha - deltatime / fadeTime);
				}
			}

			// The offsets advance only while something is actually shown.
			if (alpha > 0 && meshRenderer.isVisible)
			{
				wispOffset += wispVelocity * deltatime;
				cloudOffset += cloudVelocity * deltatime;
				dustOffset += dustVelocity * deltatime;

				material.SetTextureOffset("_WispTex", wispOffset);
				material.SetTextureOffset("_CloudTex", cloudOffset);
				material.SetTextureOffset("_DustTex", dustOffset);
			}
		}
	}

	private void SetAlpha(float value)
	{
		alpha = Mathf.Clamp01(value);
		mainColor.a = alpha;
		dustColor.a = alpha;
		material.SetColor("_Color", mainColor);
		material.SetColor("_DustColor", dustColor);
	}
}
