/// <summary>
/// Events raised on an object's own EventController: its pool use and return.
/// </summary>
public class EvntInternalOnUsed : GameEvent
{
}

public class EvntInternalOnReturnToObjectPool : GameEvent
{
}

/// <summary>
/// An animation event of the object's animator, by its name.
/// </summary>
public class EvntInternalAnimationEvent : GameEvent
{
    public string EventName;
}

#region Citizens
public class EvntInternalDead : GameEvent
{
}

public class EvntInternalReqDisappear : GameEvent
{
}

public class EvntInternalUpdateHealth : GameEvent
{
    public int Health;
    public int MaxHealth;
    public int Variation;
}
#endregion

#region Traps
/// <summary>
/// A speed change for the vehicle that owns the EventController.
/// </summary>
public class EvntInternalModifyVehicleSpeed : GameEvent
{
    public Common.VehicleModInfo Info;
}
#endregion
