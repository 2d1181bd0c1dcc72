using System.Collections.Generic;
using UnityEngine;

public class Unit : Target {

	public Renderer[] renderers;
	public Vector3 center = Vector3.up;
	public Movement movement;

	public float minHealth;
	public float maxHealth;

	public bool miniMapAlert;
	public float battleExperience;

	#region Target

	public override Vector3 pivot { get { return position + center; } }

	#endregion

	public virtual void SetVisible(bool value)
	{
		visible = value;
		for (int i = 0; i < renderers.Length; i++)
		{
			renderers[i].enabled = visible;
		}
	}

	public virtual void SetDifficulty(float difficulty)
	{
		health = Mathf.Lerp(minHealth, maxHealth, difficulty);
	}

	#region Editor

#if (UNITY_EDITOR)

	private void OnDrawGizmosSelected()
	{
		Gizmos.color = Color.yellow;
		Gizmos.DrawSphere(pivot, 0.25f);
	}

#endif

	#endregion

	protected Target GetTarget(Vector3 point, Weapon weapon, float range)
	{
		Target result = null;
		var sqrMagnitude = range * range;
		List<Target> enemies = faction.enemies;
		for (int i = 0; i < enemies.Count; i++)
		{
			var target = enemies[i];
			if (target.alive && weapon.CheckTarget(target))
			{
				if (result == null || target.priority >= result.priority)
				{
					var sqrDist = (point - target.position).sqrMagnitude;
					if (sqrDist < (result != null && target.priority > result.priority ? range * range : sqrMagnitude))
					{
						sqrMagnitude = sqrDist;
						result = target;
					}
				}
			}
		}
		return result;
	}
}
