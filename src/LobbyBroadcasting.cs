using UnityEngine;
using Common;

/// <summary>
/// The studio's lobby menu: the strip of sets or categories (SEQSetSelection) loads the equipment grid
/// (SEQSelection), and a chosen item is compared with the equipped one (SEQInformation).
/// </summary>
public class LobbyBroadcasting : LobbyMenu
{
    public SEQSortMode SortMode { get { return this._sortMode; } }

    private SEQSortMode _sortMode;
    private GameObject _panel;
    private SEQSetSelection _setSelection;
    private SEQSelection _seqSelection;
    private SEQInformation _information;

    void Awake()
    {
        this._panel = this.transform.FindChild("Panel").gameObject;
        this._setSelection = this.GetComponentInChildren<SEQSetSelection>(true);
        this._seqSelection = this.GetComponentInChildren<SEQSelection>(true);
        this._information = this.GetComponentInChildren<SEQInformation>(true);
        this._panel.SetActive(false);
    }

    void Start()
    {
        EventManager.Instance.AddListener<EvntInputSelectSEQSet>(this.OnEvent);
        EventManager.Instance.AddListener<EvntInputSelectSEQCategory>(this.OnEvent);
        EventManager.Instance.AddListener<EvntLobbyStudioSelectSEQ>(this.OnEvent);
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
}
