/*
 * Behavior tree action that fires the weapon found on this object or its children, if there is
 * one, and reports success on every tick.
 */
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;

public class HCActionAttack : Action
{
	HCWeapon _weapon = null;

	public override void OnAwake()
	{
		base.OnAwake();

		_weapon = gameObject.GetComponentInChildren<HCWeapon>();
	}

	public override TaskStatus OnUpdate()
	{
		if(_weapon != null)
			_weapon.Fire();
		
		return TaskStatus.Success;
	}
}
