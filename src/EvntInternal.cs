/// <summary>
/// Events raised on an object's own EventController: its pool use and return.
/// </summary>
public class EvntInternalOnUsed : GameEvent
{
}

public class EvntInternalOnReturnToObjectPool : GameEvent
{
}
