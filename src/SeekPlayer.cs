/*
 * Behavior tree action that asks the pathfinding Seeker for a path from this object to the current
 * vehicle position and hands the result to the AI controller's OnPathComplete. One request starts
 * when the task starts. After more than 0.3 seconds of running, the task starts another request
 * and succeeds. OnEnd resets the timer, so each run waits the full interval.
 */
using UnityEngine;
using System.Collections;
using BehaviorDesigner.Runtime.Tasks;
using Pathfinding;

public class SeekPlayer : Action
{
	Transform _transform;
	Seeker _seeker;
	AIVehicleController _ac;
	float _seekTimer;

	public override void OnAwake()
	{
		_transform = transform;
		_seeker = gameObject.GetComponent<Seeker>();
		_ac = gameObject.GetComponent<AIVehicleController>();
	}

	public override void OnStart()
	{
		StartCoroutine(SearchPath());
	}

	public override TaskStatus OnUpdate()
	{
		_seekTimer += Time.deltaTime;
		if(_seekTimer > 0.3f)
		{
			_seekTimer = 0.0f;
			StartCoroutine(SearchPath());
			return TaskStatus.Success;
		}

		return TaskStatus.Running;
	}

	public override void OnEnd()
	{
		_seekTimer = 0.0f;
	}

	IEnumerator SearchPath()
	{
		Vector3 vp = GameManager.Instance.GetVehiclePosition();
		Path path = _seeker.StartPath(_transform.position, vp, _ac.OnPathComplete);
		yield return StartCoroutine(path.WaitForPath());
	}
}
