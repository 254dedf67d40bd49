/// Lobby에서 Studio 메인 화면으로 돌아가는 이벤트
public class EvntLobbyStudioReturnSEQ : GameEvent { }

/// Lobby에서 Studio 에서 보내는 ItemSeq
public class EvntLobbyStudioSelectSEQ : GameEvent
{
	/// <summary>
	/// Starts null, so a listener gets null unless the sender assigns equipment data.
	/// </summary>
	public GameDataEditor.GDEStudioEquipmentData Data = null;
}

/// A tap on an equipment cell of the grid
public class EvntInputSelectSEQ : GameEvent
{
	public int Index;
	public GameDataEditor.GDEStudioEquipmentData Data;
}

/// A tap on an owned set of the strip
public class EvntInputSelectSEQSet : GameEvent
{
	public int SetID;
}

/// A tap on a category of the strip
public class EvntInputSelectSEQCategory : GameEvent
{
	public Common.StudioEquipmentType Type;
}
