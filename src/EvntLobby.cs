/*
 * Declares lobby event types as plain classes of public fields. The buses hand out one cached
 * instance per type, so each raise overwrites the fields of the last one. Handlers see only the
 * latest values, and an instance kept after delivery changes on the next raise.
 */
using Common;
using GameDataEditor;

/// <summary>
/// Event types for the lobby: the chosen vehicle, acquired vehicles, studio equipment activation, the delivery
/// (moving mart) phases and progress, and platform and region activation.
/// </summary>
public class EvntLobbySelectVehicle : GameEvent
{
    public GDEVehicleData VehicleData;
}

public class EvntLobbyAcquiredVehicle : GameEvent
{
    public bool BuyImmediately;
    public string BrandKey;
    public string VehicleKey;
}

public class EvntLobbyStudioActivateSEQ : GameEvent
{
    public StudioEquipmentType Category;
    public GDEStudioEquipmentData Data;
}

public class EvntLobbyDeliveryPhase : GameEvent
{
    /// <summary>
    /// A newly created event starts at Unveil, the enum's zero value, while a reused one keeps the
    /// phase of its last raise.
    /// </summary>
    public enum PhaseType
    {
        Unveil,
        UnveilEnd,
        Revisit,
        RollReady,
        Roll,
        Picked,
        Finalize,
    }

    public PhaseType Phase;
    public int PickedSlotIndex;
}

public class EvntLobbyDeliveryProgress : GameEvent
{
    public int Progress;
    public int MaxProgress;
}

public class EvntLobbyDeliveryBox : GameEvent
{
    /// <summary>
    /// Open is the only box event type, so a fresh instance already has Type set to Open.
    /// </summary>
    public enum EventType
    {
        Open,
    }

    public EventType Type;
    public int BoxSlotIndex;
}

public class EvntLobbyDeliveryBoxRollIndex : GameEvent
{
    public int Index;
}

public class EvntBasecampDeliveryPhase : GameEvent
{
    /// <summary>
    /// These phases are separate from the lobby delivery phases above; MovingMart_Ready, the zero
    /// value, is the default.
    /// </summary>
    public enum PhaseType
    {
        MovingMart_Ready,
        Roll_Ready,
        Restart_Ready,
    }

    public PhaseType Phase;
}

public class EvntLobbyPlatformActivate : GameEvent
{
    public string PlatformKey;
}

public class EvntLobbyRegionActivationRequest : GameEvent
{
    public string RegionKey;
}

public class EvntLobbyRegionActivationResult : GameEvent
{
    public string RegionKey;
}

public class EvntLobbySelectBrand : GameEvent
{
    public bool MenuMove;
    public bool DefaultSelection;
    public string SelectedVehicleKey;
    public int IconIndex;
    public string BrandKey;
}

public class EvntLobbyMenuChange : GameEvent
{
    public LobbyMenuType CurrentMenuType;
    public LobbyMenuType PrevMenuType;
}

public class EvntLobbyPlatformInfoOpen : GameEvent
{
    public bool Open;
}
