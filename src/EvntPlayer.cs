/*
 * Plain data events raised about the player: attacks, basic weapon on and off, defence buffs,
 * heals, invincibility, jumps, skill rewards, ammo counts, map coordinate and health changes. They
 * hold fields only. The weapon button reads the basic weapon events to allow or block presses, and
 * fence groups read the coordinate event to choose how often they test for deployment.
 */
using UnityEngine;

public class EvntPlayerAttack : GameEvent
{
    public GameObject   Target;
    public Vector3      BasePosition;
    public Vector3      AttackDirection;
    public int          Damage;
    public string       HitEffectName;
}

/// <summary>
/// The weapon button copies Success into its active flag, so a true value blocks further presses
/// until a deactivate event arrives.
/// </summary>
public class EvntPlayerActivateBasicWeapon : GameEvent
{
    /// <summary>
    /// 기본 무기 발동 성공여부
    /// </summary>
    public bool Success;

    /// <summary>
    /// 효과 지속시간
    /// </summary>
    public float Duration;

    /// <summary>
    /// 사용 가능한 횟수
    /// </summary>
    public int RemainCount;

    public float SpeedModifier;
}

public class EvntPlayerDeactivateBasicWeapon : GameEvent
{
}

public class EvntPlayerDefenseBuff : GameEvent
{
    public Common.DefenceBuffInfo Info;
}

public class EvntPlayerHeal : GameEvent
{
	public int Amount = 0;
}

public class EvntPlayerIgnoreDamage : GameEvent
{
}

public class EvntPlayerInvincible : GameEvent
{
	public bool Invincible;
}

public class EvntPlayerJump : GameEvent
{
    public enum PhaseType { Start, InProgress, Done }

    public PhaseType Phase;
	public float Duration;
	public float Distance;
}

public class EvntPlayerSkillScore : GameEvent
{
    public Vector3 Position;
    public Common.MoneyType MoneyType;
    public int Reward;
}

public class EvntPlayerUpdateSkillCount : GameEvent
{
    /// <summary>
    /// 탄약 갯수
    /// </summary>
    public int AmmoCount;

    /// <summary>
    /// 갯수의 변화 양
    /// </summary>
    public int Variation;
}

public class EvntPlayerUpdateCoord : GameEvent
{
    /// <summary>
    /// Fence groups compare this with their world sector's Coord to pick a 0.1 s or 1 s deploy
    /// check interval.
    /// </summary>
    public Common.Coord Coord;
}

public class EvntPlayerUpdateHealth : GameEvent
{
    public Common.HealthType HealthType;
    public int Health;
    public int Variation;
    public int Max;
}
