/// <summary>
/// Event types for the run's life: initial loading, game start, game over, the resources redeemed after a run,
/// the return to the lobby; and what the run hears: money and life pickups, tick, trap and explosion damage, input.
/// </summary>
public class EvntGameInitialLoading : GameEvent
{
    public enum PhaseType
    {
        Start,
        InProgress,
        End,
    }

    public PhaseType Phase;
}

public class EvntGameStartProcess : GameEvent
{
    public enum PhaseType
    {
        Start,
        Done,
    }

    public PhaseType Phase;
}

public class EvntGameOver : GameEvent
{
}

public class EvntGameEndRedeemProcess : GameEvent
{
}

public class EvntGameReturnToLobbyProcess : GameEvent
{
    public enum PhaseType
    {
        Start,
        Done,
        SceneTransition,
    }

    public PhaseType Phase;
}

public class EvntGameObtainMoneyParticle : GameEvent
{
    public MoneyType Type;
    public int Amount;
}

public class EvntGameLifeStealObtain : GameEvent
{
    public int LifeAmount;
}

public class EvntGameTickDamage : GameEvent
{
    public TickDamageInfo Info;
}

public class EvntGameTrapDamage : GameEvent
{
    public int Damage;
}

public class EvntGameExplosion : GameEvent
{
    public UnityEngine.GameObject Owner;
    public ETargetType TargetType;
    public UnityEngine.Vector3 Position;
    public int Damage;
    public float Radius;
    public float ExplosionForce;
    public float ExplosionUpwardModifier;
    public string ExplosionSoundName;
}

public class EvntInputBasciWeapon : GameEvent
{
}

public class EvntInputSteering : GameEvent
{
    public enum PhaseType
    {
        Start,
        InProgress,
        End
    }

    public PhaseType Phase;
    public float SteerRatio;
}

public class EvntGameSelectVehicle : GameEvent
{
    public UnityEngine.GameObject Vehicle;
}

public class EvntGameDestroyCityObject : GameEvent
{
    public CityObjectType Type;
    public UnityEngine.Vector3 Position;
    public UnityEngine.GameObject Killer;
    public int LikeReward;
}
