/*
 * Steers a vehicle along a list of waypoints on each physics step, turning at a capped rate and
 * moving at a fixed speed along its facing. A found path replaces the list, and the Stop flag or
 * an empty list halts it. Crashes are raised on the object's own EventController with the speed of
 * the last step.
 */
using UnityEngine;
using System.Collections.Generic;
using Pathfinding;

/// <summary>
/// A computer-driven vehicle: drives toward its waypoints in order unless stopped; its own crashes are raised on it.
/// </summary>
public class AIVehicleController : VehicleController
{
    public float MaxSpeed = 20.0f;
    /// <summary>
    /// Degrees per second: at 120 and a 0.02 s physics step, the heading moves at most 2.4 degrees
    /// per step.
    /// </summary>
    public float TurnSpeed = 120.0f;

    public bool Stop { get; set; }

    private List<Vector3> _waypoints = new List<Vector3>();
    private EventController _ec;

    protected override void Awake()
    {
        base.Awake();
        this._ec = this.GetComponent<EventController>();
    }

    protected override void Start()
    {
    }

    protected override void FixedUpdate()
    {
        Vector3 velocity = Vector3.zero;
        if (!this.Stop && this._waypoints.Count > 0)
        {
            Vector3 direction = this._waypoints[0] - this._transform.position;
            direction.y = 0.0f;
            // Within one unit horizontally the waypoint counts as reached and is dropped, and the
            // vehicle has zero velocity for that step.
            if (direction.magnitude < 1.0f)
                this._waypoints.RemoveAt(0);
            else
            {
                this._transform.rotation = Quaternion.RotateTowards(this._transform.rotation, Quaternion.LookRotation(direction), this.TurnSpeed * Time.fixedDeltaTime);
                // Velocity follows the current facing, not the target, so the vehicle arcs onto a
                // waypoint while it is still turning.
                velocity = this._transform.forward * this.MaxSpeed;
            }
        }
        if (this._rigidbody != null)
            this._rigidbody.velocity = velocity;
        this._speed = velocity.magnitude;
    }

    protected override Common.ECitizenType GetVehicleType()
    {
        return Common.ECitizenType.Police;
    }

    public void ClearWaypoints()
    {
        this._waypoints.Clear();
    }

    public void AddWaypoint(Vector3 point)
    {
        this._waypoints.Add(point);
    }

    /// <summary>
    /// A found path becomes the waypoints
    /// </summary>
    public void OnPathComplete(Path p)
    {
        this._waypoints.Clear();
        this._waypoints.AddRange(p.vectorPath);
    }

    protected override void SendCrashEvent(GameObject target, Vector3 relative_velocity)
    {
        if (this._ec == null)
            return;

        EvntVehicleCrash e = this._ec.GetEvent<EvntVehicleCrash>();
        e.Vehicle = this.gameObject;
        e.Target = target;
        e.Speed = this._speed;
        e.Mass = this.Mass;
        e.RelativeVelocity = relative_velocity;
        this._ec.Raise(e);
    }
}
