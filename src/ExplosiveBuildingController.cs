/*
 * Runs a pooled trap building that explodes twice when it is hit. Awake caches child objects under
 * Mesh and Effects. OnUsed resets the visuals, phase and timer and loads damage, radius, force and
 * sound values from a GDECustomData row keyed by BuildingDataKey. In the Normal phase,
 * OnTriggerEnter queues the first explosion event, hides the bombs, starts the blaze and bomb
 * effects and enters Blaze. More than 3 seconds later, Update queues the second explosion, swaps
 * to the destroyed mesh and enters Destroyed, where the blaze stops after 1 second and the change
 * effect after 3; only OnUsed leaves Destroyed.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using GameDataEditor;
using Common;

/// <summary>
///         트랩 오브젝트 : 폭발 빌딩
/// </summary>
public class ExplosiveBuildingController : ObjectPoolEntry
{
    /********************************************************************/
    public string BuildingDataKey;

    /********************************************************************/
    private enum PhaseType
    {
        /// <summary>
        /// Intact and waiting for a hit; as the enum's first member it is also the phase before
        /// OnUsed ever runs.
        /// </summary>
        Normal,

        /// <summary>
        /// Entered on the first qualifying hit and left by Update on the first frame past 3
        /// seconds.
        /// </summary>
        Blaze,

        /// <summary>
        /// Final phase: Update only stops effects here, and nothing but OnUsed sets the phase back
        /// to Normal.
        /// </summary>
        Destroyed
    }

    /********************************************************************/
    private int _kExplosionDamage;

    /// <summary>
    /// All _k values are filled in OnUsed; if the data row comes back with an empty Key they keep
    /// what the previous use loaded, or zero on first use.
    /// </summary>
    private int _kSecondExplosionDamage;

    private float _kExplosionRadius;

    private float _kExplosionForce;

    private float _kExplosionUpwardModifier;


    /// <summary>
    /// The second explosion uses float_4 to float_6 of the row for radius, force and upward
    /// modifier, while the first uses float_1 to float_3.
    /// </summary>
    private float _kSecondExplosionRadius;

    private float _kSecondExplosionForce;

    private float _kSecondExplosionUpwardModifier;


    /// <summary>
    /// Sound names come from string_1 and string_2 and are passed as ExplosionSoundName of the
    /// matching event.
    /// </summary>
    private string _kFirstExplosionSound;

    private string _kSecondExplosionSound;


    /********************************************************************/
    private GameObject _buildingNormal;

    /// <summary>
    /// Either mesh may stay null if its child path is missing; ChangeBuilding then skips that one.
    /// </summary>
    private GameObject _buildingDestroyed;


    private GameObject _blazeEffect;

    private GameObject _buildingChangeEffect;


    /// <summary>
    /// Direct children of Mesh/Normal/Bombs, hidden on the first hit and shown again in OnUsed.
    /// </summary>
    private List<GameObject> _bombs;

    /// <summary>
    /// Children of Effects/Bomb Explosions, switched on at the first hit and off on entering
    /// Destroyed or on reuse.
    /// </summary>
    private List<GameObject> _bombExplosions;


    /********************************************************************/
    private GDECustomData _buildingData;

    /// <summary>
    /// Drives both Update and OnTriggerEnter; only the Normal phase accepts a hit.
    /// </summary>
    private PhaseType _phase;

    /// <summary>
    /// True between PlayBlazeEffect and StopBlazeEffect, so Update in Destroyed stops the blaze
    /// only once, 1 second after destruction.
    /// </summary>
    private bool _blaze;

    /// <summary>
    /// Seconds since the last phase change; reset on entering Blaze, on entering Destroyed and in
    /// OnUsed.
    /// </summary>
    private float _timeElapsed;

    /********************************************************************/

    /********************************************************************/
    protected override void Awake()
    {
        base.Awake();

        // What the inspector would set: the CustomData row of the building's own name
        BuildingDataKey = name;

        // The lists exist even when the child paths are missing, so after Awake the helpers work
        // on empty lists.
        _bombs = new List<GameObject>();
        _bombExplosions = new List<GameObject>();


        // Building State
        Transform buildingNormal = transform.FindChild("Mesh/Normal");
        // FindChild returns null for a missing path, leaving the field null.
        if (buildingNormal != null)
        {
            _buildingNormal = buildingNormal.gameObject;
        }

        Transform buildingDestroyed = transform.FindChild("Mesh/Destroyed");
        if (buildingDestroyed != null)
        {
            _buildingDestroyed = buildingDestroyed.gameObject;
        }

        Transform bombs = transform.FindChild("Mesh/Normal/Bombs");
        if (bombs != null)
        {
            // Only direct children are collected, in hierarchy order; grandchildren are not.
            for (int i = 0; i < bombs.childCount; i++)
            {
                Transform child = bombs.GetChild(i);
                if (child == null)
                {
                    continue;
                }

                _bombs.Add(child.gameObject);
            }
        }

        Transform blazeEffect = transform.FindChild("Effects/Blaze");
        if (blazeEffect != null)
        {
            _blazeEffect = blazeEffect.gameObject;
        }

        Transform bombExplosions = transform.FindChild("Effects/Bomb Explosions");
        if (bombExplosions != null)
        {
            for (int i = 0; i < bombExplosions.childCount; i++)
            {
                Transform child = bombExplosions.GetChild(i);
                if (child != null)
                {
                    _bombExplosions.Add(child.gameObject);
                }
            }
        }

        Transform buildingChangeEffect = transform.FindChild("Effects/Building Change");
        if (buildingChangeEffect != null)
        {
            _buildingChangeEffect = buildingChangeEffect.gameObject;
        }
    }

    private void Update()
    {
        // The timer also runs in Normal, but that value is discarded when a hit resets it.
        _timeElapsed += Time.deltaTime;

        switch (_phase)
        {
            case PhaseType.Blaze:
                // Example: a hit at t=0 enters Blaze; the first frame with more than 3.0 seconds
                // elapsed queues the second explosion and resets the timer to 0.
                if (_timeElapsed > 3.0f)
                {
                    _timeElapsed = 0.0f;
                    _phase = PhaseType.Destroyed;

                    // The event is queued before the mesh swap and uses the _kSecond values loaded
                    // in OnUsed.
                    SendSecondExplosionEvent();


                    // Effects
                    PlayBuildingChangeEffect();

                    StopBombEffects();


                    // Building Change
                    ChangeBuilding(true);
                }
                break;

            case PhaseType.Destroyed:
                // After the first stop _blaze is false, so this branch runs once, on the first
                // frame past 1 second in Destroyed.
                if (_blaze && (_timeElapsed > 1.0f))
                {
                    StopBlazeEffect();
                }

                // There is no flag here, so StopBuildingChangeEffect runs on every frame after 3
                // seconds for as long as the building stays destroyed.
                if (_timeElapsed > 3.0f)
                {
                    StopBuildingChangeEffect();
                }
                break;
        }
    }

    // 택시 질주 중에 오브젝트와 부딪쳤을 때
    private void OnTriggerEnter(Collider other)
    {
        // Colliders without an attached Rigidbody never set off the building.
        if (other.attachedRigidbody == null)
        {
            return;
        }


        // Only the first hit sets it off; a blazing or destroyed building ignores later ones.
        if (_phase != PhaseType.Normal)
        {
            return;
        }

        GameObject target = other.attachedRigidbody.gameObject;
        int layer = target.layer;
        // The layer is taken from the Rigidbody's object, not from the collider that entered.
        if (layer == LayerMask.NameToLayer("Player") ||
            layer == LayerMask.NameToLayer("Vehicle") ||
            layer == LayerMask.NameToLayer("Weapon") ||
            layer == LayerMask.NameToLayer("City Object"))
        {
            // The first explosion is queued with the _k values from OnUsed and the building's
            // current position.
            SendExplosionEvent();


            // Effects
            ClearBombs();
            PlayBlazeEffect();
            PlayBombEffects();


            // States
            _phase = PhaseType.Blaze;
            // Blaze measures its 3 seconds from the hit, not from when the building was placed.
            _timeElapsed = 0.0f;
        }
    }

    /********************************************************************/
    // Override
    public override void OnUsed(Transform parent)
    {
        base.OnUsed(parent);


        // Set Dependencies
        _phase = PhaseType.Normal;
        // Resetting phase and timer re-arms the trap for a new hit after reuse from the pool.
        _timeElapsed = 0.0f;


        // Building 
        ChangeBuilding(false);
        // Visuals are put back to match Normal: normal mesh on, destroyed mesh off, bombs shown
        // and every effect off.
        ShowBombs();


        // Effects
        StopBlazeEffect();

        StopBuildingChangeEffect();

        StopBombEffects();

    
        // Data
        if (!string.IsNullOrEmpty(BuildingDataKey))
        {            
            // A new GDECustomData is built on every use; when its Key is empty the _k fields are
            // not touched.
            _buildingData = new GDECustomData(BuildingDataKey);
            if (!string.IsNullOrEmpty(_buildingData.Key))
            {
                // int_1 and int_2 hold the damages, float_1 to float_6 the radius, force and
                // upward modifier of each explosion, string_1 and string_2 the sounds.
                _kExplosionDamage = _buildingData.int_1;
                _kSecondExplosionDamage = _buildingData.int_2;
                _kExplosionRadius = _buildingData.float_1;
                _kExplosionForce = _buildingData.float_2;
                _kExplosionUpwardModifier = _buildingData.float_3;
                _kSecondExplosionRadius = _buildingData.float_4;
                _kSecondExplosionForce = _buildingData.float_5;
                _kSecondExplosionUpwardModifier = _buildingData.float_6;
                _kFirstExplosionSound = _buildingData.string_1;
                _kSecondExplosionSound = _buildingData.string_2;
            }
        }
    }

    /********************************************************************/
    /********************************************************************/
    private void ShowBombs()
    {
        if (_bombs == null)
        {
            return;
        }

        for (int i = 0; i < _bombs.Count; i++)
        {
            if(_bombs[i] != null)
            {
                _bombs[i].SetActive(true);
            }
        }
    }

    private void ClearBombs()
    {
        if (_bombs == null)
        {
            return;
        }

        for (int i = 0; i < _bombs.Count; i++)
        {
            if(_bombs[i] != null)
            {
                _bombs[i].SetActive(false);
            }
        }
    }

    private void PlayBombEffects()
    {
        if (_bombExplosions == null)
        {
            return;
        }

        for(int i = 0; i < _bombExplosions.Count; i++)
        {
            if (_bombExplosions[i] != null)
            {
                _bombExplosions[i].SetActive(true);
            }
        }
    }

    private void StopBombEffects()
    {
        if (_bombExplosions == null)
        {
            return;
        }

        for(int i = 0; i < _bombExplosions.Count; i++)
        {
            if (_bombExplosions[i] != null)
            {
                _bombExplosions[i].SetActive(false);
            }
        }
    }

    /********************************************************************/
    private void ChangeBuilding(bool destroyed)
    {
        // Passing true shows the destroyed mesh and hides the normal one, and false does the
        // reverse.
        if(_buildingNormal != null)
        {
            _buildingNormal.SetActive(!destroyed);
        }

        if(_buildingDestroyed != null)
        {
            _buildingDestroyed.SetActive(destroyed);
        }
    }

    private void PlayBuildingChangeEffect()
    {
        if(_buildingChangeEffect != null)
        {
            _buildingChangeEffect.SetActive(true);
        }
    }

    private void StopBuildingChangeEffect()
    {
        if(_buildingChangeEffect != null)
        {
            _buildingChangeEffect.SetActive(false);
        }
    }

    /********************************************************************/
    private void PlayBlazeEffect()
    {
        if(_blazeEffect != null)
        {
            _blazeEffect.SetActive(true);
        }

        // The flag is set even when there is no blaze object, so the one-second stop in Update
        // still runs.
        _blaze = true;
    }

    private void StopBlazeEffect()
    {
        if(_blazeEffect != null)
        {
            _blazeEffect.SetActive(false);
        }

        _blaze = false;
    }

    /********************************************************************/
    private void SendExplosionEvent()
    {
        // Without a transform there is no position for the event, so nothing is sent.
        if (_transform == null)
        {
            return;
        }

        // If EventManager returns no event object, no explosion is sent.
        EvntGameExplosion e = EventManager.Instance.GetEvent<EvntGameExplosion>();
        if (e == null)
        {
            return;
        }


        e.Owner = gameObject;
        e.TargetType = ETargetType.All;
        e.Position = _transform.position;
        e.Damage = _kExplosionDamage;
        e.Radius = _kExplosionRadius;
        e.ExplosionForce = _kExplosionForce;
        e.ExplosionUpwardModifier = _kExplosionUpwardModifier;
        e.ExplosionSoundName = _kFirstExplosionSound;

        // The event is queued, not handled here; listeners such as HostileCitizen and
        // JYCarController test whether they lie inside Radius.
        EventManager.Instance.QueueEvent(e);
    }

    /// <summary>
    /// Same as SendExplosionEvent but with the second-explosion values.
    /// </summary>
    private void SendSecondExplosionEvent()
    {
        if (_transform == null)
        {
            return;
        }

        EvntGameExplosion e = EventManager.Instance.GetEvent<EvntGameExplosion>();
        if (e == null)
        {
            return;
        }


        e.Owner = gameObject;
        e.TargetType = ETargetType.All;
        e.Position = _transform.position;
        e.Damage = _kSecondExplosionDamage;
        e.Radius = _kSecondExplosionRadius;
        e.ExplosionForce = _kSecondExplosionForce;
        e.ExplosionUpwardModifier = _kSecondExplosionUpwardModifier;
        e.ExplosionSoundName = _kSecondExplosionSound;

        EventManager.Instance.QueueEvent(e);
    }
}
