/*
 * Events raised by hostile citizens: an attack's damage with an optional force applied at a point,
 * a disappearance keyed by identifier, and a sniper's aim phase, aimed location and aiming time.
 */
using UnityEngine;

public class EvntHCAttackDamage : GameEvent
{
    public GameObject HostileCitizen;
    public int Damage;
    public bool UseForce;
    public Vector3 Force;
    public Vector3 ForcePosition;
}

public class EvntHostileCitizenDisappear : GameEvent
{
	public int Identifier;
}

public class EvntHCSniperAimInformation : GameEvent
{
	public enum PhaseType { Start, InProgress, Cancel }

	/// <summary>
	/// 조준 정보
	/// </summary>
	public PhaseType Phase;

	/// <summary>
	/// 조준중인 캐릭터
	/// </summary>
	public GameObject Owner;

	/// <summary>
	/// 조준중인 위치
	/// </summary>
	public Vector3 AimingLocation;

	/// <summary>
	/// 조준 중인 시간
	/// </summary>
	public float Duration;
}
