/*
 * Runs a flame-pillar trap that alternates between a Blaze phase, with its particle systems
 * playing, and a quiet Cooldown. OnUsed reads durations, tick and damage range from _trapData,
 * starts in Cooldown and stops the flames, so the first blaze comes after one full cooldown. While
 * it is blazing, a Rigidbody entering the trigger is sent a tick-damage description. The player
 * gets it through the global EventManager and a living vehicle citizen through its own event
 * controller. The target is then recorded as a victim, and recorded targets are skipped.
 */
using UnityEngine;
using Common;
using GameDataEditor;

/// <summary>
///         함정 : 불기둥
/// </summary>
public class JYFlameController : TrapController
{
    /********************************************************************/
    private enum PhaseType
    {
        Blaze,


        Cooldown
    }

    /********************************************************************/
    private ParticleSystem[] _psFlames;


    private VictimController _victims;

    /********************************************************************/
    private float _kBlazeDuration;

    /// <summary>
    /// Loaded in OnUsed from _trapData: float_1 to float_4 give blaze time, cooldown, total damage
    /// duration and tick, and int_1 and int_2 give the damage range.
    /// </summary>
    private float _kCooldownTime;

    private float _kTotalDamageDuration;

    private float _kDamageTick;

    private int _kMinDamage;

    private int _kMaxDamage;

    /********************************************************************/
    private readonly float _kVictimMaintenanceDuration = 3.0F;


    /********************************************************************/
    private PhaseType _phase;


    private float _timeElapsed;

    /********************************************************************/

    /********************************************************************/
    protected override void Awake()
    {
        base.Awake();


        _victims = new VictimController();
        _victims.MaintenanceDuration = _kVictimMaintenanceDuration;


        // Every particle system on this object and its children is treated as a flame.
        _psFlames = GetComponentsInChildren<ParticleSystem>();
    }

    private void Update()
    {
        // Count
        _timeElapsed += Time.deltaTime;


        // Victims
        if(_victims != null)
        {
            _victims.UpdateVictims();
        }


        // State Machine
        switch (_phase)
        {
            case PhaseType.Blaze:
                // Example: blaze 2 and cooldown 5 give 5 seconds without flames, then 2 seconds of
                // flames, repeating; each switch resets the timer.
                if (_timeElapsed > _kBlazeDuration)
                {
                    _timeElapsed = 0.0f;
                    _phase = PhaseType.Cooldown;
                    

                    ClearFlames();
                }
                break;

            case PhaseType.Cooldown:
                if (_timeElapsed > _kCooldownTime)
                {
                    _timeElapsed = 0.0f;
                    _phase = PhaseType.Blaze;


                    ShowFlames();
                }
                break;
        }
    }

    // 택시 질주 중에 오브젝트와 부딪쳤을 때
    private void OnTriggerEnter(Collider other)
    {
        // Contact counts only while blazing, and OnTriggerEnter fires only on entry, so an object
        // already inside when the flames start is not hit.
        if (_phase != PhaseType.Blaze)
        {
            return;
        }


        // 물체가 rigidbody가 아닐 때는 아무 이벤트 없게 끝!
        if (other.attachedRigidbody == null)
        {
            return;
        }


        GameObject target = other.attachedRigidbody.gameObject;
        // The layer is taken from the entering collider itself, while the victim key is its
        // Rigidbody's object.
        int layer = other.gameObject.layer;


        if (_victims.IsExistVictim(target))
        {
            return;
        }


        // Specific Sending
        if(layer == LayerMask.NameToLayer("Player"))
        {
            SendPlayerDamageEvent();
        }
        else if(layer == LayerMask.NameToLayer("Vehicle"))
        {
            SendCitizenDamageEvent(target);
        }


        // Targets on other layers are recorded as well, without damage.
        _victims.AddVictim(target);
    }

    /********************************************************************/
    // Override
    public override void OnUsed(Transform parent)
    {
        base.OnUsed(parent);
        

        _kBlazeDuration = _trapData.float_1;
        _kCooldownTime = _trapData.float_2;
        _kTotalDamageDuration = _trapData.float_3;
        _kDamageTick = _trapData.float_4;
        _kMinDamage = _trapData.int_1;
        _kMaxDamage = _trapData.int_2;


        // Starting in Cooldown means a newly placed trap waits one cooldown before its first
        // flames.
        _phase = PhaseType.Cooldown;
        _timeElapsed = 0.0f;


        ClearFlames();
    }

    /********************************************************************/
    /********************************************************************/
    private void ShowFlames()
    {
        if(_psFlames == null)
        {
            return;
        }


        for (int i = 0; i < _psFlames.Length; i++)
        {
            if (_psFlames[i] != null)
            {
                _psFlames[i].Play();
            }
        }
    }

    private void ClearFlames()
    {
        if(_psFlames == null)
        {
            return;
        }


        for (int i = 0; i < _psFlames.Length; i++)
        {
            if (_psFlames[i] != null)
            {
                _psFlames[i].Stop();
            }
        }
    }

    /********************************************************************/
    /********************************************************************/
    // Event
    private void SendPlayerDamageEvent()
    {
        EvntGameTickDamage e = EventManager.Instance.GetEvent<EvntGameTickDamage>();
        if (e != null)
        {
            // The info describes damage over time with duration, tick and a min to max range; this
            // class only sends it.
            Common.TickDamageInfo info;
            info = new Common.TickDamageInfo();
            info.Owner = gameObject;
            info.DamageType = HealthType.Damage_Flame;
            info.Duration = _kTotalDamageDuration;
            info.Tick = _kDamageTick;
            info.MinDamage = _kMinDamage;
            info.MaxDamage = _kMaxDamage;
            e.Info = info;


            EventManager.Instance.QueueEvent(e);
        }
    }

    private void SendCitizenDamageEvent(GameObject citizen)
    {
        if (citizen == null)
        {
            return;
        }


        Citizen citizenData = citizen.GetComponent<Citizen>();
        EventController citizenEC = citizen.GetComponent<EventController>();
        // A dead citizen, or an object lacking either Citizen or EventController, gets no damage.
        if (citizenData == null || citizenEC == null || !citizenData.Alive)
        {
            return;
        }


        EvntGameTickDamage e = citizenEC.GetEvent<EvntGameTickDamage>();
        if (e != null)
        {
            Common.TickDamageInfo info;
            info = new Common.TickDamageInfo();
            info.Owner = gameObject;
            info.DamageType = HealthType.Damage_Flame;
            info.Duration = _kTotalDamageDuration;
            info.Tick = _kDamageTick;
            info.MinDamage = _kMinDamage;
            info.MaxDamage = _kMaxDamage;
            e.Info = info;


            // The citizen's event is raised on its own controller rather than queued globally.
            citizenEC.Raise(e);
        }
    }
}
