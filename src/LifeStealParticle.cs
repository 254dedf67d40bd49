/*
 * Pooled particle that flies away from its spawn point and then homes in on the vehicle, reporting
 * LifeAmount when it arrives. OnUsed aims it upward with a random tilt and resets the motion
 * state. Update then runs Climb, a slowing coast forward, and after that Absorb, which turns and
 * speeds toward GameManager's vehicle position. _speed carries over from one phase to the next,
 * while _acceleration is reset at the switch and reused as a running total in each phase.
 */
using UnityEngine;

public class LifeStealParticle : ObjectPoolEntry
{
    [HideInInspector]
    public int LifeAmount;

    enum PhaseType
    {
        Climb,
        Absorb,
    }

    private PhaseType _phase;
    private	float	_timeElapsed;
    private float   _speed;
    private float   _acceleration;
    private float   _angularAcceleration;
    private readonly float _kClimbSpeed = 30f;
    private readonly float _kClimbDecceleration = 50f;
    private readonly float _kClimbDuration = 0.5f;
    private readonly float _kAbsorbMaxSpeed = 80f;
    private readonly float _kAbsorbAcceleration = 20f;
    private readonly float _kAbsorbAngularSpeed = 180f;
    private readonly float _kAbsorbAngularAcceleration = 360f;
    

    // Update is called once per frame
    void Update()
    {
        switch( _phase )
        {
            case PhaseType.Climb:
                UpdateForClimb();
                break;

            case PhaseType.Absorb:
                UpdateForAbsorb();
                break;

            default:
                break;
        }
    }

    public override void OnUsed(Transform parent)
    {
        base.OnUsed(parent);

        _phase          = PhaseType.Climb;
        _timeElapsed    = 0f;
        _speed          = 0f;
        _acceleration   = 0f;
        _angularAcceleration = 0f;

        // The random offset is added to the x and z of straight up, so the aim point 3 units away
        // is at most 45 degrees from vertical; an offset of (1,0) gives direction (1,1,0), exactly
        // 45 degrees.
        if (_transform != null)
        {
            Vector3 direction = Vector3.up;
            Vector2 offset = Random.insideUnitCircle;

            direction.x += offset.x;
            direction.z += offset.y;

            Vector3 destination = _transform.position + direction.normalized * 3f;

            _transform.LookAt(destination);
        }
    }

    private void UpdateForClimb()
    {
        if (_transform == null) {
            ObjectPoolManager.Instance.ReturnGameObject(gameObject);
            return;
        }

        _timeElapsed    += Time.deltaTime;
        // _acceleration here builds up at 50 per second and is subtracted from 30, so speed drops
        // linearly; after 0.5 s the speed is 30 - 25 = 5.
        _acceleration   += _kClimbDecceleration * Time.deltaTime;
        _speed          = Mathf.Max(0.0f, _kClimbSpeed - _acceleration);

        _transform.position += _transform.forward * (_speed * Time.deltaTime);

        if( _timeElapsed > _kClimbDuration )
        {
            // _speed is not reset, so Absorb starts from the Climb's final speed of about 5.
            _timeElapsed    = 0f;
            _acceleration   = 0f;

            _phase = PhaseType.Absorb;
        }
    }

    private void UpdateForAbsorb()
    {
        if (_transform == null)
            return;
        
        Vector3 vehicle_position = GameManager.Instance.GetVehiclePosition();

        Quaternion destinationRotation  = Quaternion.LookRotation(vehicle_position - _transform.position);
        // The turn allowed per frame starts at 180 degrees per second and grows by 360 degrees
        // each second that Absorb lasts.
        _angularAcceleration            += _kAbsorbAngularAcceleration * Time.deltaTime;

        float angularTerm = (_kAbsorbAngularSpeed + _angularAcceleration) * Time.deltaTime;

        _transform.rotation = Quaternion.RotateTowards(_transform.rotation, destinationRotation, angularTerm);

        // The growing acceleration is added to speed every frame and capped at 80, so the ramp
        // depends on frame rate; at 60 fps the first frame adds about 0.33.
        _acceleration   += _kAbsorbAcceleration * Time.deltaTime;
        _speed          = Mathf.Min(_kAbsorbMaxSpeed, _speed + _acceleration);

        // MoveTowards never steps past vehicle_position, so a particle that comes within 2 units
        // meets the arrival check rather than jumping over it.
        _transform.position = Vector3.MoveTowards(_transform.position, vehicle_position, _speed * Time.deltaTime);

        if ((vehicle_position - _transform.position).sqrMagnitude < 4)
        {
            SendObtainEvent();
            ObjectPoolManager.Instance.ReturnGameObject(gameObject);
        }
    }

    private void SendObtainEvent()
    {
        EvntGameLifeStealObtain e = EventManager.Instance.GetEvent<EvntGameLifeStealObtain>();

        if( e == null )
            return;

        e.LifeAmount = LifeAmount;
        EventManager.Instance.QueueEvent(e);
    }
}
