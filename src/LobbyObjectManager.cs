/// <summary>
/// Lobby component that turns lobby events into scene actions. A vehicle-shop activation takes a
/// gacha box from the object pool, marks it picked when CoreManager holds a drawn vehicle, and uses
/// it on the shop room. Delivery menu phases are forwarded as base-camp delivery phases.
/// </summary>
[UnityEngine.AddComponentMenu("Mystery Squiggle/Lobby Object Manager")]
public class LobbyObjectManager : BaseObject {

    void Start()
    {
        // Listeners are added in Start, so events raised before this object starts are not
        // received.
        EventManager.Instance.AddListener<EvntLobbyVehicleShopActivate>(this.OnEvent);
        EventManager.Instance.AddListener<EvntLobbyDeliveryPhase>(this.OnEvent);
    }

    #region Vehicle Shop
    // The machine drops a box for the draw: opening a picked one tells the shop
    private void OnEvent(EvntLobbyVehicleShopActivate e)
    {
        UnityEngine.GameObject go = ObjectPoolManager.Instance.GetGameObject("Gacha_Box");
        GachaBox box = go != null ? go.GetComponent<GachaBox>() : null;
        if (box == null)
            return;
        box.Picked = CoreManager.Instance.PickedVehicleData != null;
        box.FailIndex = 0;
        // The shop room is found by path under this object, and the box starts with a fail index
        // of 0.
        box.OnUsed(this.transform.Find("Rooms/Vehicle Shop"));
    }
    #endregion

    #region Delivery
    // The moving mart answers the delivery menu's phases: ready to unveil, to roll, and to restart while rounds remain
    private void OnEvent(EvntLobbyDeliveryPhase e)
    {
        if (e.Phase == EvntLobbyDeliveryPhase.PhaseType.Unveil)
            this.SendBasecampDeliveryPhase(EvntBasecampDeliveryPhase.PhaseType.MovingMart_Ready);
        else if (e.Phase == EvntLobbyDeliveryPhase.PhaseType.RollReady)
            this.SendBasecampDeliveryPhase(EvntBasecampDeliveryPhase.PhaseType.Roll_Ready);
        else if (e.Phase == EvntLobbyDeliveryPhase.PhaseType.Finalize && CoreManager.Instance.CalculateDeliveryRewardRemainCount() > 0)
            this.SendBasecampDeliveryPhase(EvntBasecampDeliveryPhase.PhaseType.Restart_Ready);
    }

    private void SendBasecampDeliveryPhase(EvntBasecampDeliveryPhase.PhaseType phase)
    {
        EvntBasecampDeliveryPhase e = EventManager.Instance.GetEvent<EvntBasecampDeliveryPhase>();
        e.Phase = phase;
        EventManager.Instance.QueueEvent(e);
    }
    #endregion
    }
