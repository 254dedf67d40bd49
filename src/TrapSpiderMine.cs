/*
 * Runs a pooled mine through three phases that Update picks each frame from _phase. It waits until
 * the player is within the activation radius, then spends a set time turning toward the vehicle.
 * After that it drives toward a point ahead of the player until the player leaves the deactivation
 * radius or the chase distance runs out, and then it waits again. _timeElapsed serves as the
 * Lurking search cooldown and as the Activation duration, and every phase change resets it. OnUsed
 * must run before use because it loads all tuning from _trapData. A trigger contact with a player,
 * vehicle, building or city object makes it explode and return to the pool.
 */
using UnityEngine;

public class TrapSpiderMine : TrapController
{
	#region
	enum PhaseType { Lurking, Activation, Chase, }
	#endregion

	#region
	/// <summary>
	/// Lurking compares this with _timeElapsed, so the player distance is checked about twice a
	/// second rather than every frame.
	/// </summary>
	readonly private float _kSearchCooldownTime = 0.5f;
	readonly private float _kActivationAngularSpeed = 640.0f;
	/// <summary>
	/// Past 75% of _kMaxChaseDistance the speed is scaled by 1 - ratio * 0.3. With a maximum of 100
	/// and 80 already chased, the ratio is 0.8 and the mine moves at 0.76 of _kMoveSpeed. This
	/// falls to 0.7 at the limit, and speed drops at once from 1.0 to 0.775 when the ratio crosses
	/// 0.75.
	/// </summary>
	readonly private float _kSlowChaseRatio = 0.75f;
	readonly private float _kSlowRatioFactor = 0.3f;
	#endregion

	#region
	/// <summary>
	/// These values are read from _trapData in OnUsed. If _trapData is null, they keep whatever a
	/// previous use set, or their defaults.
	/// </summary>
	private int _kMinDamage;
	private int _kMaxDamage;
	private float _kActivationRadius;
	private float _kActivationDuration;
	private float _kDeactivationRadius;
	private float _kMoveSpeed;
	private float _kAngularSpeed;
	private float _kFrontRatio;
	private float _kExplosionRadius;
	private float _kExplosionForce;
	private float _kExplosionUpwardModifier;
	private float _kMaxChaseDistance;
	private string _kExplosionEffectName;
	private string _kExplosionSoundName;
	#endregion

	#region
	private Animator _animator = null;
	private PhaseType _phase = PhaseType.Lurking;
	/// <summary>
	/// Counts seconds since the last reset. It is reset on every phase change and on each Lurking
	/// search.
	/// </summary>
	private float _timeElapsed = 0.0f;
	/// <summary>
	/// Distance credited in Chase, used both for the slowdown and for ending the chase. It returns
	/// to zero whenever the mine goes back to Lurking.
	/// </summary>
	private float _chaseDistance = 0.0f;
	#endregion

	#region Behaviour Functions
	protected override void Awake()
	{
		base.Awake();

		// The animator is optional, and every animator call below is guarded by a null check.
		Transform meshTransform = transform.FindChild("Mesh");
		if(meshTransform != null)
			_animator = meshTransform.GetComponent<Animator>();
	}
	void Update()
	{
		_timeElapsed += Time.deltaTime;

		switch(_phase)
		{
			case PhaseType.Lurking:
				UpdateForLurking();
				break;
			case PhaseType.Activation:
				UpdateForActivation();
				break;
			case PhaseType.Chase:
				UpdateForChase();
				break;
		}
	}
	void OnTriggerEnter(Collider other)
	{
		if(other == null)
			return;

		if(other.attachedRigidbody == null)
			return;

		GameObject go = other.attachedRigidbody.gameObject;
		if(go == null)
			return;

		// The layer is read from the collider's own object, while the attached rigidbody only has
		// to exist.
		int layer = other.gameObject.layer;
		if(layer == LayerMask.NameToLayer("Player") ||
			layer == LayerMask.NameToLayer("Vehicle") ||
			layer == LayerMask.NameToLayer("Building") ||
			layer == LayerMask.NameToLayer("City Object"))
		{
			// The queued explosion carries this mine's position and damage. Then the effect spawns
			// at the same spot and the mine goes back to the pool.
			SendExplosionEvent();

			GameManager.Instance.CreateEffect(_transform.position, _kExplosionEffectName);
			ObjectPoolManager.Instance.ReturnGameObject(gameObject);
		}
	}
	void OnDrawGizmos()
	{
		// Red marks the activation radius and green the deactivation radius, drawn at height 0.5
		// for tuning in the editor.
		DebugUtility.DrawCircleGizmo(transform.position, 0.5f, _kActivationRadius, Color.red);
		DebugUtility.DrawCircleGizmo(transform.position, 0.5f, _kDeactivationRadius, Color.green);
	}
	#endregion

	#region Common Overrided Functions
	public override void OnUsed(Transform parent)
	{
		base.OnUsed(parent);

		// Resetting the phase, timer and chase distance makes a reused mine start fresh in
		// Lurking. The Lurking animation restarts from its first frame.
		_phase = PhaseType.Lurking;
		_timeElapsed = 0.0f;
		_chaseDistance = 0.0f;

		if(_trapData != null)
		{
			_kMinDamage = _trapData.int_1;
			_kMaxDamage = _trapData.int_2;

			_kActivationRadius = _trapData.float_1;
			_kActivationDuration = _trapData.float_2;
			_kDeactivationRadius = _trapData.float_3;

			_kMoveSpeed = _trapData.float_4;
			_kAngularSpeed = _trapData.float_5;
			_kFrontRatio = _trapData.float_6;

			_kExplosionRadius = _trapData.float_7;
			_kExplosionForce = _trapData.float_8;
			_kExplosionUpwardModifier = _trapData.float_9;
			_kMaxChaseDistance = _trapData.float_10;

			_kExplosionEffectName = _trapData.string_1;
			_kExplosionSoundName = _trapData.string_2;
		}

		if(_animator != null)
		{
			_animator.Play("Lurking", 0, 0.0f);
		}
	}
	#endregion

	#region General Functions
	private void UpdateForLurking()
	{
		if(_timeElapsed <= _kSearchCooldownTime)
			return;

		_timeElapsed = 0.0f;

		// Squared distances avoid a square root. With an activation radius of 10, activation
		// happens when the squared distance is below 100.
		float sqrDist = MathUtility.SqrDistanceFromPlayer(_transform.position);
		if(sqrDist < _kActivationRadius * _kActivationRadius)
		{
			_phase = PhaseType.Activation;
			CreateExclamation();

			if(_animator != null)
			{
				_animator.SetTrigger("Activate");
			}
		}
	}
	private void UpdateForActivation()
	{
		// When the activation time is up, the mine checks whether to chase. If the player is
		// already beyond the deactivation radius, it goes straight back to Lurking.
		if(_timeElapsed > _kActivationDuration)
		{
			_timeElapsed = 0.0f;

			if(CheckStopChasing())
			{
				_phase = PhaseType.Lurking;
				_chaseDistance = 0.0f;

				if(_animator != null)
				{
					_animator.SetTrigger("Deactivate");
				}
			}
			else
			{
				_phase = PhaseType.Chase;

				if(_animator != null)
				{
					_animator.SetTrigger("Chase");
				}
			}
		}

		// Turning toward the vehicle at up to 640 degrees per second runs on every Activation
		// frame, including the frame when the phase changes.
		Vector3 playerPos = GameManager.Instance.GetVehiclePosition();
		Quaternion fromQuat = _transform.rotation;
		Quaternion toQuat = Quaternion.LookRotation(playerPos - _transform.position);
		float maxDeltaDegreesDelta = _kActivationAngularSpeed * Time.deltaTime;

		_transform.rotation = Quaternion.RotateTowards(fromQuat, toQuat, maxDeltaDegreesDelta);
	}
	private void UpdateForChase()
	{
		if(_transform == null)
			return;

		// The mine aims at a point ahead of the player set by _kFrontRatio and always moves along
		// its own forward axis. Its path therefore curves, limited by _kAngularSpeed.
		Vector3 forwardPos = MathUtility.CalculateForwardLocationOfPlayer(1, _kFrontRatio);
		Quaternion fromQuat = _transform.rotation;
		Quaternion toQuat = Quaternion.LookRotation(forwardPos - _transform.position);
		float moveSpeed = _kMoveSpeed;

		float chaseRatio = Mathf.Clamp01(_chaseDistance / _kMaxChaseDistance);
		if(chaseRatio > _kSlowChaseRatio)
		{
			moveSpeed = _kMoveSpeed * Mathf.Clamp01(1.0f - (chaseRatio * _kSlowRatioFactor));
		}

		_transform.rotation = Quaternion.RotateTowards(fromQuat, toQuat, _kAngularSpeed * Time.deltaTime);
		_transform.position += _transform.forward * (moveSpeed * Time.deltaTime);

		// The distance counts at the full _kMoveSpeed, not the slowed speed. The chase therefore
		// ends after the same time whether or not it was slowed.
		_chaseDistance += _kMoveSpeed * Time.deltaTime;

		if(CheckStopChasing())
		{
			_phase = PhaseType.Lurking;
			_timeElapsed = 0.0f;
			_chaseDistance = 0.0f;

			if(_animator != null)
			{
				_animator.SetTrigger("Deactivate");
			}
		}
	}
	/// <summary>
	/// Either the player being outside the deactivation radius or the chase distance exceeding its
	/// maximum ends the chase.
	/// </summary>
	private bool CheckStopChasing()
	{
		float sqrDist = MathUtility.SqrDistanceFromPlayer(_transform.position);
		if(sqrDist > _kDeactivationRadius * _kDeactivationRadius)
			return true;

		if(_chaseDistance > _kMaxChaseDistance)
			return true;

		return false;
	}
	private void CreateExclamation()
	{
		if(_transform == null)
			return;

		// The exclamation effect appears 5 units along the mine's local up axis and removes itself
		// when it finishes playing.
		Vector3 position = _transform.position + _transform.up * 5.0f;
		Quaternion quat = Quaternion.identity;
		string name = "Emotion_Exclamation_02";
		ParticleController.EDestroyType type = ParticleController.EDestroyType.OnEndPlay;

		GameManager.Instance.CreateEffect(null, position, quat, name, type, 0.0f);
	}
	private void SendExplosionEvent()
	{
		EvntGameExplosion eventGameExplosion = EventManager.Instance.GetEvent<EvntGameExplosion>();
		if(eventGameExplosion == null)
			return;

		// Damage is picked by GameLogicUtility between the minimum and maximum. The event is
		// queued rather than raised at once, and it targets every type.
		int damage = GameLogicUtility.CalculateDamage(_kMinDamage, _kMaxDamage);

		eventGameExplosion.Owner = gameObject;
		eventGameExplosion.TargetType = Common.ETargetType.All;
		eventGameExplosion.Position = _transform.position;
		eventGameExplosion.Damage = damage;
		eventGameExplosion.Radius = _kExplosionRadius;
		eventGameExplosion.ExplosionForce = _kExplosionForce;
		eventGameExplosion.ExplosionUpwardModifier = _kExplosionUpwardModifier;
		eventGameExplosion.ExplosionSoundName = _kExplosionSoundName;
		EventManager.Instance.QueueEvent(eventGameExplosion);
	}
	#endregion
}
