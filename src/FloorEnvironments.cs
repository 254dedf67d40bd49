/*
 * A pooled floor hazard that registers its ground area with GameManager as an occupied attack
 * location while it is active and removes it when returned to the pool. A Player-layer body
 * entering the trigger plays the optional 3D sound. A Player-layer or Vehicle-layer body returns
 * the hazard to the pool if Modifier disappears on collision.
 */
using UnityEngine;
using System;
using GameDataEditor;

using DarkTonic.MasterAudio;

public class FloorEnvironments : ObjectPoolEntry
{
    public Common.ETargetType TargetType;
    public float LifeSpan;
    public Common.VehicleModInfo Modifier;
    public string TriggerSound;

    private Collider                _collider;


    protected override void Awake()
	{
		base.Awake();

        _collider = GetComponent <Collider>();

        // What the inspector would set: the CustomData row of the floor's own name
        GDECustomData data = new GDECustomData(name);
        LifeSpan = data.float_1;
        Modifier.DisappearType = (Common.VehicleModInfo.EDisappearType)data.int_1;
        Modifier.SpeedType = (Common.VehicleModInfo.ModificationType)data.int_2;
        Modifier.SpeedValue = data.float_2;
        Modifier.Duration = data.float_3;
	}

    private void OnTriggerEnter(Collider other)
	{
		if (other.attachedRigidbody == null)
		{
			return;
		}

		// Layers are read from the rigidbody's object and not from the collider that was hit, so a
		// child collider counts as part of its body.
		GameObject go = other.attachedRigidbody.gameObject;
		if (go == null)
		{
			return;
		}

		if (go.layer == LayerMask.NameToLayer("Player"))
		{
			if (!string.IsNullOrEmpty(TriggerSound))
			{
				MasterAudio.PlaySound3DAtVector3AndForget(TriggerSound, _transform.position);
			}

			if (Modifier.DisappearType.Equals(Common.VehicleModInfo.EDisappearType.Collision))
			{
				ObjectPoolManager.Instance.ReturnGameObject(this.gameObject);
			}
		}
		else if (go.layer == LayerMask.NameToLayer("Vehicle"))
		{
			if (Modifier.DisappearType.Equals(Common.VehicleModInfo.EDisappearType.Collision))
			{
				ObjectPoolManager.Instance.ReturnGameObject(this.gameObject);
			}
		}
	}
    
#region Override from ObjectPoolEntry

    public override void OnUsed(Transform parent)
    {
        base.OnUsed(parent);

		// Without a transform or collider, OnUsed stops before registering the area and assigning
		// a lifespan.
		if (_transform == null)
		{
			return;
		}

        if (_collider == null)
        {
            return;
        }

		Modifier.TimeElapsed = 0f;
        int instance_id = gameObject.GetInstanceID();
        Vector3 center = _transform.position;
        // The reserved size is the larger horizontal half-extent of the world bounds; extents (2,
        // 1, 3) give 3.
        float length = Mathf.Max(_collider.bounds.extents.x, _collider.bounds.extents.z);
        GameManager.Instance.RequestOccupingAttackLocation(instance_id, center, length);

        AssignLifespan(LifeSpan);
    }

    public override void OnReturnToObjectPool()
    {
        base.OnReturnToObjectPool();

        GameManager.Instance.RemoveAttackLocation(gameObject.GetInstanceID());
	}

#endregion

}
