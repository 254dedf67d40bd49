using UnityEngine;
using System.Collections.Generic;
using Common;
using GameDataEditor;

/// <summary>
/// Keeps the run: readies it at the start (viewers, action progress, the player's vehicle from the pool) and
/// clears it on the return to the lobby.
/// </summary>
public class GameManager : MonoBehaviour
{
    public static GameManager Instance { get { return GameManager._instance; } }

    /// <summary>
    /// A run is going on and isn't paused
    /// </summary>
    public bool IsPlaying { get { return this._playing && Time.timeScale > 0.0f; } }

    private static GameManager _instance;
    private bool _playing;
    private GameObject _vehicle;
    private VehicleController _vehicleController;
    private float _viewerIncrement;
    private int _maxViewerCount;
    private Dictionary<ActionCategory, ActionProgressInfo> _actionProgress = new Dictionary<ActionCategory, ActionProgressInfo>();

    void Awake()
    {
        GameManager._instance = this;
        EventManager.Instance.AddListener<EvntGameStartProcess>(this.OnEvent);
    }

    void OnDestroy()
    {
        if (GameManager._instance == this)
            GameManager._instance = null;
    }

    /// <summary>
    /// The current platform's viewer increment and maximum, for this run
    /// </summary>
    public void CalculateInitialViewerIncrement()
    {
        this._viewerIncrement = CoreManager.Instance.CalculatePlatformViewerIncrement();
        this._maxViewerCount = CoreManager.Instance.CalculatePlatformMaxViewerCount();
    }

    /// <summary>
    /// A fresh action progress per category, with the current platform's condition for it
    /// </summary>
    public void InitiateActionProgress()
    {
        this._actionProgress.Clear();
        foreach (ActionCategory category in new[] { ActionCategory.Attention, ActionCategory.Devastator, ActionCategory.Criminal })
        {
            ActionProgressInfo info = new ActionProgressInfo(1, 100);
            info.Condition = CoreManager.Instance.GetActionCategoryCondition(CoreManager.Instance.CurrentPlatformKey, category);
            this._actionProgress.Add(category, info);
        }
    }

    /// <summary>
    /// The current vehicle, taken from its pool and placed at the start (null when there is none)
    /// </summary>
    public GameObject LoadVehicle()
    {
        GDEVehicleData data = CoreManager.Instance.CurrentVehicleData;
        if (data == null)
            return null;

        GameObject vehicle = ObjectPoolManager.Instance.GetGameObject(data.Key);
        if (vehicle == null)
            return null;

        vehicle.transform.position = Vector3.zero;
        vehicle.transform.rotation = Quaternion.identity;
        vehicle.transform.SetParent(null);
        vehicle.SetActive(true);

        this._vehicle = vehicle;
        this._vehicleController = vehicle.GetComponent<VehicleController>();
        return vehicle;
    }

    /// <summary>
    /// Clears the run on the return to the lobby
    /// </summary>
    public void ResetManager()
    {
        this._playing = false;
        this._vehicle = null;
        this._vehicleController = null;
        this._actionProgress.Clear();
        Time.timeScale = 1.0f;
    }

    private void OnEvent(EvntGameStartProcess e)
    {
        if (e.Phase == EvntGameStartProcess.PhaseType.Done)
            this._playing = true;
    }
}
