/*
 * Behavior tree action that, on each tick, replaces the AI controller's waypoints with the current
 * vehicle position and keeps running.
 */
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;

public class ChasePlayer : Action
{
	AIVehicleController _ac = null;

	public override void OnAwake()
	{
		_ac = gameObject.GetComponent<AIVehicleController>();
	}

	public override TaskStatus OnUpdate()
	{
		Vector3 location = new Vector3();
		if (!CalculateChaseLocation(ref location))
			return TaskStatus.Failure;

		// Clearing first leaves a single waypoint, which is the latest target position.
		_ac.ClearWaypoints();
		_ac.AddWaypoint(location);

		return TaskStatus.Running;
	}

	bool CalculateChaseLocation(ref Vector3 destination)
	{
		destination = GameManager.Instance.GetVehiclePosition();
		return true;
	}
}
