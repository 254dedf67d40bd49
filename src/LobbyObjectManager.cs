[UnityEngine.AddComponentMenu("Mystery Squiggle/Lobby Object Manager")]
public class LobbyObjectManager : BaseObject {
    }
