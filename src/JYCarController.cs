/*
 * Runs a pooled decorative car that reacts to flame traps and explosions. A trigger from a Trap
 * Flame object turns it into a burned wreck: its whole hierarchy moves to the Dead Vehicle layer,
 * every material becomes the destroyed material, and a destroy event and explosion effect are
 * sent. An explosion whose radius covers the car pushes its Rigidbody and, unless it has burned,
 * starts a timer. After that timer Update sends the destroy event, plays the effect and returns
 * the car to the pool. OnUsed clears the state, restores layer and materials and subscribes to
 * explosions, and OnReturnToObjectPool unsubscribes.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
///         장식용 차
/// </summary>
public class JYCarController : ObjectPoolEntry
{
    /********************************************************************/
    private Rigidbody _rigidbody;


    /// <summary>
    /// Renderers under the Mesh child, gathered once in Awake.
    /// </summary>
    private Renderer[] _renderers;

    /// <summary>
    /// Material arrays captured in Awake, in the same order as _renderers, so each renderer can get
    /// its own back.
    /// </summary>
    private List<Material[]> _originalMaterials;

    /********************************************************************/
    private bool _explode;

    /// <summary>
    /// Set by ProcessBlaze and cleared in OnUsed; it blocks both a second burn and the timed
    /// destruction.
    /// </summary>
    private bool _blazed;

    /// <summary>
    /// Advances only while _explode is true and is reset in OnUsed.
    /// </summary>
    private float _exlosionTimer;

    /********************************************************************/

    /********************************************************************/
    protected override void Awake()
    {
        base.Awake();


        _rigidbody = GetComponent<Rigidbody>();


        // Materials
        InitializeMaterials();
    }

    private void Update()
    {
        if (_explode)
        {
            _exlosionTimer += Time.deltaTime;
            // The first frame past 1.5 seconds after the first blast destroys the car; OnUsed
            // later clears _explode and the timer for the next use.
            if (_exlosionTimer > 1.5f)
            {
                ProcessDestroy();
            }
        }
    }

    // Collision
    private void OnCollisionEnter(Collision collision)
    {
        // target 이 null 일 때, 방어 코드
        if (collision.rigidbody == null)
        {
            return;
        }

        // target 이 null 일 때, 방어 코드
        if (collision.rigidbody.gameObject == null)
        {
            return;
        }


        GameObject target = collision.rigidbody.gameObject;
        if (target == null)
        {
            return;
        }
    }

    // Collider
    private void OnTriggerEnter(Collider other)
    {
        // other가 null 일 때, 방어 코드
        if (other == null)
        {
            return;
        }


        // rigidbody가 null 일 때, 방어 코드
        if (other.attachedRigidbody == null)
        {
            return;
        }


        // The tag is read from the Rigidbody's object, not from the collider that entered.
        GameObject target = other.attachedRigidbody.gameObject;


        // target 이 null 일 때, 방어 코드
        if (target == null)
        {
            return;
        }



        // Only objects tagged "Trap Flame" set the car on fire. Burning leaves the car in place as
        // a wreck and does not start the explosion timer. A car already burned or blowing up is
        // not set on fire again.
        if (target.tag.Equals("Trap Flame") && !_blazed && !_explode)
        {
            ProcessBlaze();
        }
    }

    /********************************************************************/
    // Override
    public override void OnUsed(Transform parent)
    {
        base.OnUsed(parent);


        // States
        _explode = false;
        _blazed = false;
        // The layer and material resets undo what ProcessBlaze changed on a previous use.
        _exlosionTimer = 0.0f;


        // Processes
        ChangeLayer("City Object");


        // Materials
        ResetToOriginalMeterials();


        // Events
        EventManager.Instance.AddListener<EvntGameExplosion>(OnEvent);
    }

    public override void OnReturnToObjectPool()
    {
        base.OnReturnToObjectPool();


        // Unsubscribing here pairs with the AddListener in OnUsed, so a pooled car does not react
        // to explosions.
        EventManager.Instance.RemoveListener<EvntGameExplosion>(OnEvent);
    }

    /********************************************************************/
    /********************************************************************/
    private void ProcessDestroy()
    {
        // The event and the effect use the car's position before it goes back to the pool.
        SendDestroyEvent();


        GameManager.Instance.CreateEffect(_transform.position, "Explosion_5_01");


        ObjectPoolManager.Instance.ReturnGameObject(gameObject);
    }

    private void ProcessBlaze()
    {
        _blazed = true;
        // The layer is changed across the whole hierarchy, so every child collider moves to Dead
        // Vehicle too.
        ChangeLayer("Dead Vehicle");
        ChangeToDestroyMaterial();


        // The flag checks in OnTriggerEnter and OnEvent keep a car on only one of the two destroy
        // paths per use.
        SendDestroyEvent();


        GameManager.Instance.CreateEffect(_transform.position, "Explosion_5_01");
    }

    /********************************************************************/
    /********************************************************************/
    private void InitializeMaterials()
    {
        if (_transform == null)
        {
            return;
        }

        Transform meshTransform = _transform.FindChild("Mesh");
        if (meshTransform == null)
        {
            return;
        }


        // If Mesh is missing, _renderers stays null and both material methods do nothing.
        _renderers = meshTransform.GetComponentsInChildren<Renderer>();
        _originalMaterials = new List<Material[]>();
        for (int i = 0; i < _renderers.Length; i++)
        {
            _originalMaterials.Add(_renderers[i].materials);
        }
    }

    private void ChangeToDestroyMaterial()
    {
        if (_renderers == null)
        {
            return;
        }

        for (int i = 0; i < _renderers.Length; i++)
        {
            Material[] materials = _renderers[i].materials;
            for (int j = 0; j < materials.Length; j++)
            {
                // Every slot of every renderer gets the same destroyed material; the array is
                // assigned back because editing the array returned by materials alone does not
                // change the renderer.
                materials[j] = ResourceManager.Instance.VehicleDestroyedMaterial;
            }

            _renderers[i].materials = materials;
        }
    }

    private void ResetToOriginalMeterials()
    {
        if (_renderers == null)
        {
            return;
        }

        for (int i = 0; i < _renderers.Length; i++)
        {
            _renderers[i].materials = _originalMaterials[i];
        }
    }

    /********************************************************************/
    private void ChangeLayerRecursivelry(Transform tr, int layer)
    {
        if (tr == null)
        {
            return;
        }

        // Depth-first over all descendants; ChangeLayer sets the root itself.
        for (int i = 0; i < tr.childCount; i++)
        {
            Transform child = tr.GetChild(i);
            if (child == null || child.gameObject == null)
            {
                continue;
            }

            child.gameObject.layer = layer;

            ChangeLayerRecursivelry(child, layer);
        }
    }

    private void ChangeLayer(string layer_name)
    {
        int layer = LayerMask.NameToLayer(layer_name);

        gameObject.layer = layer;

        ChangeLayerRecursivelry(_transform, layer);
    }

    /********************************************************************/
    private void SendDestroyEvent()
    {
        if (_transform == null)
        {
            return;
        }


        EvntGameDestroyCityObject e = EventManager.Instance.GetEvent<EvntGameDestroyCityObject>();
        if (e == null)
        {
            return;
        }

        e.Type = CityObjectType.Junkyard_BrokenCar;
        e.Position = _transform.position;
        // Each destroyed car is reported as a broken junkyard car with a LikeReward of 3.
        e.LikeReward = 3;

        EventManager.Instance.QueueEvent(e);
    }


    /********************************************************************/
    /********************************************************************/
    // Event
    private void OnEvent(EvntGameExplosion e)
    {
        if (_transform == null)
        {
            return;
        }

        if (_rigidbody == null)
        {
            return;
        }


        if (!MathUtility.IsInsideCircle(_transform.position, e.Position, e.Radius))
        {
            return;
        }


        float explosionForce = e.ExplosionForce;
        float upwardsModifier = e.ExplosionUpwardModifier;
        // VelocityChange ignores mass, so a given blast gives every car the same velocity change
        // at the same distance.
        ForceMode forceMode = ForceMode.VelocityChange;
        _rigidbody.AddExplosionForce(explosionForce, e.Position, e.Radius, upwardsModifier, forceMode);


        // The timer is not reset here, so later explosions do not delay destruction past 1.5
        // seconds from the first. A burned wreck is only pushed: its destruction was counted.
        _explode = !_blazed;
    }
}
