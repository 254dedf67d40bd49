/*
 * Spawns a group of pooled fence pieces in a world sector once the player comes near. When taken
 * from the pool it finds its parent WorldSector and listens for player coordinate updates. These
 * set how often Update tests the activation points: every 0.1 s while the player is in this
 * sector, otherwise every 1 s. The first point inside the activation area starts a coroutine that
 * spawns every recorded piece, and DeactivateFence returns them to the pool. Returning the group
 * clears its deploy list and stops listening.
 */
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using UnityEngine;

/// <summary>
/// 펜스의 종속 컨트롤러
/// </summary>
public class FenceGroupController : ObjectPoolEntry
{
    /// <summary>
    /// An activation test point. Position is local to the group and is converted to world space on
    /// every test; Index is the key for AddActivateInfo's duplicate check.
    /// </summary>
    public struct ActivateInfo
    {
        public int Index;
        public Vector3 Position;

        public ActivateInfo(int index, Vector3 position)
        {
            Index = index;
            Position = position;
        }
    }

    /// <summary>
    /// Placement of one fence piece: Position is local to the group, while Rotation is assigned as
    /// a world rotation unchanged.
    /// </summary>
    public struct DeployInfo
    {
        public Vector3 Position;
        public Quaternion Rotation;
    }

	private WorldSector                 _ws;
    private List<GameObject>            _fence;
    private bool                        _activated;
    /// <summary>
    /// Set only in OnUsed and the coordinate handler. Until OnUsed runs it is zero, so Update tests
    /// on every frame.
    /// </summary>
    private float                       _deployCheckInterval;
    private float                       _updateTimer;

    public bool East = true;
    public bool West = true;
    public bool South = true;
    public bool North = true;

    public GameObject Prefab;
    public int HorizontalCount;
    public int VerticalCount;
    public float BreakForce = float.PositiveInfinity;
    public float BreakTorque = float.PositiveInfinity;
    public Rigidbody Floor;

    [HideInInspector]
    public string PrefabName;

    [HideInInspector]
    public List<DeployInfo> DeployInformations = new List<DeployInfo>();
    [HideInInspector]
    public List<ActivateInfo> ActivateTestPoints = new List<ActivateInfo>();

    /// <summary>
    /// A live read-only view of the list, so it shows pieces added later and empties when the list
    /// is cleared. It is null only before Awake.
    /// </summary>
    public ReadOnlyCollection<GameObject> Entries
    {
        get { return _fence == null ? null : _fence.AsReadOnly(); }
    }


    protected override void Awake()
    {
        base.Awake();

        _fence = new List<GameObject>();
        _activated = false;
        _updateTimer = 0f;
    }

    private void Update()
    {
        if (_activated) return;

        if(ActivateTestPoints == null)
        {
            return;
        }

        _updateTimer += Time.deltaTime;
        // The timer resets after each test, so at most one test runs per interval even after a
        // long frame.
        if (_updateTimer >= _deployCheckInterval)
        {
            _updateTimer = 0f;

            for (int i = 0; i < ActivateTestPoints.Count; i++)
            {
                Vector3 target = _transform.TransformPoint(ActivateTestPoints[i].Position);
                if (GameLogicUtility.IsInsideActivationArea(target))
                {
                    // ActivateFence sets _activated before its first yield, which runs inside
                    // StartCoroutine, so later frames stop polling; break keeps it to one start.
                    StartCoroutine(ActivateFence());
                    break;
                }
            }
        }
    }

    public override void OnUsed(Transform parent)
    {
        base.OnUsed(parent);

        _activated = false;
        _updateTimer = 0f;
        _ws = GetComponentInParent<WorldSector>();
        Common.Coord coord = GameManager.Instance.GetPlayerCoord();
        // If there is no parent sector the interval stays at 1 s, because the coordinate handler
        // ignores updates in that case.
        if (_ws != null && coord.Equals(_ws.Coord))
        {
            _deployCheckInterval = 0.1f;
        }
        else
        {
            _deployCheckInterval = 1f;
        }

        EventManager.Instance.AddListener<EvntPlayerUpdateCoord>(OnEvent);
    }

    public override void OnReturnToObjectPool()
    {
        base.OnReturnToObjectPool();

        DeployInformations.Clear();
        if(_fence != null)
        {
            _fence.Clear();
        }

        EventManager.Instance.RemoveListener<EvntPlayerUpdateCoord>(OnEvent);
    }


    private IEnumerator ActivateFence()
    {
        _activated = true;

        for (int i = 0; i != DeployInformations.Count; ++i)
        {
            DeployInfo info = DeployInformations[i];

            //## 1. 오브젝트 확보
            GameObject instance = ObjectPoolManager.Instance.GetGameObject(PrefabName);
            if (instance == null)
            {
                continue;
            }
            else
            {
                ObjectPoolEntry ope = instance.GetComponent<ObjectPoolEntry>();
                if (ope == null)
                {
                    // A pooled object with no ObjectPoolEntry is destroyed and skipped, because
                    // step 4 calls OnUsed on that component.
                    GameObject.Destroy(instance);
                    continue;
                }
            }

            //## 2. 월드 위치 설정
            instance.transform.position = _transform.TransformPoint(info.Position);
            instance.transform.rotation = info.Rotation;
            // Setting the parent keeps the world pose assigned above, so the piece then moves with
            // the group.
            instance.transform.parent = _transform;

            //## 3. 조인트 설정
            FixedJoint joint = instance.GetComponent<FixedJoint>();
            if(joint != null)
            {
                // 바닥 조인트 설정
                if(_ws != null)
                {
                    joint.connectedBody = _ws.GetFloorRigidbody();
                }

                // 부서짐 설정
                joint.breakForce = this.BreakForce;
                joint.breakTorque = this.BreakTorque;
            }

            //## 4. 이전 할당 과정 설정 & 오브젝트엔트리 이벤트 호출
            ObjectPoolEntry entry = instance.GetComponent<ObjectPoolEntry>();
            entry.OnUsed(_transform);

            //## 5. 원시 컬렉션에 저장
            if(_fence != null)
            {
                _fence.Add(instance);
            }

            //## 6. 유니티 GC를 위한 타이밍 확보
            if (i % 5 == 0)
            {
                yield return null;
            }
        }
    }

    public IEnumerator DeactivateFence()
    {
        if (_fence == null)
        {
            yield break;
        }

        // Yields after indices 0, 10, 20 and so on. The list is cleared only after the loop, so
        // Entries still lists returned pieces until then.
        for (int i = 0; i < _fence.Count; ++i)
        {
            ObjectPoolManager.Instance.ReturnGameObject(_fence[i]);
            if(i % 10 == 0)
            {
                yield return null;
            }
        }

        _fence.Clear();
    }

    /// <summary>
    /// The first position recorded for an index wins; later calls with the same index do nothing.
    /// </summary>
    private void AddActivateInfo(int point_index, Vector3 position)
    {
        if(ActivateTestPoints == null)
        {
            return;
        }

        for(int i = 0; i < ActivateTestPoints.Count; ++i)
        {
            if(ActivateTestPoints[i].Index == point_index)
            {
                return;
            }
        }

        ActivateTestPoints.Add(new ActivateInfo(point_index, position));
    }

    private void OnEvent(EvntPlayerUpdateCoord e)
    {
        if(_ws == null)
        {
            return;
        }

        if (e.Coord.Equals(_ws.Coord))
        {
            _deployCheckInterval = 0.1f;
        }
        else
        {
            _deployCheckInterval = 1f;
        }
    }
}
