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
