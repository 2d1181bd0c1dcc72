/*
 * Waves a flag by moving each point back and forth along vector from the local position captured
 * in Start, and only does so while the renderer is visible.
 */
using UnityEngine;

public class Flag : AObject
{
    public Transform[] points;
    public Renderer meshRenderer;

    private Vector3[] pointsDefaultPositions;

    public Vector3 vector = Vector3.forward;
    public float speed = 1f;
    public float force = 0.5f;
    public float length = 0.3f;

    public Material material { set { meshRenderer.material = value; } }

    private void Start()
    {
        pointsDefaultPositions = new Vector3[points.Length];
        for (int i = 0; i < points.Length; i++)
        {
            pointsDefaultPositions[i] = points[i].localPosition;
        }
    }

    private void Update()
    {
        if (meshRenderer.isVisible)
        {
            for (int i = 0; i < points.Length; i++)
            {
                // Neighbouring points are length radians apart in phase; with force 0.5, each
                // point swings up to 0.5 units either way.
                points[i].localPosition = pointsDefaultPositions[i] + vector * Mathf.Sin(Time.time * speed + i * length) * force;
            }
        }
    }
}
