/*
 * Behavior tree condition that succeeds when the vehicle position from GameManager lies inside the
 * arc that MathUtility.IsInsideArc tests, built from this object's position and forward and the
 * shared Radius and Angle.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

public class PlayerIsInsideArc : Conditional
{
	public SharedFloat Radius;
	public SharedFloat Angle;

	private Transform _transform;

	public override void OnAwake()
	{
		base.OnAwake();

		_transform = gameObject.transform;
	}

	public override TaskStatus OnUpdate()
	{
		Vector3 position = _transform.position;
		Vector3 forward = _transform.forward;
		Vector3 target = GameManager.Instance.GetVehiclePosition();
		float radius = Radius.Value;
		float angle = Angle.Value;

		if (MathUtility.IsInsideArc(position, forward, target, radius, angle))
			return TaskStatus.Success;

		return TaskStatus.Failure;
	}
}
