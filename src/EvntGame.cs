/// <summary>
/// Event types for the run's life: initial loading, game start, game over, the resources redeemed after a run,
/// and the return to the lobby.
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
