/// <summary>
/// Event types for the lobby's daily mission and vehicle shop flow: shop activation, box opening,
/// picked vehicle result and finalize, plus rental slot selection and results.
/// </summary>
public class EvntLobbyDailyMissionCreated : GameEvent
{
}

public class EvntLobbyVehicleShopActivate : GameEvent
{ 
}

public class EvntLobbyVehicleShopBoxOpen : GameEvent
{
}

public class EvntLobbyVehicleShopResult : GameEvent
{
    public GameDataEditor.GDEVehicleData PickedVehicleData;
}

public class EvntLobbyVehicleShopFinalize : GameEvent
{
}

public class EvntLobbySelectRentalSlot : GameEvent
{
    public int SlotIndex;
}

public class EvntLobbyRentResult : GameEvent
{
    public int SlotIndex;
}
