/*
 * Behavior tree condition that decides whether this AI vehicle can block the vehicle held by
 * GameManager and, if so, writes a blocking point into the shared Destination. It first requires
 * the target to be within ObstructDistance. It then tries a spot ahead of the target, and only
 * when the target is reversing or slow does it try behind or beside it. Every chosen point lies on
 * the line from this vehicle toward the target.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

public class CanObstruct : Conditional
{
	public SharedFloat ObstructDistance;
	public SharedFloat ObstructFrontAngle;
	public SharedVector3 Destination;

	Transform _transform;
	float _sqrObstructDistance;

	public override void OnAwake()
	{
		_transform = transform;
	}

	public override void OnStart()
	{
		// Squared once per task start so the distance check can compare sqrMagnitude without a
		// square root; a distance of 20 gives 400.
		_sqrObstructDistance = ObstructDistance.Value * ObstructDistance.Value;
	}

	public override TaskStatus OnUpdate()
	{
		if(!WithInDistance())
			return TaskStatus.Failure;

		if(SearchFrontLocation())
			return TaskStatus.Success;
		else
		if(CanSurround())
		{
			if(SearchBackwardLocation())
				return TaskStatus.Success;
			else
			if(SearchSideLocation())
				return TaskStatus.Success;	
		}

		return TaskStatus.Failure;
	}

	bool WithInDistance()
	{
		Transform tr_target = GameManager.Instance.VehicleTransform;
		if(tr_target == null)
			return false;

		float dsqr = (_transform.position - tr_target.position).sqrMagnitude;
		if(dsqr > _sqrObstructDistance)
			return false;

		return true;
	}

	bool CanSurround()
	{
		VehicleController vc = GameManager.Instance.VehicleController;
		if(vc == null)
			return false;

		if(vc.Reversing)
			return true;

		// Any forward speed under 10 counts as slow enough to go around the target.
		if(vc.Speed < 10f)
			return true;

		return false;
	}

	bool SearchFrontLocation()
	{
		Transform tr_target = GameManager.Instance.VehicleTransform;
		if(tr_target == null)
			return false;
		
		Vector3 dir = (_transform.position - tr_target.position).normalized;
		// Dot of the unit direction with the target's forward; 0.8 or more means this vehicle sits
		// within about 37 degrees of straight ahead of the target.
		float angle = Vector3.Dot(dir, tr_target.forward);
		if(angle < 0.8f)
			return false;

		// Picks the point 30% of the way from here toward the target.
		Destination.Value = Vector3.Lerp(_transform.position, tr_target.position, 0.3f);
		return true;
	}

	bool SearchBackwardLocation()
	{
		Transform tr_target = GameManager.Instance.VehicleTransform;
		if(tr_target == null)
			return false;
		
		Vector3 dir = (_transform.position - tr_target.position).normalized;
		float angle = Vector3.Dot(dir, tr_target.forward);
		// A value of -0.8 or less means this vehicle is roughly behind the target.
		if(angle > -0.8f)
			return false;

		Destination.Value = Vector3.Lerp(_transform.position, tr_target.position, 0.7f);
		return true;
	}

	bool SearchSideLocation()
	{
		Transform tr_target = GameManager.Instance.VehicleTransform;
		if(tr_target == null)
			return false;

		// There is no angle test here, so once surrounding is allowed this succeeds whenever the
		// target exists.
		Destination.Value = Vector3.Lerp(_transform.position, tr_target.position, 0.7f);
		return true;
	}
}
