using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// The screens' manager: the modal dialog (GUIModalDialogue), pausing the run, and the screen fade.
/// </summary>
public class UIManager : MonoBehaviour
{
    public static UIManager Instance
    {
        get
        {
            if (UIManager._instance == null)
                UIManager._instance = FindObjectOfType<UIManager>();
            return UIManager._instance;
        }
    }

    /// <summary>
    /// A screen fade is going on (the scene's screens have none here)
    /// </summary>
    public bool IsFadeInProcess { get { return false; } }

    private static UIManager _instance;
    private GUIModalDialogue _dialogue;

    void Awake()
    {
        this._dialogue = this.GetComponentInChildren<GUIModalDialogue>(true);
    }

    public void ShowModalPanel(string message, UnityAction onYes, UnityAction onNo)
    {
        if (this._dialogue != null)
            this._dialogue.ShowDialogue(message, onYes, onNo);
    }

    public void ShowModalPanel(string message, UnityAction onOK)
    {
        if (this._dialogue != null)
            this._dialogue.ShowDialogue(message, onOK);
    }

    public bool IsOpendDialogue()
    {
        return this._dialogue != null && this._dialogue.IsOpenedDialogue();
    }

    public void CloseDialogue()
    {
        if (this._dialogue != null)
            this._dialogue.CloseDialogue();
    }

    /// <summary>
    /// Stops the run's clock
    /// </summary>
    public void PauseGame()
    {
        Time.timeScale = 0.0f;
    }

#region In-Game GUI
    private System.Collections.Generic.Dictionary<Common.InGameGUIType, Common.InGameGUIInfo> _ingameGUIs =
        new System.Collections.Generic.Dictionary<Common.InGameGUIType, Common.InGameGUIInfo>();

    void Start()
    {
        EventManager.Instance.AddListener<EvntGameStartProcess>(this.OnEvent);
        EventManager.Instance.AddListener<EvntGameReturnToLobbyProcess>(this.OnEvent);
    }

    public void RegisterIngameGUI(Common.InGameGUIType type, Common.InGameGUIInfo info)
    {
        this._ingameGUIs[type] = info;
    }

    /// <summary>
    /// The in-game GUIs are readied when the run starts and come in when it is under way
    /// </summary>
    private void OnEvent(EvntGameStartProcess e)
    {
        foreach (Common.InGameGUIInfo info in this._ingameGUIs.Values)
        {
            if (e.Phase == EvntGameStartProcess.PhaseType.Start)
                info.Controller.OnStartGame();
            else
                info.Controller.Enter();
        }
    }

    private void OnEvent(EvntGameReturnToLobbyProcess e)
    {
        if (e.Phase != EvntGameReturnToLobbyProcess.PhaseType.Start)
            return;
        foreach (Common.InGameGUIInfo info in this._ingameGUIs.Values)
            info.Controller.OnEndGame();
    }
#endregion
}
