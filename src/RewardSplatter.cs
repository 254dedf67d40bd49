/*
 * Pooled money pickup that bursts out in an arc and is then pulled into the vehicle, reporting its
 * Type and Reward on arrival. OnUsed picks a random direction, duration, distance and height and
 * pushes the object away from its spawn point. The Splatter phase flies it along a half-sine arc.
 * The Absorb phase moves it straight at the vehicle with rising speed until it is within 4 units,
 * then queues EvntGameObtainMoneyParticle and returns it to ObjectPoolManager.
 */
using UnityEngine;

public class RewardSplatter : ObjectPoolEntry
{
    enum PhaseType
    {
        Splatter,
        Absorb,
    }

    public Common.MoneyType Type;   
    public int Reward;

    private readonly float _kMinSplatterDuration    = 0.8f;
    private readonly float _kMaxSplatterDuration    = 1.3f;
    private readonly float _kMinSplatterHeight      = 5.0f;
    private readonly float _kMaxSplatterHeight      = 8.0f;
    private readonly float _kMinSplatterDistance    = 3.5f;
    private readonly float _kMaxSplatterDistance    = 7.5f;

    private float           _initialHeight;
    private float           _splatterDuration;
    private float           _splatterDistance;
    private Vector3         _splatterDirection;
    private float           _splatterHeight;
    private Vector3         _splatterRoation;
    private float           _splatterAngle;
    
    private PhaseType       _phase;
    private float           _splatterTimer;
    private float           _acceleration;

    private void Update()
    {
        switch (_phase)
        {
            case PhaseType.Splatter:
                UpdateForSplatter();
                break;

            case PhaseType.Absorb:
                UpdateForAbsorb();
                CheckDestruction();
                break;

            default:
                break;
        }

        _transform.RotateAround(_transform.position, _splatterRoation, Time.deltaTime * 120);
    }

    private void UpdateForSplatter()
    {
        if (_transform == null)
            return;
        
        // Height follows the sine of an angle from 0 to 180 degrees and peaks halfway, so with
        // _splatterHeight 6 the top is 6 above _initialHeight. Horizontal speed is
        // _splatterDistance per second, so with a duration of 1.0 and a distance of 5 the object
        // drifts about 4.75 units before the switch.
        _splatterTimer      += Time.deltaTime;        
        float time_ratio    = _splatterTimer / _splatterDuration; 
        
        float rotate_angle  = Mathf.Clamp01(time_ratio) * 180;
        Vector3 position    = _transform.position + 
                              (_splatterDirection * (Time.deltaTime * _splatterDistance));

        position.y          = _initialHeight + Mathf.Sin(rotate_angle * Mathf.Deg2Rad) * _splatterHeight;

        _transform.position = position;
        
        // Switching at 0.95 starts Absorb while the object is still about 0.16 of _splatterHeight
        // above _initialHeight (sin 171 degrees).
        if (time_ratio > 0.95f)
        {
            _phase              = PhaseType.Absorb;
        }
    }

    private void UpdateForAbsorb()
    {
        Vector3 vehicle_position     = GameManager.Instance.GetVehiclePosition();

        _acceleration                     += 80 * Time.deltaTime;

        // Speed is 20 units per second plus a total that grows by 80 per second, so after 0.5 s of
        // Absorb it moves at 60 units per second.
        float term                  = (20.0f + _acceleration) * Time.deltaTime;
        Vector3 destination_vector  = (vehicle_position - _transform.position).normalized;

        _transform.position += destination_vector * term;
    }

    private void CheckDestruction()
    {
        Vector3 vehicle_position     = GameManager.Instance.GetVehiclePosition();

        float sqr_dist  = (vehicle_position - _transform.position).sqrMagnitude;
        // A squared distance below 16 means closer than 4 units, and comparing squares avoids a
        // square root.
        if (sqr_dist < 16)
        {
            SendLikeObtainEvent();
            ObjectPoolManager.Instance.ReturnGameObject(gameObject);
        }
    }

    public override void OnUsed(Transform parent)
    {
        base.OnUsed(parent);

        _phase              = PhaseType.Splatter;
        _splatterTimer      = 0;
        _acceleration       = 0;

        // _initialHeight is taken from the spawn height before the outward push, plus 0.5 to 3
        // units, and the Splatter arc is measured from it.
        _initialHeight      = _transform.position.y + Random.Range(0.5f, 3.0f);
        _splatterDuration   = Random.Range(_kMinSplatterDuration, _kMaxSplatterDuration);
        _splatterDistance   = Random.Range(_kMinSplatterDistance, _kMaxSplatterDistance);
        _splatterHeight     = Random.Range(_kMinSplatterHeight, _kMaxSplatterHeight);
        _splatterRoation    = Random.insideUnitSphere;
        _splatterAngle      = Random.Range(0f, 360f);

        // Rotating forward by a random yaw spreads pickups in every horizontal direction around
        // the spawn's facing.
        _splatterDirection = Quaternion.AngleAxis(_splatterAngle, Vector3.up) * _transform.forward;
        _transform.position += _splatterDirection * Random.Range(1.5f, 5.5f);
    }

    private void SendLikeObtainEvent()
    {
        EvntGameObtainMoneyParticle e = EventManager.Instance.GetEvent<EvntGameObtainMoneyParticle>();

        if (e == null)
            return;

        e.Type          = Type;
        e.Amount        = Reward;
        EventManager.Instance.QueueEvent(e);
    }
}
