/*
 * Moves this object in a straight line toward TargetTransform each frame. Speed builds up while
 * far from the target, eases off inside a deceleration radius and drops to zero inside a stop
 * radius. Seven tuning values are read from the custom data (float_1 to float_7) each time the
 * object is taken from the pool, and speed and acceleration reset at the same time. On return to
 * the pool it removes any attack location stored under its instance id.
 */
using UnityEngine;

public class FollowMovement : CustomDataController
{
    public Transform            TargetTransform;

    private float               _kSpeed;
    private float               _kStopDistance;
    private float               _kDecelerationDistance;
    private float               _kAcceleration;
    private float               _kDeceleration;
    private float               _kMinAcceleration;
    private float               _kMaxAcceleration;

    // 변수
    private float               _acceleration;
    private float               _speed;

    // 참조
    private Transform           _transform;
    private EventController     _ec;


    private void Awake()
    {
        _transform = transform;
        _ec = GetComponent<EventController>();
        if (_ec != null)
        {
            _ec.AddListener<EvntInternalOnUsed>(OnEvent);
            _ec.AddListener<EvntInternalOnReturnToObjectPool>(OnEvent);
        }
    }

    private void Update()
    {
        if (_transform == null)
        {
            return;
        }

        if (TargetTransform == null)
        {
            return;
        }

        // Squared distance, compared against squared radii so no square root is needed.
        float target_distance = (TargetTransform.position - _transform.position).sqrMagnitude;

        // Stop & skip
        if(target_distance < (_kStopDistance * _kStopDistance))
        {
            // Both values reset inside the stop radius, so when the target moves away again,
            // motion restarts from base speed.
            _acceleration = 0f;
            _speed = 0f;
            return;
        }

        // Acceleration & movement
        if (target_distance < (_kDecelerationDistance * _kDecelerationDistance))
        {
            // Inside the deceleration radius acceleration falls by _kDeceleration per second;
            // outside it rises by _kAcceleration per second. It is then clamped to the min and
            // max.
            _acceleration -= Time.deltaTime * _kDeceleration;
        }
        else 
        { 
            _acceleration += Time.deltaTime * _kAcceleration;
        }

        _acceleration = Mathf.Clamp(_acceleration, _kMinAcceleration, _kMaxAcceleration);
        // The step for this frame: base speed 5, acceleration 2 and a 0.02 s frame give 0.14
        // units. MoveTowards never goes past the target.
        _speed = (_acceleration + _kSpeed) * Time.deltaTime;

        Vector3 position = _transform.position;
        Vector3 target = TargetTransform.position;
        _transform.position = Vector3.MoveTowards(position, target, _speed);
    }

    private void OnEvent(EvntInternalOnUsed e)
    {
        if (_data != null)
        {
            _kSpeed = _data.float_1;
            _kStopDistance = _data.float_2;
            _kDecelerationDistance = _data.float_3;
            _kAcceleration = _data.float_4;
            _kDeceleration = _data.float_5;
            _kMinAcceleration = _data.float_6;
            _kMaxAcceleration = _data.float_7;
        }

        _acceleration = 0f;
        _speed = 0f;
    }

    private void OnEvent(EvntInternalOnReturnToObjectPool e)
    {
        GameManager.Instance.RemoveAttackLocation(gameObject.GetInstanceID());
    }
}
