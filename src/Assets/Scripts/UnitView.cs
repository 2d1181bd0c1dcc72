/*
 * Unit view object built on AObject, exposing a visibility setter hook.
 */
using UnityEngine;

public class UnitView : AObject {

	#region AObject

	#endregion

	public void SetVisible(bool value)
	{
	}
}
