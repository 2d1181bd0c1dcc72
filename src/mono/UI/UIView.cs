/*
 * A UI element holding a texture and an alpha, which nothing in this class uses.
 */
using UnityEngine;

public class UIView : UIElement
{
	public Texture texture;
	public float alpha = 1.0f;
}
