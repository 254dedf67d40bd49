/// <summary>
/// Base of every game event (Evnt*). The EventManager keeps one reusable instance per type, so a sender fills
/// the fields of the instance it gets each time.
/// </summary>
public class GameEvent
{
}
