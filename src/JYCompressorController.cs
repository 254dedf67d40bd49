/*
 * Runs a pooled compressor trap that triggers its Compress animation every CompressInterval
 * seconds. When the animation signals StartDamage, it damages what stands in a box above it. The
 * check gathers colliders into a reusable buffer, resolves each to its Rigidbody's object, and
 * skips objects already in the VictimController. It sends 150 damage to the player through the
 * global EventManager, or to a vehicle through that vehicle's own event controller, and then
 * records the object as a victim.
 */
using UnityEngine;
using System;
using GameDataEditor;
using Common;

/// <summary>
///         함정 : 압축기
/// </summary>
public class JYCompressorController : ObjectPoolEntry
{
    /********************************************************************/
    public float CompressInterval;

    /********************************************************************/
    private Animator _animator;


    /// <summary>
    /// Objects that IsExistVictim reports are skipped; UpdateVictims runs every frame with a
    /// MaintenanceDuration of 3 seconds.
    /// </summary>
    private VictimController _victims;


    private float _timeElapsed;


    /// <summary>
    /// Reused result buffer for OverlapBoxNonAlloc; with 16 slots, a check sees at most 16
    /// colliders.
    /// </summary>
    private Collider[] _victimsCache;

    /********************************************************************/
    private readonly float _kVictimMaintenanceDuration = 3.0f;

    /// <summary>
    /// The same fixed damage goes to both the player and vehicles.
    /// </summary>
    private readonly int _kDamage = 150;

    /********************************************************************/

    /********************************************************************/
    protected override void Awake()
    {
        base.Awake();

        // What the inspector would set: the CustomData row of the compressor's own name
        CompressInterval = new GDECustomData(name).float_1;


        _victims = new VictimController();
        _victims.MaintenanceDuration = _kVictimMaintenanceDuration;


        _victimsCache = new Collider[16];


        Transform mesh = transform.FindChild("Mesh");
        if (mesh != null)
        {
            _animator = mesh.GetComponent<Animator>();
        }


        if (_ec != null)
        {
            _ec.AddListener<EvntInternalAnimationEvent>(OnEvent);
        }
    }

    private void Update()
    {
        _timeElapsed += Time.deltaTime;


        if (_victims != null)
        {
            _victims.UpdateVictims();
        }


        // Example: with CompressInterval 4, Compress fires on the first frame past 4 seconds and
        // again after each reset; an interval of zero or less fires on every frame.
        if (_timeElapsed > CompressInterval)
        {
            _timeElapsed = 0.0f;


            if (_animator != null)
            {
                _animator.SetTrigger("Compress");
            }
        }
    }

    /********************************************************************/
    // Override
    public override void OnUsed(Transform parent)
    {
        // Reuse restarts the compress cycle from zero.
        base.OnUsed(parent);


        // Dependencies
        _timeElapsed = 0.0f;
    }

    /********************************************************************/
    /********************************************************************/
    private void CalculateVictims()
    {
        if (_victimsCache == null)
        {
            return;
        }
        // Clearing drops colliders from the previous check, although only the first count entries
        // are read.
        Array.Clear(_victimsCache, 0, _victimsCache.Length);


        // The box is 20 by 6 by 20 units and turned with the compressor; its center is raised by
        // the 3-unit half height, so its bottom face sits at the compressor's origin.
        Vector3 center = _transform.position + new Vector3(0.0f, 3.0f, 0.0f);
        Vector3 halfExtents = new Vector3(10.0f, 3.0f, 10.0f);


        int count = Physics.OverlapBoxNonAlloc(center, halfExtents, _victimsCache, _transform.rotation);
        if(count <= 0)
        {
            return;
        }


        for(int i = 0; i < count; i++)
        {
            if(_victimsCache[i] == null)
            {
                continue;
            }


            if(_victimsCache[i].attachedRigidbody == null)
            {
                continue;
            }


            GameObject target = _victimsCache[i].attachedRigidbody.gameObject;
            if(target == null)
            {
                continue;
            }


            // A target is recorded whatever its layer, so objects that take no damage are skipped
            // in later checks as well.
            if(_victims.IsExistVictim(target))
            {
                continue;
            }


            int layer = target.layer;
            if(layer == LayerMask.NameToLayer("Player"))
            {
                SendPlayerDamageEvent();
            }
            else if(layer == LayerMask.NameToLayer("Vehicle"))
            {
                SendCitizenDamageEvent(target);
            }
            

            _victims.AddVictim(target);
        }
    }

    /********************************************************************/
    // Event
    private void SendPlayerDamageEvent()
    {
        EvntGameTrapDamage e = EventManager.Instance.GetEvent<EvntGameTrapDamage>();
        if (e != null)
        {
            e.Damage = _kDamage;
            EventManager.Instance.QueueEvent(e);
        }
    }

    private void SendCitizenDamageEvent(GameObject target)
    {
        if (target == null)
        {
            return;
        }


        // Vehicles are damaged through their own EventController with Raise, while the player's
        // event is queued globally.
        EventController targetEC = target.GetComponent<EventController>();
        if (targetEC == null)
        {
            return;
        }


        EvntGameTrapDamage e = targetEC.GetEvent<EvntGameTrapDamage>();
        if (e != null)
        {
            e.Damage = _kDamage;
            targetEC.Raise(e);
        }
    }

    private void OnEvent(EvntInternalAnimationEvent e)
    {
        if (e.EventName.Equals("StartDamage"))
        {
            CalculateVictims();
        }
    }
}
