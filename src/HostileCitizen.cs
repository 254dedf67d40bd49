/*
 * Runs an enemy citizen that adds a health bar, damage handling and off-screen removal to Citizen.
 * OnUsed creates the health bar and subscribes to global explosion events, and
 * OnReturnToObjectPool clears victims, removes the bar and unsubscribes, so the two calls must
 * pair. Player attacks, explosions in range, crashes and trap damage all lower health. A crash by
 * a vehicle or player already recorded in the VictimController deals no damage. Leaving the screen
 * by a wide margin, or a disappear request, queues a disappear event with Identifier and returns
 * the object to the pool.
 */
using UnityEngine;
using System;
using GameDataEditor;
using Common;
using Prime31;

/// <summary>
///         스테이지 시민 : 적대적
/// </summary>
public class HostileCitizen : Citizen
{
    /********************************************************************/
    [HideInInspector]
    public GDEHostileCitizenData HCData;

    [HideInInspector]
    public int Level;

    /********************************************************************/

    private VictimController _victims;
    
    /********************************************************************/
    protected override void Awake()
    {
        base.Awake();

        // With MaintenanceDuration 1.0, the victim list is updated every frame in Update.
        _victims = new VictimController();
        _victims.MaintenanceDuration = 1.0f;


        if (_ec != null)
        {
            // Trap damage and disappear requests arrive on this object's own controller, while
            // explosions come through the global EventManager.
            _ec.AddListener<EvntInternalReqDisappear>(OnEvent);
            _ec.AddListener<EvntGameTrapDamage>(OnEvent);
        }
    }

    protected override void Update()
    {
        base.Update();
        ProcessDisapper();


        if (_victims != null)
        {
            _victims.UpdateVictims();
        }
    }

    /********************************************************************/
    // Override
    public override void OnUsed(Transform parent)
    {
        base.OnUsed(parent);

        // UI
        UIManager.Instance.CreateHealthBar(gameObject, new Vector2(0.0f, 50.0f));


        // Event
        EventManager.Instance.AddListener<EvntGameExplosion>(OnEvent);
    }

    public override void OnReturnToObjectPool()
    {
        base.OnReturnToObjectPool();

        if (_victims != null)
        {
            _victims.Clear();
        }


        // The bar is removed by the instance ID of the same object passed to CreateHealthBar in
        // OnUsed.
        UIManager.Instance.RemoveHealthBar(gameObject.GetInstanceID());


        EventManager.Instance.RemoveListener<EvntGameExplosion>(OnEvent);
    }

    /********************************************************************/
    /********************************************************************/
    // Override
    public override ECitizenType GetCitizenType()
    {
        // This hostile citizen reports itself as Police.
        return ECitizenType.Police;
    }

    /********************************************************************/
    /********************************************************************/
    private void ProcessDisapper()
    {
        if (_transform == null)
        {
            return;
        }

        Camera camera = CoreManager.Instance.GameCamera;
        if (camera == null)
        {
            return;
        }


        // Viewport coordinates run from 0 to 1 across the screen, so with offset 0.8 the citizen
        // is removed only beyond -0.8 or 1.8; for example x=1.9 removes it and x=1.5 does not.
        float offset = 0.8f;
        Vector3 screenPos = camera.WorldToViewportPoint(_transform.position);
        if ((screenPos.x < -offset || screenPos.x > (1.0f + offset)) ||
            (screenPos.y < -offset || screenPos.y > (1.0f + offset)))
        {
            // The disappear event is queued before the object goes back to the pool.
            SendDisappearEvent();
            ObjectPoolManager.Instance.ReturnGameObject(gameObject);
        }
    }

    /********************************************************************/
    /********************************************************************/
    // Event
    private void SendDisappearEvent()
    {
        EvntHostileCitizenDisappear e = EventManager.Instance.GetEvent<EvntHostileCitizenDisappear>();
        if (e != null)
        {
            e.Identifier = Identifier;
            EventManager.Instance.QueueEvent(e);
        }
    }

    // Override
    protected override void OnEvent(EvntPlayerAttack e)
    {
        // Attack events can name other targets, so only one aimed at this object is handled, and a
        // dead citizen ignores it.
        if (e.Target == null)
        {
            return;
        }

        if (!e.Target.Equals(gameObject))
        {
            return;
        }

        if (!_alive)
        {
            return;
        }


        base.OnEvent(e);


        // The damage text shows the negated damage after the base class has handled the attack.
        CreateDamageText(HealthType.Damage_Normal, -e.Damage);
    }

    protected override void OnEvent(EvntGameExplosion e)
    {
        if (!_alive)
        {
            return;
        }

        // Explosions reach every listener, so each citizen checks its own distance to the blast
        // against Radius.
        if (!MathUtility.IsInsideCircle(_transform.position, e.Position, e.Radius))
        {
            return;
        }
        

        CreateDamageText(HealthType.Damage_Explosion, -e.Damage);


        // Health is lowered with the explosion's Owner passed as the source.
        ProcessHealth(-e.Damage, e.Owner);


        SendExplosionEvent(e);
    }

    protected override void OnEvent(EvntVehicleCrash e)
    {
        // vehicle null 방어 코드
        if (e.Vehicle == null)
        {
            return;
        }

        // 차에 의해 피해를 입은 물체(타겟)가 없을 때, null 방어 코드
        if (e.Target == null)
        {
            return;
        }


        int targetLayer = e.Target.gameObject.layer;
        int blockLayer = LayerMask.NameToLayer("Block");
        int vehicleLayer = LayerMask.NameToLayer("Vehicle");
        int playerLayer = LayerMask.NameToLayer("Player");


        int damage = 0;
        if(targetLayer == blockLayer)
        {
            damage = GameLogicUtility.CalculateBlockCrashDamage(e.Speed);
        }
        else if(targetLayer == vehicleLayer || targetLayer == playerLayer)
        {
            Rigidbody vehicleRB = e.Vehicle.GetComponent<Rigidbody>();
            Rigidbody targetRB = e.Target.GetComponent<Rigidbody>();
            if (vehicleRB == null || targetRB == null)
            {
                return;
            }
            
            
            // Victim
            if (_victims != null)
            {
                // A target already recorded ends handling with no damage, so a vehicle pressing
                // against the citizen is counted once while it stays recorded.
                if (!_victims.IsExistVictim(e.Target))
                {
                    _victims.AddVictim(e.Target);
                }
                else
                {
                    return;
                }
            }            


            Vector3 velocity = e.RelativeVelocity;
            damage = GameLogicUtility.CalculateVehicleCrashDamage(vehicleRB.mass, targetRB.mass, velocity);
            // Crash damage below 10 becomes 0, so light bumps change nothing: 9 becomes 0 and 10
            // stays 10.
            damage = (damage >= 10) ? damage : 0;
        }

        // Targets on other layers leave damage at 0, so no text or health change follows.
        if(damage > 0)
        {
            CreateDamageText(HealthType.Damage_Crash, -damage);
            ProcessHealth(-damage, e.Vehicle);
        }
    }

    private void OnEvent(EvntInternalReqDisappear e)
    {
        SendDisappearEvent();
        ObjectPoolManager.Instance.ReturnGameObject(gameObject);
    }

    private void OnEvent(EvntGameTrapDamage e)
    {
        // Trap damage is applied with no owner.
        ProcessHealth(-e.Damage, null);
    }
}
