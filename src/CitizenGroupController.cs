/*
 * Pooled spawner that places citizens from its DeployInformations list and later returns them to
 * the pool. While it is idle, Update polls every half second and starts activation once its
 * position is inside the activation area. ActivateCitizens and DeactivateCitizens start the same
 * coroutines on demand, and each first stops any coroutine already running. Spawned citizens are
 * tracked by identifier, and a death event removes that entry, so deactivation returns only the
 * living. OnUsed subscribes to the death event and OnReturnToObjectPool unsubscribes and clears
 * the lists, so the two calls must stay paired.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class CitizenGroupController : ObjectPoolEntry
{
    public enum ECitizenType
    {
        Lama_01,
        PC_BadDude_01,
        PC_BlackMan_01,
        PC_Cowboy_01,
        PC_Girl_01,
        PC_Gunman_01,
        PC_Gunman_02,
        PC_Wizard_01,
    }

    public enum AreaType
    {
        Circle,
		Rectangle
    }

    [System.Serializable]
    public struct DeployInfo
    {
        public Vector3 Position;
        public float Yaw;
        public bool CanWalk;
        public float WalkRadius;
    }

    public ECitizenType CitizenType;
    public AreaType Type;
	public float Radius;
	public float XSize;
	public float ZSize;
	public float Capacity;

    public bool Activated
    {
        get { return _activated; }
    }
    public List<GameObject> Citizens
    {
        // Builds a new list from the dictionary values on every call, so changing the returned
        // list does not change the tracked set.
        get { return _citizens.Values.ToList(); }
    }
	public List<DeployInfo> DeployInformations = new List<DeployInfo>();

    private bool _activated;
	private float _updateTimer;
    /// <summary>
    /// Keyed by the identifier issued to each citizen, which is the same value that death events
    /// carry.
    /// </summary>
    private Dictionary<int, GameObject> _citizens;

    protected override void Awake()
    {
        base.Awake();

		_activated = false;
		_updateTimer = 0.0f;
		_citizens = new Dictionary<int, GameObject>();
    }

    private void Update()
    {
        // Once activated, polling stops until deactivation or reuse from the pool resets the flag.
        if (_activated)
            return;

		_updateTimer += Time.deltaTime;
		if(_updateTimer < 0.5f)
			return;

		// Resetting the timer puts the next area check another 0.5 seconds away.
		_updateTimer = 0.0f;

		if(GameLogicUtility.IsInsideActivationArea(_transform.position))
		{
			StopAllCoroutines();
			StartCoroutine(CitizenActivationProcess());
		}
    }

	void OnDrawGizmos()
	{
		float ground_height = 0f;
		int floor_layer_mask = LayerMask.GetMask("Floor", "Block");
		// Gizmos are drawn only where a Floor or Block collider is found, and the lines are drawn
		// at the object's own height.
		if(!SceneUtility.CheckFloor(transform.position, floor_layer_mask, out ground_height))
			return;

		Gizmos.color = Color.green;

		switch(Type)
		{
		case AreaType.Circle:
			DrawCircle(transform.position.y);
			break;
		
		case AreaType.Rectangle:
			DrawRectangle(transform.position.y);
			break;
		}
	}
	
	public override void OnUsed(Transform parent)
	{
		base.OnUsed(parent);

		_activated = false;
		_updateTimer = 0.0f;
		EventManager.Instance.AddListener<EvntCitizenDead>(OnEvent);
	}

    public override void OnReturnToObjectPool()
    {
		base.OnReturnToObjectPool();

		if(_citizens != null)
			_citizens.Clear();

        DeployInformations.Clear();
		EventManager.Instance.RemoveListener<EvntCitizenDead>(OnEvent);
    }

	public void ActivateCitizens()
    {
		StopAllCoroutines();
        StartCoroutine(CitizenActivationProcess());
    }

    public void DeactivateCitizens()
    {
		StopAllCoroutines();
        StartCoroutine(CitizenDeactivationProcess());
    }

    IEnumerator CitizenActivationProcess()
    {
		// Set before the first yield, so Update does not start a second activation while this one
		// is still spawning.
		_activated = true;
		for(int i = 0; i != DeployInformations.Count; ++i)
        {
			// Instance //
			DeployInfo info = DeployInformations[i];
			// The pool key is the enum member's name, so each ECitizenType member needs a pool
			// entry of that name.
			GameObject go = ObjectPoolManager.Instance.GetGameObject(CitizenType.ToString());
			if(go == null)
				continue;

			// Null //
			PeacefulCitizen pc = go.GetComponent<PeacefulCitizen>();
			if(pc == null)
			{
				Destroy(go);
				continue;
			}

			// Set //
			go.name = string.Format("Man_01 - {0}", i + 1);
			// Deploy positions are local to this group and are converted here to world space.
			go.transform.position = transform.TransformPoint(info.Position);
			// Yaw is in degrees and is added to the pooled object's current rotation.
			go.transform.Rotate(transform.up, info.Yaw);
			pc.Identifier = WorldManager.Instance.IssueCitizenID();
			pc.MaxHealth = 10;
			pc.Reward = 5;
			pc.CrimeScore = 5;
			pc.CanWalk = info.CanWalk;
			pc.WalkRadius = info.WalkRadius;
			pc.OnUsed(_transform);
			
			// Dictionary.Add throws if the identifier is already present.
			_citizens.Add(pc.Identifier, pc.gameObject);

			// Yields after indices 0, 5, 10 and so on to spread spawning over frames; with 12
			// entries it pauses after 0, 5 and 10.
			if(i % 5 == 0)
				yield return null;
        }
    }

    public IEnumerator CitizenDeactivationProcess()
    {
        int count = 0;
        // A copy: a citizen's death removes it from _citizens while this waits at a yield.
        foreach (KeyValuePair<int, GameObject> elem in _citizens.ToList())
        {
            if (elem.Value != null)
            {
                ObjectPoolManager.Instance.ReturnGameObject(elem.Value);

                count++;
                // Pauses for one frame after every 10 returned citizens.
                if (count % 10 == 0)
                    yield return null;
            }
        }

		// Reached only when the loop finishes, so stopping this coroutine midway leaves the flag
		// set and the entries in place.
		_activated = false;
		_citizens.Clear();
    }

	void OnEvent(EvntCitizenDead e)
	{
		// Deaths of citizens that belong to other groups are ignored.
		if(_citizens.ContainsKey(e.Identifier))
			_citizens.Remove(e.Identifier);
	}

	void DrawCircle(float y)
	{
		float theta = 0.0f;
		float x = Radius * Mathf.Cos(theta);
		float z = Radius * Mathf.Sin(theta);
		Vector3 point = new Vector3(transform.position.x + x, y, transform.position.z + z);
		Vector3 start_point = point;
		Vector3 line_end = point;
		
		// Steps of 0.1 radians draw 62 segments up to about 6.2 radians, and the final line closes
		// the gap back to the start point.
		theta = 0.1f;
		while(theta < 2.0f * Mathf.PI)
		{
			x = Radius * Mathf.Cos(theta);
			z = Radius * Mathf.Sin(theta);
			
			line_end = new Vector3(transform.position.x + x, y, transform.position.z + z);
			
			Gizmos.DrawLine(point, line_end);
			point = line_end;
			
			theta += 0.1f;
		}
		
		Gizmos.DrawLine(point, start_point);
	}

	private void DrawRectangle(float y)
	{
		Vector3 left_top = new Vector3();
		Vector3 left_bottom = new Vector3();
		Vector3 right_top = new Vector3();
		Vector3 right_bottom = new Vector3();
		
		// The rectangle is axis aligned and centred on the object, and it ignores the object's
		// rotation.
		left_top.x = transform.position.x - XSize * 0.5f;
		left_top.y = y;
		left_top.z = transform.position.z + ZSize * 0.5f;
		
		left_bottom.x = transform.position.x - XSize * 0.5f;
		left_bottom.y = y;
		left_bottom.z = transform.position.z - ZSize * 0.5f;
		
		right_top.x = transform.position.x + XSize * 0.5f;
		right_top.y = y;
		right_top.z = transform.position.z + ZSize * 0.5f;
		
		right_bottom.x = transform.position.x + XSize * 0.5f;
		right_bottom.y = y;
		right_bottom.z = transform.position.z - ZSize * 0.5f;
		
		Gizmos.DrawLine(left_top, right_top);
		Gizmos.DrawLine(right_top, right_bottom);
		Gizmos.DrawLine(right_bottom, left_bottom);
		Gizmos.DrawLine(left_bottom, left_top);
	}
}
