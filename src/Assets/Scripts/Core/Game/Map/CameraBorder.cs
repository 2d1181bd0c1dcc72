/*
 * Defines a width-by-height rectangle in its own local XZ plane, so moving or rotating the object
 * moves the limits. CheckPosition clamps points into the rectangle, and CheckBorder reports which
 * edges a point has reached.
 */
using UnityEngine;

public class CameraBorder : AObject {
    public struct Border {
        public bool up;
        public bool right;
        public bool down;
        public bool left;

        public Border(bool up, bool right, bool down, bool left) {
            this.up = up;
            this.right = right;
            this.down = down;
            this.left = left;
        }
    }
    
    public float width = 50f;
    public float height = 50f;

    public static CameraBorder Find() {
        return FindObjectOfType<CameraBorder>();
    }
    
    public Vector3 CheckPosition(Vector3 point) {
        // Clamping happens in local space and keeps the local y, so a point is only pulled onto
        // the rectangle's footprint.
        Vector3 value = goTransform.InverseTransformPoint(point);
        value.x = Mathf.Clamp(value.x, -width / 2f, width / 2f);
        value.z = Mathf.Clamp(value.z, -height / 2f, height / 2f);
        return goTransform.TransformPoint(value);
    }

    public Border CheckBorder(Vector3 point, float delta = 0f) {
        Vector3 value = goTransform.InverseTransformPoint(point);
        // Each flag is set when the point lies within delta of that edge or beyond it; with width
        // 50 and delta 5, right is true from local x 20 on. up and down follow local +z and -z.
        return new Border(
            value.z >= height / 2f - delta,
            value.x >= width / 2f - delta,
            value.z <= -(height / 2f - delta),
            value.x <= -(width / 2f - delta)
        );
    }

    private void OnDrawGizmosSelected() {
        Vector3 v1 = goTransform.TransformPoint(new Vector3(width / 2f, 0f, height / 2f));
        Vector3 v2 = goTransform.TransformPoint(new Vector3(width / 2f, 0f, -height / 2f));
        Vector3 v3 = goTransform.TransformPoint(new Vector3(-width / 2f, 0f, -height / 2f));
        Vector3 v4 = goTransform.TransformPoint(new Vector3(-width / 2f, 0f, height / 2f));
        Gizmos.color = Color.green;
        Gizmos.DrawLine(v1, v2);
        Gizmos.DrawLine(v2, v3);
        Gizmos.DrawLine(v3, v4);
        Gizmos.DrawLine(v4, v1);
    }
}
