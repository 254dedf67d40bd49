/*
 * Behavior tree condition that succeeds only while a weapon found on this object or its children
 * reports it can attack, and fails when there is no such weapon.
 */
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;

public class CanAttack : Conditional
{
	HCWeapon _weapon = null;

	public override void OnAwake()
	{
		base.OnAwake();

		_weapon = gameObject.GetComponentInChildren<HCWeapon>();
	}

	public override TaskStatus OnUpdate()
	{
		if(_weapon == null)
			return TaskStatus.Failure;
		
		if(!_weapon.CanAttack())
			return TaskStatus.Failure;

		return TaskStatus.Success;
	}
}
