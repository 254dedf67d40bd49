/*
 * Drives a pooled breakable object in one of two modes chosen by WallMode. In wall mode it is
 * kinematic and has health. Vehicle impacts at speed 30 or more, player attacks, explosions and
 * tick damages subtract health and show a health bar, and the object is destroyed once health
 * drops below zero. Otherwise player or vehicle contact and joint breaks knock it down. _stand
 * turns false, and a second later Update sends a destroy event and returns it to the pool.
 * Attacks, ticks and explosions destroy it at once. OnUsed adds the global explosion listener, and
 * OnReturnToObjectPool removes it along with the health bar and pending ticks.
 */
using UnityEngine;
using System.Collections.Generic;
using DarkTonic.MasterAudio;

public class WallController : ObjectPoolEntry
{
	#region Serialize Fields
	public bool WallMode = false;
	public int MaxHealth;
	public string DestroySound;
	#endregion

	#region Private Members
	private Rigidbody _rigidbody = null;
	private GameObject _killer = null;
	/// <summary>
	/// Pending tick damages, at most one per HealthType because AddTickDamage enforces this. The
	/// list is cleared on return to the pool.
	/// </summary>
	protected List<Common.TickDamageInfo> _tickDamages = null;
	/// <summary>
	/// True while upright. When it becomes false, Update starts the one-second countdown to
	/// destruction.
	/// </summary>
	private bool _stand;
	private bool _hasHealthBar = false;
	private int _health = 0;
	private float _destroyTimer = 0.0f;
	#endregion

	#region Behaviour Functions
	protected override void Awake()
	{
		base.Awake();

		_tickDamages = new List<Common.TickDamageInfo>();
		_rigidbody = GetComponent<Rigidbody>();

		if(_ec != null)
		{
			// Tick and attack listeners on its own EventController are added once in Awake. The
			// global explosion listener is added on each use instead.
			_ec.AddListener<EvntGameTickDamage>(OnEvent);
			_ec.AddListener<EvntPlayerAttack>(OnEvent);
		}
	}
	void Update()
	{
		if(_stand)
		{
			if(WallMode)
			{
				UpdateTickDamages();
			}
		}
		else
		{
			_destroyTimer += Time.deltaTime;
			if(_destroyTimer > 1.0f)
			{
				SendDestroyEvent(_killer);

				GameManager.Instance.CreateEffect(_transform.position, "Citizen_Destroy_01");
				ObjectPoolManager.Instance.ReturnGameObject(gameObject);
			}
		}
	}
	void OnCollisionEnter(Collision collision)
	{
		if(collision.rigidbody == null)
			return;

		if(collision.rigidbody.gameObject == null)
			return;

		GameObject go = collision.rigidbody.gameObject;
		if(go == null)
			return;

		if(go.layer == LayerMask.NameToLayer("Player") ||
			go.layer == LayerMask.NameToLayer("Vehicle"))
		{
			if(WallMode)
			{
				VehicleController vehicleController = go.GetComponent<VehicleController>();
				// In wall mode, impacts from vehicles slower than 30 are ignored.
				if(vehicleController == null || vehicleController.Speed < 30.0f)
					return;

				ProcessDamage(go, CalculateDamage(vehicleController.Mass, vehicleController.Speed));
			}
			else
			{
                if(!string.IsNullOrEmpty(DestroySound) && _transform != null)
                {
	                MasterAudio.PlaySound3DAtTransform(DestroySound, _transform);
                }

				// Knocking the object over records the hitter, which SendDestroyEvent later
				// credits.
				_stand = false;
				_killer = go;
			}
		}
	}
	void OnJointBreak(float break_force)
	{
		// A broken joint knocks the object over without setting a killer. The destroy event then
		// credits an earlier hitter or null.
		_stand = false;
	}
	#endregion

	#region Common Overrided Functions
	public override void OnUsed(Transform parent)
	{
		base.OnUsed(parent);

		if(_rigidbody != null)
		{
			// The body is kinematic only in wall mode, and clearing the velocities stops a reused
			// object from keeping old motion.
			_rigidbody.isKinematic = WallMode;
			_rigidbody.velocity = Vector3.zero;
			_rigidbody.angularVelocity = Vector3.zero;
		}

		_killer = null;
		_stand = true;

		_hasHealthBar = false;
		_health = MaxHealth;

		_destroyTimer = 0.0f;

		EventManager.Instance.AddListener<EvntGameExplosion>(OnEvent);
	}
	public override void OnReturnToObjectPool()
	{
		base.OnReturnToObjectPool();

		if(_hasHealthBar)
		{
			UIManager.Instance.RemoveHealthBar(gameObject.GetInstanceID());
		}
		if(_tickDamages != null)
		{
			_tickDamages.Clear();
		}

		EventManager.Instance.RemoveListener<EvntGameExplosion>(OnEvent);
	}
	#endregion

	#region General Functions
	private void ProcessDamage(GameObject killer, int damage)
	{
		_health -= damage;
		SendHealthEvent(damage);

		if(!_hasHealthBar)
		{
			UIManager.Instance.CreateHealthBar(gameObject, new Vector2(0.0f, 100.0f));
			_hasHealthBar = true;
		}

		// The test is strictly below zero, so health that lands on exactly 0 survives. With
		// MaxHealth 100, 100 damage leaves it standing at 0.
		if(_health < 0)
		{
			SendDestroyEvent(killer);

			GameManager.Instance.CreateEffect(_transform.position, "Bone_Destroy_01");
			ObjectPoolManager.Instance.ReturnGameObject(gameObject);
		}
	}
	private int CalculateDamage(float mass, float speed)
	{
		// For example, mass 1500 at speed 50 gives 20.85, which rounds to 21 damage.
		float newton = mass * speed * 0.000278f;
		return Mathf.RoundToInt(newton);
	}
	private void CreateDamageText(Common.HealthType health_type, int variation)
	{
		GameObject go = ObjectPoolManager.Instance.GetGameObject("Floating_Health_01");
		if(go == null)
			return;

		InGameFloatingHealth floatingHealth = go.GetComponent<InGameFloatingHealth>();
		if(floatingHealth == null)
		{
			// A pooled object lacking InGameFloatingHealth is destroyed rather than returned.
			Destroy(go);
			return;
		}

		floatingHealth.Owner = gameObject;
		floatingHealth.HealthType = health_type;
		floatingHealth.Variation = variation;
		floatingHealth.OnUsed(UIManager.Instance.TransformCanvas3D);
	}
	private void UpdateTickDamages()
	{
		if(_tickDamages == null)
			return;

		int countTickDamages = _tickDamages.Count;
		if(countTickDamages <= 0)
			return;

		// process backward for remove index after the process ended
		for(int i=countTickDamages - 1; i>=0; i--)
		{
			Common.TickDamageInfo tickDamage = _tickDamages[i];
			tickDamage.TimeElapsed += Time.deltaTime;
			tickDamage.TickTimeElapsed += Time.deltaTime;

			if(tickDamage.TimeElapsed > tickDamage.Duration)
			{
				_tickDamages.RemoveAt(i);
			}
			else
			{
				// The tick timer resets to zero instead of subtracting the tick, so leftover time
				// is dropped. With a tick of 1.0 and 1.02 elapsed, the next tick still needs a
				// full second.
				if(tickDamage.TickTimeElapsed > tickDamage.Tick)
				{
					tickDamage.TickTimeElapsed = 0.0f;

					int variation = GameLogicUtility.CalculateDamage(tickDamage.MinDamage, tickDamage.MaxDamage);
					CreateDamageText(tickDamage.DamageType, -variation);
					ProcessDamage(tickDamage.Owner, variation);

					// A wall returned to the pool has no ticks left to run.
					if(_tickDamages.Count == 0)
						return;
				}

				// The entry is stored back only while the wall stands and index i still exists.
				// ProcessDamage may have returned the wall to the pool, which clears the list.
				if(_stand && _tickDamages.Count > i)
					_tickDamages[i] = tickDamage;
			}
		}
	}
	private void AddTickDamage(Common.TickDamageInfo info)
	{
		// A second tick of a type already present is ignored; it does not refresh the existing
		// one.
		if(HasTickDamageType(info.DamageType))
			return;

		if(_tickDamages != null)
		{
			_tickDamages.Add(info);
		}
	}
	private bool HasTickDamageType(Common.HealthType type)
	{
		if(_tickDamages == null)
			return false;

		for (int i = 0; i < _tickDamages.Count; i++)
		{
			if (type == _tickDamages[i].DamageType)
				return true;
		}

		return false;
	}
	private void SendHealthEvent(int variation)
	{
		if(_ec == null)
			return;

		EvntInternalUpdateHealth eventHealth = _ec.GetEvent<EvntInternalUpdateHealth>();
		if(eventHealth == null)
			return;

		eventHealth.Health = _health;
		eventHealth.MaxHealth = MaxHealth;
		eventHealth.Variation = variation;
		_ec.Raise(eventHealth);
	}
	private void SendDestroyEvent(GameObject killer)
	{
		if(_transform == null)
			return;

		EvntGameDestroyCityObject eventDestroy = EventManager.Instance.GetEvent<EvntGameDestroyCityObject>();
		if(eventDestroy == null)
			return;

		eventDestroy.Position = _transform.position;
		eventDestroy.Killer = killer;
		eventDestroy.Type = Common.CityObjectType.Common_Wall;
		// Every destroyed wall reports type Common_Wall with a reward of 1.
		eventDestroy.LikeReward = 1;
		EventManager.Instance.QueueEvent(eventDestroy);
	}
	#endregion

	#region Event Handlers
	void OnEvent(EvntGameTickDamage e)
	{
		// Outside wall mode, the player's vehicle is credited with the kill regardless of who owns
		// the tick.
		GameObject player = GameManager.Instance.PlayerVehicle;

		if(WallMode)
		{
			AddTickDamage(e.Info);
		}
		else
		{
            if (_transform != null)
            {
                GameManager.Instance.CreateEffect(_transform.position, "Explosion_5_01");
            }

			SendDestroyEvent(player);
			
			ObjectPoolManager.Instance.ReturnGameObject(gameObject);
		}
	}
	void OnEvent(EvntPlayerAttack e)
	{
		if(e.Target == null)
			return;

		if(!e.Target.Equals(gameObject))
			return;

		if(!_stand)
			return;

		GameObject go = GameManager.Instance.PlayerVehicle;

		if(WallMode)
		{
			ProcessDamage(go, e.Damage);
		}
		else
		{
            if (_transform != null)
            {
                GameManager.Instance.CreateEffect(_transform.position, "Explosion_5_01");
            }

			SendDestroyEvent(go);

			ObjectPoolManager.Instance.ReturnGameObject(gameObject);
		}
	}
	void OnEvent(EvntGameExplosion e)
	{
		// There is no _stand check here, so an explosion also destroys an object that has already
		// been knocked over.
		if(!MathUtility.IsInsideCircle(_transform.position, e.Position, e.Radius))
			return;

		if(WallMode)
		{
			ProcessDamage(e.Owner, e.Damage);
		}
		else
		{
            if (_transform != null)
            {
                GameManager.Instance.CreateEffect(_transform.position, "Explosion_5_01");
            }

			SendDestroyEvent(e.Owner);

			ObjectPoolManager.Instance.ReturnGameObject(gameObject);
		}
	}
	#endregion
}
