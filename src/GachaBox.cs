/*
 * Plays the opening of a pooled box whose Animator takes either a picked path or a failed one,
 * chosen by Picked and FailIndex. Animation events, relayed through the object's own event
 * controller, drive the rest. The end of the picked clip triggers Open, and the Open event queues
 * a shop box open event. The end of either the open or the fail clip returns the box to the pool.
 */
using UnityEngine;
using System;
using GameDataEditor;
using Common;

/// <summary>
///         컨테이너
/// </summary>
public class GachaBox : ObjectPoolEntry
{
    /********************************************************************/
    [HideInInspector]
    public bool Picked;

    /// <summary>
    /// Sent to the Animator's Result integer only when Picked is false.
    /// </summary>
    [HideInInspector]
    public int FailIndex;

    /********************************************************************/
    private Animator _animator;

    /********************************************************************/

    /********************************************************************/
    protected override void Awake()
    {
        base.Awake();


        // Dependencies
        if (_ec != null)
        {
            // The listener is added once in Awake, not on each use, so it stays in place across
            // pool reuse.
            _ec.AddListener<EvntInternalAnimationEvent>(OnEvent);
        }


        Transform mesh = transform.FindChild("Mesh");
        if (mesh != null)
        {
            _animator = mesh.GetComponent<Animator>();
        }
    }

    /********************************************************************/
    // Override
    public override void OnUsed(Transform parent)
    {
        base.OnUsed(parent);


        // Picked and FailIndex must be set before OnUsed, as this is the only place they are read.
        if (_animator != null)
        {
            if (Picked)
            {
                _animator.SetTrigger("Picked");
            }
            else
            {
                _animator.SetInteger("Result", FailIndex);
            }
        }
    }

    /********************************************************************/
    // Event
    private void SendOpenEvent()
    {
        EvntLobbyVehicleShopBoxOpen e = EventManager.Instance.GetEvent<EvntLobbyVehicleShopBoxOpen>();
        if (e == null)
        {
            return;
        }

        EventManager.Instance.QueueEvent(e);
    }

    private void OnEvent(EvntInternalAnimationEvent e)
    {
        // Names must match the clip event names exactly; any other name is ignored.
        if (e.EventName.Equals("End_Picked"))
        {
            if (_animator != null)
            {
                _animator.SetTrigger("Open");
            }
        }
        else if (e.EventName.Equals("Open"))
        {
            SendOpenEvent();
        }
        else if (e.EventName.Equals("End_Open"))
        {
            // Both endings return the box to the pool, so each opening ends the box's use.
            ObjectPoolManager.Instance.ReturnGameObject(gameObject);
        }
        else if (e.EventName.Equals("End_Fail"))
        {
            ObjectPoolManager.Instance.ReturnGameObject(gameObject);
        }
    }
}
