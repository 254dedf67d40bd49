using UnityEngine;
using GameDataEditor;

/// <summary>
/// The garage's vehicle model: when a vehicle becomes the current one (and when the lobby opens), that vehicle's
/// model (a pooled object named "Lobby_" and its key) takes the previous one's place, the skill animation plays and
/// the effects start; when its skill animation ends, its effects stop.
/// </summary>
public class LobbyModel : MonoBehaviour
{
    private GameObject _model;

    void Start()
    {
        EventManager.Instance.AddListener<EvntGameInitialLoading>(this.OnEvent);
        EventManager.Instance.AddListener<EvntGameReturnToLobbyProcess>(this.OnEvent);
        EventManager.Instance.AddListener<EvntLobbySelectVehicle>(this.OnEvent);
    }

    public void OnSkillAnimationEnd()
    {
        foreach (LobbyModelEffect effect in this.GetComponentsInChildren<LobbyModelEffect>(true))
            effect.StopCalculation();
    }

    private void ShowModel(GDEVehicleData data)
    {
        if (data == null)
            return;

        ObjectPoolManager.Instance.ReturnGameObject(this._model);
        this._model = ObjectPoolManager.Instance.GetGameObject("Lobby_" + data.Key);
        if (this._model == null)
            return;
        this._model.transform.SetParent(this.transform, false);
        this._model.SetActive(true);

        Animator animator = this.GetComponent<Animator>();
        if (animator != null)
            animator.SetTrigger("Skill");
        foreach (LobbyModelEffect effect in this.GetComponentsInChildren<LobbyModelEffect>(true))
            effect.StartCalculation();
    }

    private void OnEvent(EvntGameInitialLoading e)
    {
        if (e.Phase == EvntGameInitialLoading.PhaseType.End)
            this.ShowModel(CoreManager.Instance.CurrentVehicleData);
    }

    private void OnEvent(EvntGameReturnToLobbyProcess e)
    {
        if (e.Phase == EvntGameReturnToLobbyProcess.PhaseType.Done)
            this.ShowModel(CoreManager.Instance.CurrentVehicleData);
    }

    private void OnEvent(EvntLobbySelectVehicle e)
    {
        this.ShowModel(e.VehicleData);
    }
}
