/*
 * Sets each listed camera's orthographic size to half the screen height, clamped to [minHeight,
 * maxHeight]; when the screen is wider than maxWidth, it uses the height that a maxWidth-wide
 * screen of the same aspect would have.
 */
using UnityEngine;

public class PlatformUIConfigure : MonoBehaviour {
    public Camera[] cameras;
    public int minHeight = 320;
    public int maxHeight = 384;
    public int maxWidth = 1136;

    private void Awake() {
        float height = Screen.height;

        if (Screen.width > maxWidth) {
            float ratio = Screen.width / height;
            // For example, 2048x1536 gives ratio 1.33 and height 852; half of that is 426, which
            // is clamped to 384.
            height = maxWidth / ratio;
        }

        float value = Mathf.Clamp(height / 2f, minHeight, maxHeight);
        for (int i = 0; i < cameras.Length; i++) {
            cameras[i].orthographicSize = value;
        }
    }
}
