/*
 * A UIElement with no members of its own; screens, layers and the messenger derive from it.
 */
using UnityEngine;

public class UIContainer : UIElement
{
}
