using UnityEngine;

/// <summary>
/// Queries on the scene's geometry.
/// </summary>
public static class SceneUtility
{
    /// <summary>
    /// The height of the floor under the position, if there is one
    /// </summary>
    public static bool CheckFloor(Vector3 position, out float ground_y)
    {
        return SceneUtility.CheckFloor(position, LayerMask.GetMask("Floor"), out ground_y);
    }

    /// <summary>
    /// The height of the ground of those layers under the position, if there is one
    /// </summary>
    public static bool CheckFloor(Vector3 position, int layer_mask, out float ground_y)
    {
        RaycastHit hit;
        bool found = Physics.Raycast(position + Vector3.up * 100.0f, Vector3.down, out hit, 200.0f, layer_mask);
        ground_y = found ? hit.point.y : 0.0f;
        return found;
    }
}
