/*
 * Base for pooled projectiles. The Instantiate overloads take an object from SceneResources and
 * activate it, Init is an empty hook subclasses override to receive target and damage, and Remove
 * deactivates the object and returns it to the pool.
 */
using UnityEngine;

public class Mount : AObject
{
    public Mount Instantiate(Vector3 position, Quaternion rotation)
    {
        GameObject mountObject = SceneResources.Pop(gameObject, position, rotation);
        mountObject.gameObject.SetActive(true);
        return mountObject.GetComponent<Mount>();
    }

    public T Instantiate<T>(Vector3 position, Quaternion rotation) where T : Mount
    {
        GameObject mountObject = SceneResources.Pop(gameObject, position, rotation);
        mountObject.gameObject.SetActive(true);
        return mountObject.GetComponent<T>();
    }
    /// <summary>
    /// Subclasses set up their flight here, so it is called after Instantiate.
    /// </summary>
    public virtual void Init(Target target, Damage damage) { }
    public void Remove()
    {
        gameObject.SetActive(false);
        SceneResources.Push(gameObject);
    }
}
