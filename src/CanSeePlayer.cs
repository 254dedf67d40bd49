/*
 * Behavior tree condition that succeeds when the vehicle cached at task start is within
 * FieldOfViewDistance and within FieldOfViewAngle degrees of this object's forward.
 */
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;

public class CanSeePlayer : Conditional
{
	public SharedFloat FieldOfViewDistance;
	public SharedFloat FieldOfViewAngle;

	Transform _transform;
	Transform _trTarget;
	float _sqrFovDistance;

	public override void OnAwake()
	{
		_transform = transform;
	}

	public override void OnStart()
	{
		// Read once per task start, so a later change of the vehicle transform is not seen until
		// the task starts again.
		_trTarget = GameManager.Instance.VehicleTransform;
		_sqrFovDistance = FieldOfViewDistance.Value * FieldOfViewDistance.Value;
	}

	public override TaskStatus OnUpdate()
	{
		if(_transform == null ||
			_trTarget == null)
			return TaskStatus.Failure;

		Vector3 dir = _trTarget.position - _transform.position;
		float dsqr = dir.sqrMagnitude;
		if(dsqr > _sqrFovDistance)
			return TaskStatus.Failure;

		// Vector3.Angle is unsigned, from 0 to 180, so the cone extends FieldOfViewAngle to each
		// side; 30 gives a 60 degree cone.
		float angle = Vector3.Angle(dir, _transform.forward);
		if(angle > FieldOfViewAngle.Value)
			return TaskStatus.Failure;

		return TaskStatus.Success;
	}
}
