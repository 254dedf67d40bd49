/*
 * Behavior tree action that sets the AI controller's Stop flag while it runs and clears the flag
 * when it ends; because OnUpdate only returns Running, it ends only when it is interrupted.
 */
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;

public class StopDriving : Action
{
	AIVehicleController _ac = null;

	public override void OnAwake()
	{
		_ac = gameObject.GetComponent<AIVehicleController>();
	}

	public override void OnStart()
	{
		_ac.Stop = true;
	}

	public override void OnEnd()
	{
		_ac.Stop = false;
	}

	public override TaskStatus OnUpdate()
	{
		return TaskStatus.Running;
	}
}
