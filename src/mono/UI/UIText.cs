/*
 * Estimates the size of the text for a monospaced layout: the width is the longest line times
 * characterWidth, and the height is the line count times lineHeight. For example, "ab\ncde" gives
 * 3×12 = 36 by 2×24 = 48, and null or empty text gives 0 by 0.
 */
using UnityEngine;

public class UIText : UIElement
{
	public string text;
	public Color color = Color.white;
	public float alpha = 1.0f;
	public float characterWidth = 12.0f;
	public float lineHeight = 24.0f;

	public float textWidth {
		get {
			int length = 0;

			foreach (string line in lines) {

				length = Mathf.Max (length, line.Length);
			}

			return length * characterWidth;
		}
	}

	public float textHeight {
		get {
			return lines.Length * lineHeight;
		}
	}

	private string[] lines {
		get {
			return string.IsNullOrEmpty (text) ? new string[0] : text.Split ('\n');
		}
	}
}
