[UnityEngine.AddComponentMenu("Mystery Squiggle/Lobby Object Manager")]
public class LobbyObjectManager : BaseObject {

    #region Vehicle Shop
    void Start()
    {
        EventManager.Instance.AddListener<EvntLobbyVehicleShopActivate>(this.OnEvent);
    }

    // The machine drops a box for the draw: opening a picked one tells the shop
    private void OnEvent(EvntLobbyVehicleShopActivate e)
    {
        UnityEngine.GameObject go = ObjectPoolManager.Instance.GetGameObject("Gacha_Box");
        GachaBox box = go != null ? go.GetComponent<GachaBox>() : null;
        if (box == null)
            return;
        box.Picked = CoreManager.Instance.PickedVehicleData != null;
        box.FailIndex = 0;
        box.OnUsed(this.transform.Find("Rooms/Vehicle Shop"));
    }
    #endregion
    }
