using UnityEngine;

// Blinks a mesh (a minimap alert) by fading its material's alpha.
public class MeshBlinkAnimation : MonoBehaviour
{
	public Renderer meshRenderer;
	// Blinks per second.
	public float frequency = 2f;
	public float minAlpha = 0.2f;

	private bool playing;
	private Color color;

	public void Play(bool value)
	{
		if (playing != value) {
			if (value) {
				color = meshRenderer.material.color;
			} else {
				meshRenderer.material.color = color;
			}
			playing = value;
		}
	}

	private void OnDisable()
	{
		Play(false);
	}

	private void Update()
	{
		if (playing) {
			Color blinkColor = color;
			blinkColor.a = color.a * Mathf.Lerp(minAlpha, 1f, Mathf.PingPong(Time.time * frequency * 2f, 1f));
			meshRenderer.material.color = blinkColor;
		}
	}
}
