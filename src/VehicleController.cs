using UnityEngine;

/// <summary>
/// Base of the vehicles' controllers.
/// </summary>
public class VehicleController : MonoBehaviour
{
    /// <summary>
    /// The vehicle's speed at the start of a run
    /// </summary>
    public virtual void ApplyInitialVelocity()
    {
    }
}
