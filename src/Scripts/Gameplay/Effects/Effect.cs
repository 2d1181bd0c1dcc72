using UnityEngine;

// A pooled effect (explosion, wreck, sound, storm). A one-shot effect removes itself after its lifetime.
public class Effect : AObject
{
	// Seconds before the effect goes back to the pool; 0 = it stays until Remove().
	public float lifetime;

	public Effect Instantiate(Vector3 position, Quaternion rotation)
	{
		return Instantiate<Effect>(position, rotation);
	}

	// One rotation for each part (the children of the effect, in order).
	public Effect Instantiate(Vector3 position, Quaternion[] rotations)
	{
		Effect effect = Instantiate<Effect>(position, rotations[0]);
		Transform effectTransform = effect.goTransform;
		for (int i = 0; i < rotations.Length && i < effectTransform.childCount; i++)
		{
			effectTransform.GetChild(i).rotation = rotations[i];
		}
		return effect;
	}

	public T Instantiate<T>(Vector3 position, Quaternion rotation) where T : Effect
	{
		GameObject gameObject = SceneResources.Pop(base.gameObject, position, rotation);
		gameObject.SetActive(true);
		T effect = gameObject.GetComponent<T>();
		if (effect.lifetime > 0)
		{
			effect.Invoke("Remove", effect.lifetime);
		}
		return effect;
	}

	public void Remove()
	{
		gameObject.SetActive(false);
		SceneResources.Push(gameObject);
	}
}
