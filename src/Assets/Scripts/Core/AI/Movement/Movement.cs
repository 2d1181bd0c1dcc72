/*
 * Drives an object that a NavMeshAgent moves. The Move overloads snap a requested point onto the
 * nav mesh and set the agent's destination. LateUpdate compares the current position with the
 * previous frame's to set isMoving, raise onPositionUpdated, tilt the model according to
 * pitchEffect, and reset the path when movement stalls. previousPosition is the state shared by
 * these steps, and it only advances on frames where the position changed. Start offsets the
 * agent's avoidance priority through the shared MovementManager.
 */
using UnityEngine;
using System;

public class Movement : AObject {
    /// <summary>
    /// Area mask with every bit set except bit 2, so nav mesh sampling ignores area index 2.
    /// </summary>
    public const int NAV_MASK = ~(1 << 2);

    public enum PitchEffect {
        None, Land, Air
    }

    private const float STOPPING_DISTANCE = 0.25f;
    /// <summary>
    /// Compared against a squared magnitude, so 0.25 means a net displacement under 0.5 units
    /// across the stuck window.
    /// </summary>
    private const float STUCK_DISTANCE = 0.25f;
    /// <summary>
    /// Number of consecutive frames with movement before the net displacement is checked.
    /// </summary>
    private const int STUCK_DELAY = 100;

    public PitchEffect pitchEffect;
    public Transform model;
    public NavMeshAgent navMeshAgent;
    public bool modifyAvoidancePriority;
    public float speed, maxPitchAngle = 10f, pitchSmoothRatio = 1f;

    public event Action<Movement> onPositionUpdated;

    public bool isMoving { get; private set; }

    public Vector3 destinationPoint => navMeshAgent.destination;

    public bool disable {
        set => navMeshAgent.enabled = !value;
    }

    /// <summary>
    /// Also true whenever the agent's velocity is exactly zero, including when it has stopped.
    /// </summary>
    public bool isPathUnreachable =>
        navMeshAgent.pathStatus == NavMeshPathStatus.PathInvalid ||
        navMeshAgent.velocity == Vector3.zero;

    private MovementManager movementManager {
        get {
            // The manager is looked up on first use and cached.
            if (movementManagerReference == null) {
                movementManagerReference = MovementManager.Find();
            }
            return movementManagerReference;
        }
    }

    private Vector3 previousPosition, deltaPosition;
    private int stuckTick;
    private MovementManager movementManagerReference;

    private void OnEnable() {
        // Model tilt is cleared on enable only when a pitch effect is used; previousPosition is
        // reset so motion made while disabled is not reported as one frame's movement.
        if (pitchEffect != PitchEffect.None) {
            model.localRotation = Quaternion.identity;
        }
        previousPosition = position;
    }

    private void Start() {
        // Speed is copied to the agent only once here; later changes to speed still affect the
        // pitch smoothing below.
        navMeshAgent.speed = speed;
        if (modifyAvoidancePriority) {
            // Objects that share a name get offsets cycling 0, 1, 2, ... from the manager, so
            // identically named agents do not all share one priority.
            navMeshAgent.avoidancePriority += movementManager.GetAvoidancePriorityOffset(name);
        }
    }

    [ContextMenu("Reset Path")]
    public virtual void Reset() {
        navMeshAgent.ResetPath();
    }

    [ContextMenu("Log Path")]
    private void Log() {
        Debug.Log(string.Format("Path status : {0}; Velocity : {1};", navMeshAgent.pathStatus, navMeshAgent.velocity));
    }

	private void LateUpdate() {
        // Stuck detection must run before the switch, because each branch overwrites
        // previousPosition. For example, after 100 moving frames with a net sum of (0.3, 0, 0.3),
        // sqrMagnitude 0.18 < 0.25 triggers OnStuck.
        if (position != previousPosition) {
            deltaPosition += position - previousPosition;
            stuckTick++;
            if (stuckTick >= STUCK_DELAY) {
                if (deltaPosition.sqrMagnitude < STUCK_DISTANCE) {
                    OnStuck();
                }
                deltaPosition = Vector3.zero;
                stuckTick = 0;
            }
        }
        else {
            // A still frame restarts the window, so standing still is never treated as stuck.
            deltaPosition = Vector3.zero;
            stuckTick = 0;
        }

        switch (pitchEffect) {
            case PitchEffect.None: {
                if (previousPosition != position) {
                    previousPosition = position;
                    isMoving = true;

                    if (onPositionUpdated != null) {
                        onPositionUpdated(this);
                    }
                }
                else {
                    isMoving = false;
                }
                break;
            }

            case PitchEffect.Land: {
                if (previousPosition != position) {
                    Vector3 delta = position - previousPosition;
                    // Angle between facing and motion, capped: with maxPitchAngle 10, a 25° climb
                    // gives 10°. A sideways turn also produces an angle here.
                    float angle = Mathf.Min(Vector3.Angle(forward, delta), maxPitchAngle);
                    // Rotating about -X tilts the nose up when climbing; level or descending
                    // motion rotates about +X.
                    Quaternion pitch = Quaternion.Euler((delta.y > 0f ? Vector3.left : Vector3.right) * angle);

                    // The Slerp weight is deltaTime * pitchSmoothRatio * speed, e.g. 0.02 * 1 * 5
                    // = 0.1 per frame; a weight of 1 or more snaps straight to the target.
                    model.localRotation = Quaternion.Slerp(model.localRotation, pitch, Time.deltaTime * pitchSmoothRatio * speed);

                    previousPosition = position;
                    isMoving = true;

                    if (onPositionUpdated != null) {
                        onPositionUpdated(this);
                    }
                }
                else {
                    // Eases the model back to level while still.
                    if (model.localRotation != Quaternion.identity) {
                        model.localRotation = Quaternion.Slerp(model.localRotation, Quaternion.identity, Time.deltaTime * pitchSmoothRatio * speed);
                    }
                    isMoving = false;
                }
                break;
            }

            case PitchEffect.Air: {
                if (previousPosition != position) {
                    // Air units lean by the full maxPitchAngle while moving, whatever the
                    // direction of motion.
                    model.localRotation = Quaternion.Slerp(model.localRotation, Quaternion.Euler(Vector3.right * maxPitchAngle), Time.deltaTime * pitchSmoothRatio * speed);

                    previousPosition = position;
                    isMoving = true;

                    if (onPositionUpdated != null) {
                        onPositionUpdated(this);
                    }
                }
                else {
                    if (model.localRotation != Quaternion.identity) {
                        model.localRotation = Quaternion.Slerp(model.localRotation, Quaternion.identity, Time.deltaTime * pitchSmoothRatio * speed);
                    }
                    isMoving = false;
                }
                break;
            }
        }
    }

    private void OnStuck() {
        navMeshAgent.ResetPath();
    }

    /// <summary>
    /// Returns the nearest nav mesh point within range, or the input point unchanged if none is
    /// found.
    /// </summary>
    public Vector3 GetNavPoint(Vector3 point, float range) {
        NavMeshHit hit;
        if (NavMesh.SamplePosition(point, out hit, range, NAV_MASK)) {
            return hit.position;
        }
        return point;
    }

    public bool Move(AObject target, float range) {
        NavMeshHit hit;
        // Aims 0.5 units from the target on the side facing this object, so the agent stops beside
        // it; if both positions coincide, the offset is zero and the target position itself is
        // sampled.
        Vector3 point = target.position + (position - target.position).normalized * 0.5f;
        if (NavMesh.SamplePosition(point, out hit, range, NAV_MASK)) {
            navMeshAgent.SetDestination(hit.position);
            // Resume follows SetDestination so that an earlier Stop does not keep the agent
            // halted.
            navMeshAgent.Resume();
            return true;
        }
        return false;
    }

    /// <summary>
    /// Returns false and leaves the current destination untouched when no nav mesh point lies
    /// within range.
    /// </summary>
    public bool Move(Vector3 point, float range) {
        NavMeshHit hit;
        if (NavMesh.SamplePosition(point, out hit, range, NAV_MASK)) {
            navMeshAgent.SetDestination(hit.position);
            navMeshAgent.Resume();
            return true;
        }
        return false;
    }

    /// <summary>
    /// Skips sampling; the point goes to the agent as given.
    /// </summary>
    public void Move(Vector3 point) {
        navMeshAgent.SetDestination(point);
        navMeshAgent.Resume();
    }

    public void Stop() {
        navMeshAgent.Stop();
    }
}
