/*
 * Pooled citizen that wanders near its spawn point and is knocked back or thrown into the air when
 * hit, then reports its death and returns to the pool. While alive and allowed to walk, Update
 * alternates idle waits of 3 to 10 seconds with walks to random points within WalkRadius of the
 * spawn position. Explosions, player attacks and vehicle crashes arrive as events. Lethal ones
 * call PreProcessForDead and then run a FlyAway or Knockback coroutine that ends in
 * PostProcessForDead. PostProcessForDead sends EvntCitizenDead, spawns a destroy effect and
 * returns the object to ObjectPoolManager.
 */
using UnityEngine;
using System.Collections;

public class PeacefulCitizen : Citizen
{
	public bool		Hostile;

	public bool		CanWalk;
	public float	WalkRadius	= 5f;

	public string	DestroySound;

    private Rigidbody	        _rb;
    private Collider	        _collider;
    private Animator            _animator;
    /// <summary>
    /// Set by each killing path and passed to SendDeadEvent. It is cleared in OnUsed so a reused
    /// citizen does not report an old killer.
    /// </summary>
    private GameObject	        _killer;

	private	Vector3	            _initialPosition;
	private Vector3	            _moveDestination;
	private bool	            _idle;
	private float	            _idleDuration;
	private float	            _idleTimeElapsed;

    /// <summary>
    /// Parameters of the airborne death arc. InitialDistance.x and .z set a starting horizontal
    /// offset, while .y is a phase offset in degrees for the sine curve.
    /// </summary>
    struct FlyAwayInfo
    {
        public bool     RandomDirection;
        public bool     LookBasePosition;
        public Vector3  BasePosition;
        public Vector3  Direction;
        public Vector3  InitialDistance;
        public float    Duration;
        public float    MinAmplitude;
        public float    MaxAmplitude;
        public float    MinVelocity;
        public float    MaxVelocity;
        public float    MaxSinAngleInDegree;
    }

    struct KnockbackInfo
    {
        public Vector3  BasePosition;
        public Vector3  Direction;
        public bool     LookBasePosition;
        public float    MinDistance;
        public float    MaxDistance;
        public float    MinOffset;
        public float    MaxOffset;
        public float    Duration;
    }

    protected override void Awake()
    {
        base.Awake();

        _rb         = GetComponent<Rigidbody>();
        _collider   = GetComponent<Collider>();
        _animator   = GetComponentInChildren<Animator>();
    }

    protected override void Update()
    {
		base.Update();

		// Wandering needs the citizen to be alive, CanWalk to be set and _transform to be cached.
		if( !_alive )
			return;

		if( !CanWalk )
			return;

		if( _transform == null )
			return;

		if( _idle )
		{
			_idleTimeElapsed += Time.deltaTime;
			if( _idleTimeElapsed > _idleDuration )
			{
				_idle = false;
				_idleTimeElapsed = 0;

				// The new target is a random point within WalkRadius of _initialPosition at the
				// same height, so each walk ends within WalkRadius of the spawn point.
				Vector2 offset = Random.insideUnitCircle;
				_moveDestination.x 	= _initialPosition.x + offset.x * WalkRadius;
                _moveDestination.y  = _initialPosition.y;
                _moveDestination.z 	= _initialPosition.z + offset.y * WalkRadius;

				if( _animator != null )
					_animator.SetBool("Walk", true);
			}
		}
		else
		{
            // Walks at 2 units per second and turns at up to 60 degrees per second. The zero check
            // below avoids calling LookRotation on a zero vector once the target is reached.
            float walk_speed            = 2f * Time.deltaTime;
			float rotation_speed 		= 60f * Time.deltaTime;

			_transform.position = Vector3.MoveTowards( _transform.position, _moveDestination, walk_speed );

			Vector3 direction 	= _moveDestination - _transform.position;

			if( !direction.Equals( Vector3.zero ) )
			{
				Quaternion destRotation = Quaternion.LookRotation(direction);
				_transform.rotation = Quaternion.RotateTowards(	_transform.rotation, destRotation, rotation_speed );
			}

			float sqdist = ( _transform.position - _moveDestination ).sqrMagnitude;

			// 0.25 is a squared distance, so coming within 0.5 units starts a new idle wait.
			if( sqdist < 0.25f )
			{	
				_idle 			 = true;
				_idleDuration 	 = Random.Range( 3f, 10f );

				if( _animator != null )
					_animator.SetBool("Walk", false);
			}
		}
    }

    private void OnDrawGizmos()
    {
		// While _transform is not yet set, the circle is drawn around the current position instead
		// of the spawn point.
		if( CanWalk )
		{
            if( _transform != null )
            {
				DebugUtility.DrawCircleGizmo(_initialPosition, 0.5f, WalkRadius, Color.yellow);
            }
			else
			{
				DebugUtility.DrawCircleGizmo(transform.position, 0.5f, WalkRadius, Color.yellow);
			}
		}
	}

    public override void OnUsed(Transform parent)
    {
        base.OnUsed(parent);

        _killer = null;

		if( _animator != null )
			_animator.Play( "Idle", 0, 0 );

		// The position recorded here is the centre of all later wandering, and the citizen starts
		// idle.
		_initialPosition 	= _transform.position;

		_idle			 	= true;
		_idleDuration 		= Random.Range( 3f, 10f );
		_idleTimeElapsed 	= 0;
	}

    public override void OnReturnToObjectPool()
    {
        base.OnReturnToObjectPool();

        // Undoes PreProcessForDead so a reused citizen again has collision detection and an
        // enabled collider.
        _rb.isKinematic         = true;
        _rb.detectCollisions    = true;
        _collider.enabled       = true;
    }

    public override Common.ECitizenType GetCitizenType()
    {
        return Hostile ? Common.ECitizenType.HostileCitizen : Common.ECitizenType.PeacefulCitizen;
    }

    protected override void ProcessHealth
	(
		int variation,
		GameObject hit_object
	)
	{
        // Deaths found by the base health logic skip the coroutines and go straight to
        // PostProcessForDead, with hit_object as the killer.
        base.ProcessHealth(variation, hit_object);

        if (!_alive)
        {
            _killer = hit_object;
            PostProcessForDead();
        }
	}

    

    /// <summary>
    /// Shared first step of every explicit death. If a component is missing it returns before
    /// changing anything. Otherwise it marks the citizen dead at once so later events ignore it,
    /// stops physics from acting on it, stops any running knockback or fly-away coroutine, raises
    /// the internal dead event and plays DestroySound at its position.
    /// </summary>
    private void PreProcessForDead()
    {   
        if( _transform == null )
            return;

        if( _rb == null )
            return;

        if( _collider == null )
            return;

        _alive = false;

        _rb.isKinematic         = true;
        _rb.detectCollisions    = false;
        _collider.enabled       = false;

        this.StopAllCoroutines();

        SendDeadEventInternal();

        if (!string.IsNullOrEmpty(DestroySound))
        {
            DarkTonic.MasterAudio.MasterAudio.PlaySound3DAtTransformAndForget(DestroySound, _transform);
        }
    }

    private void PostProcessForDead()
    {
        if (_alive)
            return;

        SendDeadEvent(_killer);
        GameManager.Instance.CreateEffect(_transform.position, "Citizen_Destroy_01");
        ObjectPoolManager.Instance.ReturnGameObject(gameObject);
    }

	private IEnumerator FlyAway(FlyAwayInfo info)
    {
        if (info.LookBasePosition)
        {
            _transform.LookAt(info.BasePosition);
        }

        // Only x and z of the direction are used, so the throw is horizontal even if the source
        // was above or below. RandomDirection replaces it with a unit vector at a random yaw.
        Vector3 direction = info.Direction.normalized;
        if (info.RandomDirection)
        {
            float RandAngle = Random.Range(0f, 360f) * Mathf.Deg2Rad;

            direction.x     = Mathf.Cos(RandAngle);
            direction.y     = 0;
            direction.z     = Mathf.Sin(RandAngle);
        }

        Vector3 position    = _transform.position;
        position.x          += direction.x * info.InitialDistance.x;
        position.z          += direction.z * info.InitialDistance.z;

        float initial_y     = position.y;
        float velocity      = Random.Range(info.MinVelocity, info.MaxVelocity);
        float amplitude     = Random.Range(info.MinAmplitude, info.MaxAmplitude);

        float timer         = 0;
        float ratio         = 0;

        // Height is initial_y plus amplitude times the sine of an angle that runs from
        // InitialDistance.y to InitialDistance.y + MaxSinAngleInDegree degrees. For an explosion
        // with amplitude 6, this runs 10 to 105 degrees: about 1.0 above the start, peaking at 6
        // at 90 degrees and ending near 5.8.
        while (ratio < 1.0f)
        {
            timer   += Time.deltaTime;
            ratio   = timer / info.Duration;

            float y = Mathf.Sin((info.MaxSinAngleInDegree * ratio + info.InitialDistance.y) * Mathf.Deg2Rad);
            y       = (y * amplitude) + initial_y;

            position.x  += direction.x * Time.deltaTime * velocity;
            position.y  = y;
            position.z  += direction.z * Time.deltaTime * velocity;

            _transform.position = position;

            yield return null;
        }

        PostProcessForDead();
    }

    private IEnumerator Knockback(KnockbackInfo info)
    {
        if (info.LookBasePosition)
        {
            _transform.LookAt(info.BasePosition);
        }

        Vector3 start       = _transform.position;
        Vector3 position    = _transform.position;
        Vector3 direction   = info.Direction.normalized;
        direction.x         += Random.Range(info.MinOffset, info.MaxOffset);

        float distance      = Random.Range(info.MinDistance, info.MaxDistance);
        float timer         = 0;
        float time_ratio    = 0;

        // Distance follows log10(6t + 1.085) for t from 0 to 1, an ease-out curve from about 0.035
        // to about 0.85 of the rolled distance. A roll of 4 ends about 3.4 units away. Height is
        // not changed.
        while (time_ratio < 1.0f)
        {
            timer       += Time.deltaTime;
            time_ratio  = timer / info.Duration;

            float x         = time_ratio * 6 + 1.085f;
            float dist_ratio = Mathf.Log10(x);

            position.x          = start.x + direction.x * distance * dist_ratio;
            position.z          = start.z + direction.z * distance * dist_ratio;

            _transform.position = position;

            yield return null;
        }

        // After a 0.25 s pause, only a dead citizen is pooled; a damaged one stays where it slid.
        yield return new WaitForSeconds(0.25f);

        if (!_alive)
        {
            PostProcessForDead();
        }
    }

    protected override void SendDeadEvent(GameObject killer)
    {
		EvntCitizenDead e = EventManager.Instance.GetEvent<EvntCitizenDead>();

		if( e != null )
		{
            e.Type      = GetCitizenType();

            e.SubTypeID     = SubTypeID;
            e.Identifier    = Identifier;

            e.Killer    = killer;
            e.Location  = _transform.position;
            e.Reward    = Reward;
            e.CrimeScore = CrimeScore;

			EventManager.Instance.QueueEvent( e );
		}
	}

    private void SendDeadEventInternal()
    {
        if( _ec == null )
            return;

        // Raised at once through this citizen's own channel _ec, unlike the dead event, which is
        // queued on the global EventManager.
        EvntInternalDead e = _ec.GetEvent<EvntInternalDead>();
        if (e != null)
        {
            _ec.Raise(e);
        }
    }

    protected override void OnEvent(EvntGameExplosion e)
    {
        if( _transform == null )
            return;
        
        // The direction from the explosion centre to the citizen becomes the throw direction, so a
        // citizen exactly at the centre gets no horizontal movement.
        if( !MathUtility.IsInsideCircle(_transform.position, e.Position, e.Radius) )
            return;

        if( !_alive )
            return;

        _killer = e.Owner;
        
        PreProcessForDead();

        _animator.SetTrigger("Fly Away Die");
        _animator.SetInteger("Action Number", Random.Range(0, 3));
        
        FlyAwayInfo info;

        info                    = new FlyAwayInfo();
        info.RandomDirection    = false;
        info.LookBasePosition   = false;
        info.BasePosition       = e.Position;
        info.Direction          = _transform.position - e.Position;
        info.InitialDistance    = new Vector3(0.3f, 10.0f, 0.3f);
        info.Duration           = 0.5f;
        info.MinAmplitude       = 5.0f;
        info.MaxAmplitude       = 7.0f;
        info.MaxSinAngleInDegree = 95.0f;
        info.MinVelocity        = 10.0f;
        info.MaxVelocity        = 15.0f;

        StartCoroutine(FlyAway(info));
    }

    protected override void OnEvent(EvntPlayerAttack e)
    {
        if( e.Target == null )
            return;

        if( !e.Target.Equals(gameObject) )
            return;

        if( !_alive )
            return;

		// The alive test after base.OnEvent chooses between a lethal and a damaged knockback, so
		// it sees whatever the base handler changed.
		base.OnEvent(e);

		// 3D Effect 
		if (e.HitEffectName.Length > 0)
		{
			Vector3 effect_pos = _transform.position;
			effect_pos.y += 2;

			GameManager.Instance.CreateEffect(effect_pos, e.HitEffectName);
		}

        KnockbackInfo info;

        info                    = new KnockbackInfo();
        info.BasePosition       = e.BasePosition;
        info.Direction          = e.AttackDirection;
        info.LookBasePosition   = false;

        if (!_alive)
        {
            PreProcessForDead();

            _animator.SetTrigger("Knockback Die");
            _animator.SetInteger("Action Number", Random.Range(0, 4));

            info.MinDistance    = 3.0f;
            info.MaxDistance    = 4.0f;
            info.MinOffset      = -0.01f;
            info.MaxOffset      = 0.01f;
            info.Duration       = 0.3f;
        }
        else
        {
            float dot = Vector3.Dot(e.AttackDirection.normalized, _transform.forward);

            // Picks the hit reaction from the angle between the attack direction and the citizen's
            // facing. More than 135 degrees gives 2, 90 to 135 gives 0, 45 to 90 gives 1, and
            // under 45 gives 3; an attack along the forward direction (dot 1) gives 3.
            int action_number = 0;
            if (dot < -0.7071f)
            {
                action_number = 2;
            }
            else if (dot < 0) 
            {
                action_number = 0;
            }
            else if (dot < 0.7071f)
            {
                action_number = 1;
            }
            else
            {
                action_number = 3;
            }

            _animator.SetTrigger("Knockback Damaged");
            _animator.SetInteger("Action Number", action_number);

            info.MinDistance    = 1.0f;
            info.MaxDistance    = 1.5f;
            info.MinOffset      = -0.01f;
            info.MaxOffset      = 0.01f;
            info.Duration       = 0.2f;
        }


        // The coroutine is started by name so this StopCoroutine call can cancel an earlier
        // knockback when a new hit restarts it.
        StopCoroutine("Knockback");
        StartCoroutine("Knockback", info);
    }

    protected override void OnEvent(EvntVehicleCrash e)
    {
        if (e.Vehicle == null)
            return;
        
        if( e.Target == null || !e.Target.Equals(gameObject) )
            return;

        if( !_alive )
            return;

        _killer = e.Vehicle;

        PreProcessForDead();

        // Below speed 80 the citizen slides 5 to 7 units away from the vehicle while facing it. At
        // 80 or above it is thrown in a random horizontal direction.
        if (e.Speed < 80.0f)
        {
            _animator.SetTrigger("Knockback Die");
            _animator.SetInteger("Action Number", Random.Range(0, 4));

            KnockbackInfo k_info;

            k_info                  = new KnockbackInfo();
            k_info.BasePosition     = e.Vehicle.transform.position;
            k_info.Direction        = _transform.position - e.Vehicle.transform.position;
            k_info.LookBasePosition = true;
            k_info.MinDistance      = 5.0f;
            k_info.MaxDistance      = 7.0f;
            k_info.MinOffset        = -0.3f;
            k_info.MaxOffset        = 0.3f;
            k_info.Duration         = 0.5f;

            StartCoroutine(Knockback(k_info));
        
            {
                // 3D Effect 
                Vector3 effect_pos = _transform.position;
                effect_pos.y += 2;

                GameManager.Instance.CreateEffect(effect_pos, "Hit_Closed_01");
            }
        }
        else
        {
            _animator.SetTrigger("Fly Away Die");
            _animator.SetInteger("Action Number", Random.Range(0, 3));

            FlyAwayInfo info;

            info                    = new FlyAwayInfo();
            info.RandomDirection    = true;
            info.LookBasePosition   = true;
            info.BasePosition       = e.Vehicle.transform.position;
            info.InitialDistance    = new Vector3(1.5f, 10.0f, 1.5f);
            info.Duration           = 0.5f;
            info.MinAmplitude       = 6.0f;
            info.MaxAmplitude       = 9.0f;
            info.MaxSinAngleInDegree = 120.0f;
            info.MinVelocity        = 7.0f;
            info.MaxVelocity        = 10.0f;

            StartCoroutine(FlyAway(info));
        }
    }
}
