/*
 * Minimap marker taken from and returned to the SceneResources pool. It reports its observer's
 * location when an observer is set and its own position otherwise, and exposes visibility,
 * blinking and a spherical hit test used for picking alerts.
 */
using UnityEngine;

public class MiniMapAlert : AObject
{
    public float range;
    public Renderer meshRenderer;
    public MeshBlinkAnimation blinkAnimation;
    public MiniMapAlertObserver observer;
    public bool locatable;

    public Vector3 location
    {
        get
        {
            // Delegates to the observer so the alert can point at something other than its own
            // transform.
            return observer != null ? observer.GetAlertLocation(this) : position;
        }
    }
    public bool visible
    {
        get
        {
            return meshRenderer.enabled;
        }
        set
        {
            meshRenderer.enabled = value;
        }
    }
    public bool blink
    {
        set
        {
            // Blink requests are ignored when no animation is assigned.
            if (blinkAnimation != null)
            {
                blinkAnimation.Play(value);
            }
        }
    }

    public MiniMapAlert Instantiate(Vector3 position, Quaternion rotation)
    {
        GameObject alertObject = SceneResources.Pop(gameObject, position, rotation);
        // The pooled object is activated here because Remove deactivates it before pushing it
        // back.
        alertObject.gameObject.SetActive(true);
        return alertObject.GetComponent<MiniMapAlert>();
    }

    public MiniMapAlert Instantiate(Vector3 position, Quaternion rotation, Transform parent)
    {
        MiniMapAlert alert = Instantiate(position, rotation);
        alert.parent = parent;
        return alert;
    }

    public void Remove()
    {
        // Detached from its parent before going back to the pool.
        parent = null;
        gameObject.SetActive(false);
        SceneResources.Push(gameObject);
    }
    public bool Contains(Vector3 point)
    {
        return Utils.IsRangeLow(position, point, range);
    }

    public void SetObserver(MiniMapAlertObserver observer)
    {
        this.observer = observer;
    }

    void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.blue;
        Gizmos.DrawWireSphere(position, range);
    }
}
