/// The platform window opened or closed
public class EvntLobbyPlatformSelectionWindow : GameEvent
{
	public bool Open;
}

/// A platform of the window selected (not yet activated)
public class EvntLobbyPlatformSelect : GameEvent
{
	public string PlatformKey;
}

/// A tap on a platform building
public class EvntInputSelectPlatform : GameEvent
{
	public string DataKey;
}

/// A tap on a region of the platform window
public class EvntInputSelectRegionInfo : GameEvent
{
	public string RegionKey;
}
