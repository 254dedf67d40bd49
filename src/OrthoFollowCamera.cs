using UnityEngine;

/// <summary>
/// The game camera: keeps its offset from the player's vehicle, following it each frame.
/// </summary>
public class OrthoFollowCamera : MonoBehaviour
{
    public Vector3 Offset = new Vector3(0f, 40f, -40f);

    private Transform _target;

    public void AssignPlayerVehicle(GameObject vehicle)
    {
        this._target = vehicle != null ? vehicle.transform : null;
        this.LateUpdate();
    }

    void LateUpdate()
    {
        if (this._target == null)
            return;

        this.transform.position = this._target.position + this.Offset;
        this.transform.LookAt(this._target);
    }
}
