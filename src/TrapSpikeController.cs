/*
 * Damages and slows anything on the Player or Vehicle layer that enters the trigger, then ignores
 * that same object for about one second. The _victims list is the shared state: OnTriggerEnter
 * checks it and adds to it, while Update ages each entry and drops it after _kVictimHoldingTime.
 * Player damage goes through the global EventManager queue. Vehicle damage and all slowdowns are
 * raised directly on the target's own EventController.
 */
using UnityEngine;
using System.Collections.Generic;

public class TrapSpikeController : TrapController
{
	#region
	/// <summary>
	/// One recently hit object and the seconds since it was hit.
	/// </summary>
	struct VictimInfo
	{
		public GameObject Target;
		public float TimeElpased;
	};
	#endregion

	#region
	/// <summary>
	/// Seconds during which a hit object cannot be hit again.
	/// </summary>
	readonly private float _kVictimHoldingTime = 1.0f;
	#endregion

	#region
	private int _kDamage;
	private int _kSpeedStuckType;
	private float _kSpeedStuckDuration;
	private float _kSpeedStuckValue;
	#endregion

	#region
	private List<VictimInfo> _victims = null;
	#endregion

	#region Behaviour Functions
	protected override void Awake()
	{
		base.Awake();

		_victims = new List<VictimInfo>();
	}
	void Update()
	{
		UpdateVictims();
	}
	void OnTriggerEnter(Collider other)
	{
		if(other == null || other.attachedRigidbody == null)
			return;

		// Victims are keyed by the attached rigidbody's object, so several colliders of one body
		// entering together count as a single hit.
		GameObject victim = other.attachedRigidbody.gameObject;
		int layer = other.gameObject.layer;

		if(layer == LayerMask.NameToLayer("Player"))
		{
			if(!IsExistVictim(victim))
			{
				// The player damage event carries no target. Vehicles instead receive their damage
				// through their own EventController.
				SendPlayerDamageEvent();
				SendSpeedModificationEvent(victim);
				AddVictim(victim);
			}
		}
		else if(layer == LayerMask.NameToLayer("Vehicle"))
		{
			if(!IsExistVictim(victim))
			{
				SendCitizenDamageEvent(victim);
				SendSpeedModificationEvent(victim);
				AddVictim(victim);
			}
		}
	}
	#endregion

	#region Common Overrided Functions
	public override void OnUsed(Transform parent)
	{
		base.OnUsed(parent);

		// These values are fixed here and are not read from trap data.
		_kDamage = 10;
		_kSpeedStuckType = 1;
		_kSpeedStuckDuration = 1.0f;
		_kSpeedStuckValue = 0.5f;
	}
	#endregion

	#region Unique Functions
	private void UpdateVictims()
	{
		if(_victims == null)
			return;

		// process backward for remove index after the process ended
		for(int i=_victims.Count - 1; i>=0; i--)
		{
			// Each entry is taken out, aged and stored back. It is removed in the first frame that
			// pushes it past 1.0 second.
			VictimInfo victimInfo = _victims[i];
			victimInfo.TimeElpased += Time.deltaTime;
			_victims[i] = victimInfo;

			if(victimInfo.TimeElpased > _kVictimHoldingTime)
			{
				_victims.RemoveAt(i);
			}
		}
	}
	private void AddVictim(GameObject victim)
	{
		if(_victims == null)
			return;

		if(victim == null)
			return;

		VictimInfo victimInfo = new VictimInfo();
		victimInfo.Target = victim;
		victimInfo.TimeElpased = 0.0f;
		_victims.Add(victimInfo);
	}
	private bool IsExistVictim(GameObject victim)
	{
		if(_victims == null)
			return false;

		if(victim == null)
			return false;

		for(int i=0; i<_victims.Count; i++)
		{
			// Objects are compared with Equals against each stored target, one by one.
			if(_victims[i].Target.Equals(victim))
				return true;
		}

		return false;
	}
	private void SendPlayerDamageEvent()
	{
		EvntGameTrapDamage eventDamage = EventManager.Instance.GetEvent<EvntGameTrapDamage>();
		if(eventDamage != null)
		{
			eventDamage.Damage = _kDamage;
			EventManager.Instance.QueueEvent(eventDamage);
		}
	}
	private void SendCitizenDamageEvent(GameObject target)
	{
		if(target == null)
			return;

		EventController ec = target.GetComponent<EventController>();
		if(ec == null)
			return;

		EvntGameTrapDamage eventDamage = ec.GetEvent<EvntGameTrapDamage>();
		if(eventDamage != null)
		{
			// Vehicle victims take a fixed 20, separate from the player's _kDamage of 10.
			eventDamage.Damage = 20;
			ec.Raise(eventDamage);
		}
	}
	private void SendSpeedModificationEvent(GameObject target)
	{
		if(target == null)
			return;

		EventController ec = target.GetComponent<EventController>();
		if(ec == null)
			return;

		EvntInternalModifyVehicleSpeed eventModifySpeed = ec.GetEvent<EvntInternalModifyVehicleSpeed>();
		if(eventModifySpeed != null)
		{
			Common.VehicleModInfo modInfo = new Common.VehicleModInfo();
			modInfo.DisappearType = Common.VehicleModInfo.EDisappearType.Time;
			modInfo.Duration = _kSpeedStuckDuration;
			modInfo.SpeedValue = _kSpeedStuckValue;

			// A type of 1 applies SpeedValue 0.5 as a value, and any other type applies it as a
			// ratio, lasting 1 second.
			if(_kSpeedStuckType == 1)
				modInfo.SpeedType = Common.VehicleModInfo.ModificationType.Value;
			else
				modInfo.SpeedType = Common.VehicleModInfo.ModificationType.Ratio;

			eventModifySpeed.Info = modInfo;
			ec.Raise(eventModifySpeed);
		}
	}
	#endregion
}
