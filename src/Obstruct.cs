/*
 * Behavior tree action that drives the AI vehicle to the shared Destination and stops it there.
 * OnStart replaces the waypoints with that point. The task succeeds on arrival by setting Stop,
 * and on a later run while stopped it waits until the target vehicle moves away, then clears Stop
 * and succeeds.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

public class Obstruct : Action
{
	public SharedVector3 Destination;

	Transform _transform;
	AIVehicleController _ac = null;

	public override void OnAwake()
	{
		_transform = transform;
		_ac = gameObject.GetComponent<AIVehicleController>();
	}

	public override void OnStart()
	{
		_ac.ClearWaypoints();
		_ac.AddWaypoint(Destination.Value);
	}

	public override TaskStatus OnUpdate()
	{
		if(_ac.Stop)
		{
			Vector3 vp = GameManager.Instance.GetVehiclePosition();
			float dist = (_transform.position - vp).sqrMagnitude;
			// 225 is 15 squared, so this means more than 15 units between this vehicle and the
			// target.
			if(dist > 225f)
			{
				_ac.Stop = false;
				return TaskStatus.Success;
			}
			{
				return TaskStatus.Running;
			}
		}
		else
		{
			float dist = (_transform.position - Destination.Value).sqrMagnitude;
			// 25 is 5 squared, so arrival means being within 5 units of Destination.
			if(dist <= 25f)
			{
				_ac.Stop = true;
				return TaskStatus.Success;
			}
		}

		return TaskStatus.Running;
	}
}
