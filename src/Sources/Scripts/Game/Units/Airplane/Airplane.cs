/*
 * Flies a unit along a list of waypoints at a fixed speed, steering smoothly toward each point and
 * banking the visual model in step with how sharply it turns. Subclasses call SetPath from OnInit,
 * which Init runs after the base setup. They then receive OnPathPointPassed for each intermediate
 * point and OnPathCompleted at the last one. Update uses up the path from front to back, so
 * destination holds the point being flown to and path holds only the points after it. OnEnable
 * clears the path and restores health, so a pooled instance only spins its engines until Init
 * gives it a new route.
 */
using System.Collections.Generic;
using UnityEngine;

public class Airplane : Unit
{
    private const float MAX_HEIGHT = 10f;
    private const float STOPPING_DISTANCE = 0.5f;
    private const float PITCH_ROTATE_ANGLE = 45f;

    public Transform viewTransform;
    public Transform shadowTransform;

    public Transform[] enginesTransforms;

    public Vector3 engineRotateAngle;

    public float minShadowSize = 0.7f;

    public float speed = 5f;
    public float smoothRotation = 1f;
    public float maxPitchAngle = 30f;
    public float pitchSmooth = 1f;

    public ShotDownAirplane shotDownAirplane;

    /// <summary>
    /// Resolved with Commander.Find on first access and then cached in commanderReference;
    /// airRouteManager below uses the same pattern.
    /// </summary>
    protected Commander commander
    {
        get
        {
            if (commanderReference == null)
            {
                commanderReference = Commander.Find();
            }
            return commanderReference;
        }
    }

    protected AirRouteManager airRouteManager
    {
        get
        {
            if (airRouteManagerReference == null)
            {
                airRouteManagerReference = AirRouteManager.Find();
            }
            return airRouteManagerReference;
        }
    }

    private float pitch;
    private float pitchVelocity;

    private List<Vector3> path = new List<Vector3>();
    private Vector3 destination;

    private int pathPointIndex;
    /// <summary>
    /// True while a route is being flown, and Update steers only while it is set; it changes only
    /// in OnEnable, SetPath and OnPathCompleted.
    /// </summary>
    private bool isPathUncompleted;

    private Commander commanderReference;
    private AirRouteManager airRouteManagerReference;

    private void OnEnable()
    {
        RestoreHealth(1f);
        path.Clear();
        isPathUncompleted = false;
    }

    public override void Init()
    {
        base.Init();
        OnInit();
    }

    public override void Explose()
    {
        shotDownAirplane.Instantiate(viewTransform.position, viewTransform.rotation);
        Destroy();
    }

    public override void Destroy()
    {
        base.Destroy();
        Remove();
    }

    private void Update()
    {
        float deltaTime = Time.deltaTime;
        if (deltaTime > 0f)
        {
            if (visible)
            {
                for (int i = 0; i < enginesTransforms.Length; i++)
                {
                    enginesTransforms[i].Rotate(engineRotateAngle * deltaTime, Space.Self);
                }
            }

            if (isPathUncompleted)
            {
                // On arrival at the last point the route ends and Update returns without moving.
                // Otherwise the passed point's index is reported and then incremented, and the
                // next point is popped from the front.
                if (Utils.IsRangeLow(position, destination, STOPPING_DISTANCE))
                {
                    if (path.Count == 0)
                    {
                        OnPathCompleted();
                        return;
                    }

                    OnPathPointPassed(pathPointIndex++);

                    destination = path[0];
                    path.RemoveAt(0);
                }

                position += forward * speed * deltaTime;

                Vector3 targetDirection = destination - position;
                Vector3 nextForward = Vector3.Slerp(forward, targetDirection, smoothRotation * deltaTime);

                // Takes this frame's turn in degrees, signed by turn side, and divides it by 45
                // times deltaTime, so a turn rate of 45 degrees per second maps to 1; for example,
                // 0.9 degrees in a 0.02 s frame gives 1.
                float angle = Vector3.Angle(forward, nextForward) * Mathf.Sign(Vector3.Cross(nextForward, forward).y) / (PITCH_ROTATE_ANGLE * deltaTime);
                pitch = Mathf.SmoothDamp(pitch, angle, ref pitchVelocity, pitchSmooth);
                
                // Quaternion.Slerp clamps its factor, so the bank stops growing at maxPitchAngle
                // once the smoothed pitch reaches a magnitude of 1.
                viewTransform.localRotation = Quaternion.Slerp(Quaternion.identity, Quaternion.Euler(Vector3.forward * maxPitchAngle * Mathf.Sign(pitch)), Mathf.Abs(pitch));

                rotation = Quaternion.LookRotation(nextForward, Vector3.up);
            }
        }
    }

    public void SetHeight(float value)
    {
        viewTransform.localPosition = Vector3.up * value;
        center = Vector3.up * value;

        // Mathf.Lerp clamps, so the shadow shrinks linearly up to MAX_HEIGHT and stays at
        // minShadowSize above it; a height of 5 gives 0.85 with the default of 0.7.
        shadowTransform.localScale = Vector3.one * Mathf.Lerp(1f, minShadowSize, value / MAX_HEIGHT);
    }

    protected void SetPath(params Vector3[] points)
    {
        path.Clear();
        path.AddRange(points);

        if (path.Count > 0)
        {
            destination = path[0];

            pathPointIndex = 0;
            path.RemoveAt(0);

            isPathUncompleted = true;
        }
        else
        {
            isPathUncompleted = false;
        }
    }

    protected virtual void OnInit()
    {
    }

    protected virtual void OnPathCompleted()
    {
        isPathUncompleted = false;
    }

    protected virtual void OnPathPointPassed(int pointIndex)
    {
    }

    private void OnDrawGizmosSelected()
    {
        if (path != null)
        {
            Gizmos.color = Color.blue;

            Gizmos.DrawSphere(destination, STOPPING_DISTANCE);
            Gizmos.DrawLine(position, destination);

            for (int i = 0; i < path.Count; i++)
            {
                Gizmos.DrawSphere(path[i], STOPPING_DISTANCE);
                Gizmos.DrawLine(i == 0 ? destination : path[i - 1], path[i]);
            }
        }
    }
}
