/*
 * Vehicle events: a crash with its target, speed, mass and relative velocity; reversing start and
 * end; drift duration; near-miss location; and whether the player passed a named trap.
 */
using UnityEngine;

public class EvntVehicleCrash : GameEvent
{
    public GameObject Vehicle;
    public GameObject Target;
    public float Speed;
    public float Mass;
    public Vector3 RelativeVelocity;
}

public class EvntVehicleReversing : GameEvent
{
	public enum PhaseType { Start, End }

	public PhaseType Phase;
}

public class EvntVWDrift : GameEvent
{
	public float Duration;
}

public class EvntVehicleNearMiss : GameEvent
{
	public Vector3 Location;
}

public class EvntPlayerPassTrap : GameEvent
{
	public bool Succeed;
	public string TrapName;
}
