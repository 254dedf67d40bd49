using UnityEngine;

/// <summary>
/// Copies the target's position each frame.
/// </summary>
public class TransformFollower : MonoBehaviour
{
    public Transform Target { get; set; }

    private void LateUpdate()
    {
        if (this.Target != null)
            this.transform.position = this.Target.position;
    }
}
