/*
 * A UIContainer with no members of its own.
 */
using UnityEngine;

public class UILayer : UIContainer
{
}
