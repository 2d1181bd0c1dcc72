/*
 * Default weapon animation; subclasses override Play per barrel index.
 */
using UnityEngine;

public class WeaponAnimation : AObject {

	#region Virtual

	public virtual void Play(int index = 0) { }

	#endregion
}
