using UnityEngine;
using UnityEngine.Events;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GameDataEditor;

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

    void Start()
    {
        EventManager.Instance.AddListener<EvntGameInitialLoading>(this.OnEvent);
        EventManager.Instance.AddListener<EvntLobbySelectBrand>(this.OnEvent);
        EventManager.Instance.AddListener<EvntLobbyRentResult>(this.OnEvent);
        EventManager.Instance.AddListener<EvntGameStartProcess>(this.OnEvent);
        EventManager.Instance.AddListener<EvntGameReturnToLobbyProcess>(this.OnEvent);
        EventManager.Instance.AddListener<EvntPlayerInvincible>(this.OnEvent);
        EventManager.Instance.AddListener<EvntGameOver>(this.OnEvent);
        EventManager.Instance.AddListener<EvntGameReturnToLobbyProcess>(this.CloseResult);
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
    /// Stops the run's clock and shows the pause panel
    /// </summary>
    public void PauseGame()
    {
        Time.timeScale = 0.0f;
        this.ShowPausePanel(true);
    }

    /// <summary>
    /// The pause panel's Resume: the run's clock goes on and the panel hides
    /// </summary>
    public void ResumeGame()
    {
        Time.timeScale = 1.0f;
        this.ShowPausePanel(false);
    }

    private void ShowPausePanel(bool show)
    {
        Transform panel = this.transform.Find("Pause");
        if (panel != null)
            panel.gameObject.SetActive(show);
    }

    #region Lobby
    /// <summary>
    /// The lobby's current menu (None until the lobby is entered)
    /// </summary>
    public LobbyMenuType CurrentLobbyMenuType { get { return this._currentLobbyMenuType; } }

    // The camera node of each LobbyMenuType (Delivery, Garage, VehicleShop, Studio)
    private static readonly LobbyCameraController.NodeType[] kMenuNodes = { LobbyCameraController.NodeType.Delivery,
        LobbyCameraController.NodeType.Garage, LobbyCameraController.NodeType.VehicleShop, LobbyCameraController.NodeType.Studio };
    private LobbyMenuType _currentLobbyMenuType = LobbyMenuType.None;

    /// <summary>
    /// Leaves the current lobby menu for another (the lobby's menu buttons): the camera moves to its node
    /// </summary>
    public void ChangeLobbyMenu(LobbyMenuType menu_type)
    {
        LobbyMenuType prev = this._currentLobbyMenuType;
        LobbyMenu[] menus = this.GetComponentsInChildren<LobbyMenu>(true);
        foreach (LobbyMenu menu in menus.Where(m => m.GetMenuType() == prev))
            menu.OnExit();
        this._currentLobbyMenuType = menu_type;
        foreach (LobbyMenu menu in menus.Where(m => m.GetMenuType() == menu_type))
            menu.OnEnter();

        if (CoreManager.Instance.LobbyCameraController != null)
            CoreManager.Instance.LobbyCameraController.MoveToNodeImmediately(kMenuNodes[(int)menu_type]);

        EvntLobbyMenuChange e = EventManager.Instance.GetEvent<EvntLobbyMenuChange>();
        e.CurrentMenuType = menu_type;
        e.PrevMenuType = prev;
        EventManager.Instance.QueueEvent(e);
    }

    /// <summary>
    /// Shows that tutorial after delay seconds unless it is done (force: even so); its OK marks it done
    /// </summary>
    public void ShowTutorial(UserBehaviourCheckType type, bool force, float delay)
    {
        if (force == false && CoreManager.Instance.IsDoneUserBehaviour(type))
            return;
        this.StartCoroutine(this.ShowTutorialProcess(type, delay));
    }

    private IEnumerator ShowTutorialProcess(UserBehaviourCheckType type, float delay)
    {
        yield return new WaitForSeconds(delay);
        this.ShowModalPanel(I2.Loc.ScriptLocalization.Get("Tutorial/" + type), () => CoreManager.Instance.MarkDoneUserBehaviour(type));
    }

    /// <summary>
    /// Makes the vehicle of that rental slot the current one (renting it: RequestRentalVehicle)
    /// </summary>
    public void SelectRentalSlot(int slot_index)
    {
        EvntLobbySelectRentalSlot e = EventManager.Instance.GetEvent<EvntLobbySelectRentalSlot>();
        e.SlotIndex = slot_index;
        EventManager.Instance.QueueEvent(e);
    }

    /// <summary>
    /// The lobby's back key: closes the options' sub-panel or panel, else the shop; false when neither is open
    /// </summary>
    public bool HideLobbyPanel()
    {
        LobbyOption option = FindObjectOfType<LobbyOption>();
        if (option != null && option.IsOpenPanel())
        {
            option.HidePanelAutomatically();
            return true;
        }
        LobbyShop shop = this.GetComponentInChildren<LobbyShop>(true);
        if (shop == null || shop.IsOpenPanel() == false)
            return false;
        shop.HidePanel();
        return true;
    }

    /// <summary>
    /// Rents the vehicle of that rental slot (CoreManager.RequestRentalVehicle); with fewer likes than its rental
    /// price, the not-enough dialogue (whose OK opens the shop at its like products) and nothing rented
    /// </summary>
    public void RequestRentalVehicle(int slot_index)
    {
        GDEVehicleData data;
        if (CoreManager.Instance.GetVehicleData(CoreManager.Instance.GetRentalShopVehicleKey(slot_index), out data)
            && CoreManager.Instance.CurrentLike < data.retal_price)
        {
            string message = I2.Loc.ScriptLocalization.Get("Lobby/modal_not_enough_like").Replace("\\n", "\n");
            this.ShowModalPanel(message, () => this.GetComponentInChildren<LobbyShop>(true).ShowPanel((int)ShopCategory.Like), () => { });
            return;
        }
        CoreManager.Instance.RequestRentalVehicle(slot_index);
    }

    private void LoadBrandEntries()
    {
        LobbyBrandSelection selection = this.GetComponentInChildren<LobbyBrandSelection>(true);
        if (selection != null)
            selection.LoadBrandEntries();
    }

    // The lobby is entered at the garage, with the brand list, once the loading screen is gone; a first start runs
    // the intro and asks for the user name, a later one sends a saved name that is not registered yet again
    private void OnEvent(EvntGameInitialLoading e)
    {
        if (e.Phase != EvntGameInitialLoading.PhaseType.End)
            return;
        LoadingScreen loading = FindObjectOfType<LoadingScreen>();
        if (loading != null)
            loading.gameObject.SetActive(false);
        this.ChangeLobbyMenu(LobbyMenuType.Garage);
        this.LoadBrandEntries();

        GUIIntro intro = FindObjectOfType<GUIIntro>();
        if (CoreManager.Instance.IsDoneUserBehaviour(UserBehaviourCheckType.RegisterUserName) == false)
            this.StartCoroutine(this.IntroProcess(intro));
        else
        {
            if (intro != null)
                intro.gameObject.SetActive(false);
            if (CoreManager.Instance.RegisteredUserName == false)
                CoreManager.Instance.ReregisterUserName();
        }
    }

    private IEnumerator IntroProcess(GUIIntro intro)
    {
        if (intro != null)
        {
            yield return this.StartCoroutine(intro.IntroProcess());
            intro.gameObject.SetActive(false);
        }
        Transform panel = this.transform.Find("User Name");
        if (panel != null)
            panel.gameObject.SetActive(true);
    }

    /// <summary>
    /// The name prompt's OK: registers the typed name (an empty one is refused and the prompt stays); the name is
    /// saved, and marked registered when the servers answer
    /// </summary>
    public void OnClickRegisterUserName()
    {
        Transform panel = this.transform.Find("User Name");
        CoreManager.Instance.RegisterInitialUserName(panel.GetComponentInChildren<TMPro.TMP_InputField>().text, text =>
        {
            CoreManager.Instance.MarkRegisteredUserName();
            CoreManager.Instance.SaveData();
        });
        if (CoreManager.Instance.IsDoneUserBehaviour(UserBehaviourCheckType.RegisterUserName) == false)
            return;
        CoreManager.Instance.SaveData();
        panel.gameObject.SetActive(false);
    }

    // The brand's vehicle (the one named, else its first owned, else its first) becomes the chosen one
    private void OnEvent(EvntLobbySelectBrand e)
    {
        string vehicle_key = e.SelectedVehicleKey;
        if (string.IsNullOrEmpty(vehicle_key))
        {
            List<string> vehicles = new List<string>();
            if (CoreManager.Instance.GetVehiclesOfBrand(e.BrandKey, ref vehicles) == false || vehicles.Count == 0)
                return;
            vehicle_key = vehicles.FirstOrDefault(CoreManager.Instance.IsOwnedVehicle) ?? vehicles[0];
        }

        GDEVehicleData data;
        if (CoreManager.Instance.GetVehicleData(vehicle_key, out data) == false)
            return;
        EvntLobbySelectVehicle select = EventManager.Instance.GetEvent<EvntLobbySelectVehicle>();
        select.VehicleData = data;
        EventManager.Instance.QueueEvent(select);
    }

    // A rental moves the rented key to another brand: the brand list is loaded again
    private void OnEvent(EvntLobbyRentResult e)
    {
        this.LoadBrandEntries();
    }
    #endregion

#region In-Game GUI
    private System.Collections.Generic.Dictionary<Common.InGameGUIType, Common.InGameGUIInfo> _ingameGUIs =
        new System.Collections.Generic.Dictionary<Common.InGameGUIType, Common.InGameGUIInfo>();

    public void RegisterIngameGUI(Common.InGameGUIType type, Common.InGameGUIInfo info)
    {
        this._ingameGUIs[type] = info;
    }

    /// <summary>
    /// The in-game GUIs are readied when the run starts and come in when it is under way; the main menu hides
    /// </summary>
    private void OnEvent(EvntGameStartProcess e)
    {
        LobbyMainMenu menu = this.GetComponentInChildren<LobbyMainMenu>(true);
        if (e.Phase == EvntGameStartProcess.PhaseType.Start && menu != null)
            menu.HideChildPanels();
        foreach (Common.InGameGUIInfo info in this._ingameGUIs.Values)
        {
            if (e.Phase == EvntGameStartProcess.PhaseType.Start)
                info.Controller.OnStartGame();
            else
                info.Controller.Enter();
        }
    }

    // Back in the lobby the main menu shows again at the garage
    private void OnEvent(EvntGameReturnToLobbyProcess e)
    {
        LobbyMainMenu menu = this.GetComponentInChildren<LobbyMainMenu>(true);
        if (e.Phase == EvntGameReturnToLobbyProcess.PhaseType.Done && menu != null)
        {
            menu.ShowPanel();
            this.ChangeLobbyMenu(LobbyMenuType.Garage);
        }
        if (e.Phase != EvntGameReturnToLobbyProcess.PhaseType.Start)
            return;
        foreach (Common.InGameGUIInfo info in this._ingameGUIs.Values)
            info.Controller.OnEndGame();
    }

    /// <summary>
    /// The canvas the floating labels and bars over world positions live under
    /// </summary>
    public RectTransform RttrCanvas3D { get { return this.transform.Find("Canvas 3D") as RectTransform; } }
    public Transform TransformCanvas3D { get { return this.RttrCanvas3D; } }

    private Dictionary<int, GameObject> _healthBars = new Dictionary<int, GameObject>();

    /// <summary>
    /// A pooled bar over the owner, kept by the owner's instance id
    /// </summary>
    public void CreateHealthBar(GameObject owner, Vector2 offset)
    {
        GameObject go = ObjectPoolManager.Instance.GetGameObject("Floating_Health_Bar_01");
        if (go == null)
            return;
        GUIFloating bar = go.GetComponent<GUIFloating>();
        bar.Position = owner.transform.position;
        bar.Offset = offset;
        bar.OnUsed(this.TransformCanvas3D);
        this._healthBars[owner.GetInstanceID()] = go;
    }

    public void RemoveHealthBar(int instance_id)
    {
        GameObject go;
        if (this._healthBars.TryGetValue(instance_id, out go) == false)
            return;
        this._healthBars.Remove(instance_id);
        ObjectPoolManager.Instance.ReturnGameObject(go);
    }

    /// <summary>
    /// The invincible mark is shown while the player's vehicle is invincible
    /// </summary>
    private void OnEvent(EvntPlayerInvincible e)
    {
        InGameInvincibleMark mark = this.GetComponentInChildren<InGameInvincibleMark>(true);
        if (mark != null)
            mark.gameObject.SetActive(e.Invincible);
    }
#endregion

    #region Shop
    /// <summary>
    /// Opens the shop at its star products
    /// </summary>
    public void ShowShopPanel()
    {
        LobbyShop shop = this.GetComponentInChildren<LobbyShop>(true);
        if (shop != null)
            shop.ShowPanel((int)ShopCategory.Star);
    }
    #endregion

#region Result
    private InGameResult _result;

    /// <summary>
    /// The run is over: the result screen comes in and credits the run
    /// </summary>
    private void OnEvent(EvntGameOver e)
    {
        if (this._result == null)
            this._result = this.GetComponentInChildren<InGameResult>(true);
        if (this._result == null)
            return;
        this._result.gameObject.SetActive(true);
        this._result.StartProcess();
    }

    private void CloseResult(EvntGameReturnToLobbyProcess e)
    {
        if (e.Phase == EvntGameReturnToLobbyProcess.PhaseType.Start && this._result != null)
            this._result.gameObject.SetActive(false);
    }
#endregion
}
