using System.Collections.Generic;
using UnityEngine;
using Common;
using GameDataEditor;

/// <summary>
/// The studio's lobby menu: the strip of sets or categories (SEQSetSelection) loads the equipment grid
/// (SEQSelection), and a chosen item is compared with the equipped one (SEQInformation). It also opens the
/// platform window, whose regions (PlatformRegion) hold the platform buildings to select and activate; a tap on a
/// region opens its info (a building for each of its platforms, the player's own ranking on each unlocked one).
/// </summary>
public class LobbyBroadcasting : LobbyMenu
{
    public SEQSortMode SortMode { get { return this._sortMode; } }

    private SEQSortMode _sortMode;
    private GameObject _panel;
    private SEQSetSelection _setSelection;
    private SEQSelection _seqSelection;
    private SEQInformation _information;
    private GameObject _platformWindow;
    private Transform _trRegions;
    private string _selectedPlatformKey;
    private GameObject _regionInfo;
    private List<GameObject> _regionInfoEntries = new List<GameObject>();

    void Awake()
    {
        this._panel = this.transform.FindChild("Panel").gameObject;
        this._setSelection = this.GetComponentInChildren<SEQSetSelection>(true);
        this._seqSelection = this.GetComponentInChildren<SEQSelection>(true);
        this._information = this.GetComponentInChildren<SEQInformation>(true);
        this._panel.SetActive(false);
        this._platformWindow = this.transform.FindChild("Platform Window").gameObject;
        this._trRegions = this._platformWindow.transform.FindChild("Regions");
        this._platformWindow.SetActive(false);
        this._regionInfo = this._platformWindow.transform.FindChild("Region Info").gameObject;
        this._regionInfo.SetActive(false);
    }

    void Start()
    {
        EventManager.Instance.AddListener<EvntInputSelectSEQSet>(this.OnEvent);
        EventManager.Instance.AddListener<EvntInputSelectSEQCategory>(this.OnEvent);
        EventManager.Instance.AddListener<EvntLobbyStudioSelectSEQ>(this.OnEvent);
        EventManager.Instance.AddListener<EvntInputSelectPlatform>(this.OnEvent);
        EventManager.Instance.AddListener<EvntInputSelectRegionInfo>(this.OnEvent);
    }

    public override LobbyMenuType GetMenuType()
    {
        return LobbyMenuType.Studio;
    }

    public override void OnEnter()
    {
        this._panel.SetActive(true);
        this.ChangeSortMode((int)this._sortMode);
    }

    public override void OnExit()
    {
        this._panel.SetActive(false);
    }

    /// <summary>
    /// The sort buttons (0: Set, 1: Category): the strip is loaded in that mode, and the grid with its first entry
    /// </summary>
    public void ChangeSortMode(int sort_mode)
    {
        this._sortMode = (SEQSortMode)sort_mode;
        this._information.gameObject.SetActive(false);
        this._setSelection.LoadCategoryEntries(this._sortMode);
        if (this._sortMode == SEQSortMode.Category)
        {
            this._seqSelection.LoadCategorySEQEntries(StudioEquipmentType.Material);
            return;
        }
        foreach (SEQSetInfo info in CoreManager.Instance.SEQSetProperties)
        {
            if (info.DataKey == "seqset_none")
                continue;
            this._seqSelection.LoadSetSEQEntries(CoreManager.Instance.GetSEQSetData(info.DataKey).id);
            return;
        }
    }

    private void OnEvent(EvntInputSelectSEQSet e)
    {
        this._information.gameObject.SetActive(false);
        this._seqSelection.LoadSetSEQEntries(e.SetID);
    }

    private void OnEvent(EvntInputSelectSEQCategory e)
    {
        this._information.gameObject.SetActive(false);
        this._seqSelection.LoadCategorySEQEntries(e.Type);
    }

    // The selected item is compared with the one equipped for its type
    private void OnEvent(EvntLobbyStudioSelectSEQ e)
    {
        StudioEquipmentType type = GameLogicUtility.ConvertToSEQType(e.Data.category);
        this._information.gameObject.SetActive(true);
        this._information.ShowPanel(CoreManager.Instance.GetSEQData(CoreManager.Instance.GetActiveSingleSEQ(type)), e.Data);
    }

    /// <summary>
    /// The platform window's buttons: opened (its regions laid out from their pools the first time) or closed
    /// </summary>
    public void OpenPlatformWindow(bool open)
    {
        this._platformWindow.SetActive(open);
        List<string> region_keys;
        if (open && this._trRegions.childCount == 0 && GDEDataManager.GetAllDataKeysBySchema("Region", out region_keys))
        {
            foreach (string region_key in region_keys)
            {
                GameObject go = ObjectPoolManager.Instance.GetGameObject(region_key);
                if (go == null)
                    continue;
                PlatformRegion region = go.GetComponent<PlatformRegion>();
                region.RegionKey = region_key;
                // The prefab's buildings carry their platform's key as their name
                foreach (PlatformBuilding building in go.GetComponentsInChildren<PlatformBuilding>(true))
                    building.DataKey = building.name;
                region.OnUsed(this._trRegions);
            }
        }
        this._selectedPlatformKey = CoreManager.Instance.CurrentPlatformKey;
        EvntLobbyPlatformSelectionWindow e = EventManager.Instance.GetEvent<EvntLobbyPlatformSelectionWindow>();
        e.Open = open;
        EventManager.Instance.QueueEvent(e);
        this.SendPlatformInfoOpen(open);
    }

    // A tap selects the platform; a second tap on the selected one activates it when it is unlocked
    private void OnEvent(EvntInputSelectPlatform e)
    {
        PlatformInfo info;
        if (e.DataKey == this._selectedPlatformKey && CoreManager.Instance.GetPlatformInfo(e.DataKey, out info) && info.Unlocked)
        {
            EvntLobbyPlatformActivate activate = EventManager.Instance.GetEvent<EvntLobbyPlatformActivate>();
            activate.PlatformKey = e.DataKey;
            EventManager.Instance.QueueEvent(activate);
            return;
        }
        this._selectedPlatformKey = e.DataKey;
        EvntLobbyPlatformSelect select = EventManager.Instance.GetEvent<EvntLobbyPlatformSelect>();
        select.PlatformKey = e.DataKey;
        EventManager.Instance.QueueEvent(select);
    }

    // A tap on a region opens its info: a building for each of its platforms and, for each one unlocked, the
    // player's own ranking there (the saved ranking counts from 1, the entry's from 0)
    private void OnEvent(EvntInputSelectRegionInfo e)
    {
        GDERegionData data = CoreManager.Instance.GetRegionData(e.RegionKey);
        if (data == null)
            return;
        this.ReturnRegionInfoEntries();
        foreach (string platform_key in new[] { data.platform_id_1, data.platform_id_2, data.platform_id_3, data.platform_id_4, data.platform_id_5 })
        {
            PlatformInfo info;
            if (string.IsNullOrEmpty(platform_key) || platform_key.Equals("none") || CoreManager.Instance.GetPlatformInfo(platform_key, out info) == false)
                continue;
            GameObject go = ObjectPoolManager.Instance.GetGameObject("Platform_Info_Building");
            if (go != null)
            {
                go.GetComponent<PlatformInfoBuilding>().OnUsed(this._regionInfo.transform.FindChild("Buildings"));
                this._regionInfoEntries.Add(go);
            }
            go = info.Unlocked ? ObjectPoolManager.Instance.GetGameObject("Platform_Ranking_Entry") : null;
            if (go == null)
                continue;
            PlatformRankingEntry entry = go.GetComponent<PlatformRankingEntry>();
            entry.Mine = true;
            entry.UserID = CoreManager.Instance.UserName;
            entry.Ranking = info.CurrentRanking - 1;
            entry.Score = info.ViewerRecord;
            entry.OnUsed(this._regionInfo.transform.FindChild("Ranking"));
            this._regionInfoEntries.Add(go);
        }
        this._regionInfo.SetActive(true);
        this.SendPlatformInfoOpen(true);
    }

    /// <summary>
    /// The region info's Close button: its buildings and ranking entries go back to their pools
    /// </summary>
    public void CloseRegionInfo()
    {
        this.ReturnRegionInfoEntries();
        this._regionInfo.SetActive(false);
        this.SendPlatformInfoOpen(false);
    }

    private void ReturnRegionInfoEntries()
    {
        foreach (GameObject go in this._regionInfoEntries)
            ObjectPoolManager.Instance.ReturnGameObject(go);
        this._regionInfoEntries.Clear();
    }

    private void SendPlatformInfoOpen(bool open)
    {
        EvntLobbyPlatformInfoOpen e = EventManager.Instance.GetEvent<EvntLobbyPlatformInfoOpen>();
        e.Open = open;
        EventManager.Instance.QueueEvent(e);
    }
}
