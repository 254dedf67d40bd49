using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Random draws the game's rules rest on.
/// </summary>
public static class MathUtility
{
    /// <summary>
    /// A normally distributed value around mean, width being its standard deviation
    /// </summary>
    public static float RandomGaussian(float mean, float width)
    {
        float u1 = 1.0f - Random.value;
        float u2 = Random.value;
        float normal = Mathf.Sqrt(-2.0f * Mathf.Log(u1)) * Mathf.Sin(2.0f * Mathf.PI * u2);
        return mean + width * normal;
    }

    /// <summary>
    /// An index picked with probability weight / sum of weights (-1 when no weight is positive)
    /// </summary>
    public static int RandomWeighted(List<int> weights)
    {
        return RandomWeighted(weights.ToArray());
    }

    public static int RandomWeighted(params int[] weights)
    {
        int total = 0;
        foreach (int w in weights)
            total += Mathf.Max(0, w);
        if (total <= 0)
            return -1;

        int pick = Random.Range(0, total);
        for (int i = 0; i < weights.Length; i++)
        {
            pick -= Mathf.Max(0, weights[i]);
            if (pick < 0)
                return i;
        }
        return -1;
    }

    /// <summary>
    /// Euler angles in -180..180 instead of 0..360
    /// </summary>
    public static Vector3 AdjustRotation(Vector3 euler)
    {
        return new Vector3(euler.x > 180.0f ? euler.x - 360.0f : euler.x, euler.y > 180.0f ? euler.y - 360.0f : euler.y,
            euler.z > 180.0f ? euler.z - 360.0f : euler.z);
    }

    /// <summary>
    /// The anchoredPosition that puts to where from is (each anchored at its parent's pivot, unscaled)
    /// </summary>
    public static Vector2 ConvertAnchoredPosition(RectTransform from, RectTransform to)
    {
        return CanvasPosition(from) - CanvasPosition(to.parent);
    }

    private static Vector2 CanvasPosition(Transform t)
    {
        Vector2 position = Vector2.zero;
        for (RectTransform r = t as RectTransform; r != null; r = r.parent as RectTransform)
            position += r.anchoredPosition;
        return position;
    }

#region Areas
    /// <summary>
    /// The point lies within the radius of the center on the ground (x, z)
    /// </summary>
    public static bool IsInsideCircle(Vector3 point, Vector3 center, float radius)
    {
        float dx = point.x - center.x, dz = point.z - center.z;
        return dx * dx + dz * dz <= radius * radius;
    }

    /// <summary>
    /// The target lies within the radius of the origin and within angle degrees of its forward, on the ground
    /// </summary>
    public static bool IsInsideArc(Vector3 origin, Vector3 forward, Vector3 target, float radius, float angle)
    {
        Vector3 dir = target - origin;
        dir.y = 0.0f;
        forward.y = 0.0f;
        return dir.sqrMagnitude <= radius * radius && Vector3.Angle(forward, dir) <= angle;
    }

    /// <summary>
    /// Squared ground-and-height distance from the point to the player's vehicle
    /// </summary>
    public static float SqrDistanceFromPlayer(Vector3 point)
    {
        return (GameManager.Instance.GetVehiclePosition() - point).sqrMagnitude;
    }

    /// <summary>
    /// Where the player will be that many seconds ahead at its velocity, the way scaled by ratio
    /// </summary>
    public static Vector3 CalculateForwardLocationOfPlayer(int seconds, float ratio)
    {
        Rigidbody rb = GameManager.Instance.PlayerVehicle.GetComponent<Rigidbody>();
        return GameManager.Instance.GetVehiclePosition() + rb.velocity * (seconds * ratio);
    }
#endregion
}
