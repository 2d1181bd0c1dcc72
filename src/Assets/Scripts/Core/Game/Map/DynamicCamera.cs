/*
 * Moves a camera rig over the map and places the child camera for the current zoom. Touch events
 * from an InteractiveElementController drag the rig and can start a kinetic glide. While kinetic
 * is set, LateUpdate picks, in order, between following targets, an animated MoveTo and decaying
 * that glide. Drag, glide and MoveTo positions pass through the CameraBorder clamp, and every move
 * goes through SetPosition, which raises onPositionUpdated with the step. Zoom is clamped to 0–1
 * and stored in PlayerPrefs on each change.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class DynamicCamera : AObject {
    private const float DEFAULT_DEVICE_DPI = 326f;
	private const float DEFAULT_EDITOR_DPI = 110f;
    private const string SENSITIVITY = "game.sensitivity";
    private const string ZOOM = "game.zoom";
	private const float SMOOTH_TIME = 0.1f;

    public bool kinetic = true;
    public Interval dampingRange = new Interval(5f, 15f);
    public float minAcceleration = 0.1f;
    public AnimationCurve gluingCurve;
    public float gluingRange = 10f;
    public Interval sensitivityRange = new Interval(1f, 3f);
    public Interval zoomRange = new Interval(20f, 30f);
    public float zoomSensitivityRate = 0.25f;
    public Camera gameCamera;
    public bool disableControl;

    public event Action<DynamicCamera, Vector3> onPositionUpdated;
    public event Action<DynamicCamera, float> onZoomUpdated;

    public CameraBorder cameraBorder { get; private set; }
    public float sensitivityRate { get; private set; }
    public float zoom { get; private set; }
    public float smooth { get; private set; }

    public CameraBorder border => cameraBorder;
    /// <summary>
    /// Both depend on the current zoom through their Interval ranges, so drag speed and glide
    /// damping change as the camera zooms.
    /// </summary>
    public float sensitivity => sensitivityRange.Lerp(zoom);
    public float damping => dampingRange.Lerp(zoom);

    private List<AObject> targets = new List<AObject>();
    private Vector3 impulse;
    private float timer;
    private float gluing;
    /// <summary>
    /// Set when a drag ends fast enough; until then acceleration only decays and does not move the
    /// rig.
    /// </summary>
    private bool kineticMotion;
    /// <summary>
    /// Last drag step in world units, reused as the glide's per-frame step.
    /// </summary>
    private Vector3 acceleration;

    private Vector3 velocity;

    private bool animatedZoom, animatedMovement;
    private float animatedZoomVelocity, animatedZoomValue;
    /// <summary>
    /// animatedVelocity is the SmoothDamp velocity shared by target following and the animated
    /// MoveTo.
    /// </summary>
    private Vector3 animatedTargetPoint, animatedVelocity;

	private float scaleRatio;

    private static DynamicCamera cameraReference;

	public static DynamicCamera Find() {
		if (cameraReference == null) {
			cameraReference = FindObjectOfType<DynamicCamera>();
		}
		return cameraReference;
	}

    private void Awake() {
        cameraBorder = CameraBorder.Find();
        if (cameraBorder == null) {
            Debug.Log("Camera border not found.");
        }
		// Pixel-to-world scale taken from the camera's orthographic size at startup and applied to
		// drag and zoom deltas.
		scaleRatio = gameCamera.orthographicSize * 2f / Screen.height;
        // Stored zoom, defaulting to 0.5; SetZoom positions the camera and writes the value back.
        zoom = PlayerPrefs.GetFloat(ZOOM, 0.5f);
        SetZoom(zoom);
    }

    public void SetElementController(InteractiveElementController controller) {
        controller.onTouchBegan += OnTouchBegan;
        controller.onTouchMoved += OnTouchMoved;
        controller.onTouchEnded += OnTouchEnded;
        controller.onMultiTouch += OnMultiTouch;
        controller.onZoom += OnZoom;
    }

    private void LateUpdate() {
        if (kinetic) {
            float deltaTime = Time.deltaTime;
            if (deltaTime > 0f) {
                // Following has priority over an animated move, which has priority over the glide.
                if (targets.Count > 0) {
                    Vector3 v1 = targets[0].position;
                    // Each further target pulls the blend toward itself by gluingCurve of its
                    // closeness to the current blend: with gluingRange 10, a target 5 units away
                    // is weighted by gluingCurve(0.5), and one 10 or more away by gluingCurve(0).
                    for (int i = 1; i < targets.Count; i++) {
                        float distance = Vector3.Distance(targets[i].position, v1);
                        v1 = Vector3.Lerp(
                            v1, targets[i].position,
                            gluingCurve.Evaluate(1f - Mathf.Clamp01(distance / gluingRange))
                        );
                    }

                    v1.y = position.y;
                    // Farther than 1 unit, the rig SmoothDamps. Closer, Lerp uses t = deltaTime /
                    // (distance / 10): distance 0.5 and deltaTime 0.02 give t 0.4, and distance 0
                    // gives an infinite t that Lerp clamps to 1.
                    if ((position - v1).sqrMagnitude > 1f) {
                        SetPosition(Vector3.SmoothDamp(position, v1, ref animatedVelocity, SMOOTH_TIME));
                    }
                    else {
                        float d = Vector3.Distance(position, v1) / 10f;
                        SetPosition(Vector3.Lerp(position, v1, deltaTime / d));
                    }
                }
                else if (animatedMovement) {
                    SetPosition(Vector3.SmoothDamp(position, animatedTargetPoint, ref animatedVelocity, SMOOTH_TIME));
                }
                else if (acceleration != Vector3.zero) {
                    // Decays the glide step toward zero with smoothing time damping * deltaTime,
                    // so higher damping slows the decay.
                    acceleration = Vector3.SmoothDamp(acceleration, Vector3.zero, ref velocity, damping * deltaTime);
                    if (kineticMotion) {
                        Vector3 v = position + acceleration;
                        SetPosition(CheckPosition(v));
                    }
                }
            }
        }
    }

    private void SetPosition(Vector3 point) {
        // The delta is measured before assignment, so listeners receive the step just taken.
        Vector3 delta = point - position;
        position = point;
        if (onPositionUpdated != null) {
            onPositionUpdated(this, delta);
        }
    }

    public bool Raycast(Vector3 point, LayerMask layerMask, float distance = 100f) {
        // Casts from the camera through the screen point of a world position, up to distance, and
        // reports any hit in layerMask along that line.
        Vector3 v = gameCamera.WorldToScreenPoint(point);
        Ray r = gameCamera.ScreenPointToRay(v);
        return Physics.Raycast(r, distance, layerMask);
    }
    
    public void Follow(params AObject[] targetsList) {
        targets.Clear();
        targets.AddRange(targetsList);
    }

    public void Release() {
        targets.Clear();
    }

    public Vector3 CheckPosition(Vector3 point) {
        return cameraBorder != null ? cameraBorder.CheckPosition(point) : point;
    }

    public bool CheckVisibility(Vector3 point) {
        // Only screen x and y are tested; the depth from WorldToScreenPoint is ignored.
        return new Rect(0f, 0f, Screen.width, Screen.height).Contains(gameCamera.WorldToScreenPoint(point));
    }

    public void UpdateBorderPosition(Vector3 point) {
        // Re-clamps the rig against the moved border.
        cameraBorder.position = point;
        SetPosition(CheckPosition(position));
    }
    
    public void SetZoom(float value) {
        zoom = Mathf.Clamp01(value);

        Transform t = gameCamera.transform;
        Vector3 v = t.localPosition;
        v.y = zoomRange.Lerp(zoom);
        // Places the camera behind the rig so its view axis passes over the rig origin: for an x
        // rotation of 45° and height 25, z is -tan(45°) * 25 = -25.
        v.z = -Mathf.Tan(Mathf.Deg2Rad * (90f - t.rotation.eulerAngles.x)) * v.y;
        t.localPosition = v;

        if (onZoomUpdated != null) {
            onZoomUpdated(this, zoom);
        }

        // Saved on every call, including the one from Awake.
        PlayerPrefs.SetFloat(ZOOM, zoom);
    }

    private void OnTouchBegan(Vector3 point) {
        // Touch handling is ignored while control is disabled or targets are followed; a new touch
        // stops any glide and animated move.
        if (!disableControl && targets.Count == 0) {
            if (kinetic) {
                kineticMotion = false;
                acceleration = Vector3.zero;
            }
            animatedMovement = false;
        }
    }
    
    private void OnTouchMoved(Vector3 point, Vector2 delta) {
        if (!disableControl && targets.Count == 0) {
            // Negated so the view moves opposite to the finger along the rig's right and forward
            // axes, scaled by the zoom-dependent sensitivity and the pixel scale.
            acceleration = -(goTransform.right * delta.x + goTransform.forward * delta.y) * sensitivity * scaleRatio;
            SetPosition(CheckPosition(position + acceleration));
        }
    }

    private void OnTouchEnded(Vector3 point) {
        if (!disableControl && targets.Count == 0) {
            // A glide starts only if the last drag step exceeds minAcceleration; slower releases
            // leave the rig where the drag ended.
            if (kinetic && acceleration.magnitude > minAcceleration) {
                kineticMotion = true;
            }
        }
    }

    private void OnMultiTouch(int count) {
        if (!disableControl && targets.Count == 0) {
            // A multi-touch is treated like a release when deciding whether to glide.
            if (kinetic && acceleration.magnitude > minAcceleration) {
                kineticMotion = true;
            }
        }
    }

    private void OnZoom(float delta) {
        // A positive delta lowers the zoom value; the step scales with sensitivity, pixel scale
        // and zoomSensitivityRate before SetZoom clamps it.
        SetZoom(zoom - delta * sensitivity * scaleRatio * zoomSensitivityRate);
    }

    public void MoveTo(Vector3 point, bool animate = true) {
        // Clears follow targets, since they would otherwise override the move; the rig's height is
        // kept.
        targets.Clear();
        point.y = position.y;
        if (animate) {
            animatedTargetPoint = CheckPosition(point);
            animatedMovement = true;
        }
        else {
            animatedTargetPoint = CheckPosition(point);
            SetPosition(animatedTargetPoint);
        }
    }

    public Vector3 TransformPoint(Vector3 point) {
        // Converts a world point into the rig's local space.
        return goTransform.InverseTransformPoint(point);
    }

    [ContextMenu("Correct Camera Location")]
    private void CorrectCameraLocation() {
        Transform t = gameCamera.transform;
        Vector3 v = t.localPosition;
        // Recomputes only z for the camera's current height and tilt, leaving the zoom unchanged.
        v.z = -Mathf.Tan(Mathf.Deg2Rad * (90f - t.rotation.eulerAngles.x)) * v.y;
        t.localPosition = v;
    }

    [ContextMenu("Zoom In")]
    private void ZoomIn() {
        SetZoom(0f);
    }

    [ContextMenu("Zoom Out")]
    private void ZoomOut() {
        SetZoom(1f);
    }

    [ContextMenu("Default Zoom")]
    private void DefaultZoom() {
        SetZoom(.5f);
    }
}
