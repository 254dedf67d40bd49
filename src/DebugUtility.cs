using UnityEngine;

/// <summary>
/// Editor drawing helpers.
/// </summary>
public static class DebugUtility
{
    /// <summary>
    /// A circle of the radius around the center at the height, drawn as gizmo lines
    /// </summary>
    public static void DrawCircleGizmo(Vector3 center, float height, float radius, Color color)
    {
        Gizmos.color = color;
        Vector3 prev = new Vector3(center.x + radius, height, center.z);
        for (int i = 1; i <= 36; ++i)
        {
            float a = i * 10.0f * Mathf.Deg2Rad;
            Vector3 next = new Vector3(center.x + Mathf.Cos(a) * radius, height, center.z + Mathf.Sin(a) * radius);
            Gizmos.DrawLine(prev, next);
            prev = next;
        }
    }
}
