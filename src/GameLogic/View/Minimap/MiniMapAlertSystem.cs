/*
 * Keeps the minimap's list of alerts and places each one on a rectangular border pointing at its
 * location. All of them are placed again whenever the DynamicCamera reports a move. Alerts are
 * created as children of this object by AddAlert and must leave through RemoveAlert, so the list
 * and the pool stay in step. CheckAlertLocation turns a point inside a locatable alert into that
 * alert's target location.
 */
using System.Collections.Generic;
using UnityEngine;

public class MiniMapAlertSystem : AObject
{
    public Vector2 size;
    public Vector2 border;
    public MiniMapAlert alertPrefab;
    public List<MiniMapAlert> alerts;
    private static MiniMapAlertSystem alertSystemReference;

    public static MiniMapAlertSystem Find()
    {
        // Cached after the first successful search; a null result is searched for again on the
        // next call.
        if (alertSystemReference == null)
        {
            alertSystemReference = (MiniMapAlertSystem)FindObjectOfType(typeof(MiniMapAlertSystem));
        }
        return alertSystemReference;
    }

    void Start()
    {
        DynamicCamera dynamicCamera = DynamicCamera.Find();
        dynamicCamera.onPositionUpdated += OnDynamicCameraPositionUpdated;
    }

    public bool CheckAlertLocation(Vector3 point, ref Vector3 location)
    {
        // The first locatable alert in list order that contains the point wins, and location is
        // written only on success.
        for (int i = 0; i < alerts.Count; i++)
        {
            MiniMapAlert alert = alerts[i];
            if (alert.locatable && alert.Contains(point))
            {
                location = alert.location;
                return true;
            }
        }
        return false;
    }
    public MiniMapAlert AddAlert(MiniMapAlertObserver observer)
    {
        MiniMapAlert alert = alertPrefab.Instantiate(Vector3.zero, Quaternion.identity, goTransform);
        alert.SetObserver(observer);
        alerts.Add(alert);
        return alert;
    }

    public void RemoveAlert(MiniMapAlert alert)
    {
        alerts.Remove(alert);
        alert.Remove();
    }

    void OnDynamicCameraPositionUpdated(DynamicCamera dynamicCamera, Vector3 delta)
    {
        for (int i = 0; i < alerts.Count; i++)
        {
            UpdateAlertPosition(alerts[i]);
        }
    }

    public void UpdateAlertPosition(MiniMapAlert alert)
    {
        Vector3 local = goTransform.InverseTransformPoint(alert.location);
        local.y = 0;
        // Only targets outside the size rectangle in local x or z get a visible edge marker;
        // targets inside it hide their alert.
        if (Mathf.Abs(local.x) > size.x || Mathf.Abs(local.z) > size.y)
        {
            alert.visible = true;
            alert.localPosition = GetLocalPosition(local);
            // Turned to face the target from the marker's new position, so the rotation is
            // computed after localPosition is set.
            alert.rotation = Quaternion.LookRotation(alert.location - alert.position, Vector3.up);
        }
        else
        {
            alert.visible = false;
        }
    }

    Vector3 GetLocalPosition(Vector3 direction)
    {
        Vector3 result = Vector3.zero;
        // The dominant axis picks the border edge the marker lands on, and the other coordinate
        // comes from the angle's tangent. With direction (10, 0, 5) and border (4, 3), x wins and
        // result.x = 4. The angle is about 26.6 degrees with tangent 0.5, so result.z = 2 and the
        // marker sits at (4, 0, 2).
        if (Mathf.Abs(direction.x) > Mathf.Abs(direction.z))
        {
            result.x = Mathf.Sign(direction.x) * border.x;
            float angle = Vector3.Angle(new Vector2(direction.x, direction.z), Mathf.Sign(direction.x) * Vector2.right);
            result.z = Mathf.Sign(direction.z) * border.x * Mathf.Tan(angle * Mathf.Deg2Rad);
        }
        else
        {
            result.z = Mathf.Sign(direction.z) * border.y;
            float angle = Vector3.Angle(new Vector2(direction.x, direction.z), Mathf.Sign(direction.z) * Vector2.up);
            result.x = Mathf.Sign(direction.x) * border.y * Mathf.Tan(angle * Mathf.Deg2Rad);
        }
        return result;
    }
}
