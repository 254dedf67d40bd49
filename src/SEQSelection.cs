/*
 * Shows the studio equipment of one set, or the owned equipment of one category, as a grid of
 * pooled SEQSelectionEntry objects and passes on the player's pick. LoadSetSEQEntries and
 * LoadCategorySEQEntries resize the panel, refill _dataCache from CoreManager, restart the loading
 * coroutine and set the breadcrumb text. LoadEntries lays the cached items out row by row, and
 * CalculateContentsSizeAndPosition sizes the scroll content to fit them. A click on an entry
 * queues EvntInputSelectSEQ, which OnEvent turns into a selection here and an
 * EvntLobbyStudioSelectSEQ for the lobby. _setName keeps the localization key of the current
 * heading so the editor hook can rebuild it.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;
using Common;

public class SEQSelection : ScrollSelection
{
    /// <summary>
    /// Number of entries per grid row; LoadEntries starts a new row when its column counter reaches
    /// this value, and a value of zero or less makes CalculateContentsSizeAndPosition return
    /// without resizing.
    /// </summary>
    public int ColsCount;
    /// <summary>
    /// Panel heights for set mode and category mode; the scroll area inside is made 20 units
    /// shorter, and never below zero.
    /// </summary>
    public float SetSelectionHeight;
    public float CategorySelectionHeight;

    private GameObject _setAbilities;
    private RectTransform _rttrSelectionBack;
    private TMPro.TextMeshProUGUI _txtNavigation;

    /// <summary>
    /// Data for the entries on display, filled in place by the CoreManager lookups and read by
    /// LoadEntries; it is created in Awake, so a load before Awake returns early.
    /// </summary>
    private List<GameDataEditor.GDEStudioEquipmentData> _dataCache;
    private string _setName;

    protected override void Awake()
    {
        base.Awake();

        _dataCache = new List<GameDataEditor.GDEStudioEquipmentData>();

        // Each child is optional; a missing one leaves its field null, and every later use checks
        // for that.
        var txt_navi = transform.FindChild("Navigation/Text");
        if (txt_navi != null)
        {
            _txtNavigation = txt_navi.GetComponent<TMPro.TextMeshProUGUI>();
        }
        var set_abilities = transform.FindChild("Set Abilities");
        if (set_abilities != null)
        {
            _setAbilities = set_abilities.gameObject;
        }
        var inner_background = transform.FindChild("Backgrounds/Selection");
        if (inner_background != null)
        {
            _rttrSelectionBack = inner_background as RectTransform;
        }
    }

    private void Start()
    {
        // Listens for clicks queued by SEQSelectionEntry; OnDestroy removes the listener, checking
        // first because the manager may already be gone.
        EventManager.Instance.AddListener<EvntInputSelectSEQ>(OnEvent);
    }

    private void OnDestroy()
    {
        if (EventManager.Instance != null)
        {
            EventManager.Instance.RemoveListener<EvntInputSelectSEQ>(OnEvent);
        }
    }

    protected override void LoadEntries()
    {
        if (_entries == null) { return; }
        if (_dataCache.Count <= 0) { return; }

        // -1 means no item matches the active item of its category; only the first match is kept.
        _initialEntryIndex = -1;
        int col_count = 0, row_count = 0;

        for (int i = 0; i < _dataCache.Count; ++i)
        {
            // Items with no key, or with no pooled object, are skipped without advancing
            // col_count, so the grid has no gaps; with ColsCount 3, kept items land at (0,0),
            // (1,0), (2,0), then (0,1).
            var data = _dataCache[i];
            if (data == null || string.IsNullOrEmpty(data.Key)) { continue; }

            // pool
            GameObject go = ObjectPoolManager.Instance.GetGameObject("SEQ_Selection_Entry");
            if (go == null) { continue; }

            RectTransform rt = go.GetComponent<RectTransform>();
            SEQSelectionEntry slot = go.GetComponent<SEQSelectionEntry>();
            if (slot != null)
            {
                // Index is the position in _dataCache, counting skipped items; it returns through
                // EvntInputSelectSEQ into SelectEntry.
                slot.Index = i;
                slot.SEQData = data;
                slot.OnUsed(_rttrContents);
            }

            if (rt != null)
            {
                rt.anchoredPosition = CalculateEntryPosition(col_count, row_count);
                rt.localScale = Vector3.one;
            }

            // for pre-selected entry
            var sequip_type = GameLogicUtility.ConvertToSEQType(data.category);
            var active_key = CoreManager.Instance.GetActiveSingleSEQ(sequip_type);
            if (_initialEntryIndex == -1 && active_key.Equals(data.Key))
            {
                _initialEntryIndex = i;
            }
            _entries.Add(go);

            col_count++;
            if (col_count >= ColsCount)
            {
                col_count = 0;
                row_count++;
            }
        }
    }

    protected override void CalculateContentsSizeAndPosition()
    {
        if (_rttrSelection == null) { return; }
        if (_rttrContents == null) { return; }

        if (_entries == null) { return; }
        if (ColsCount <= 0) { return; }

        // Rows round up: 7 entries with ColsCount 3 give 3 rows.
        int row_count = Mathf.CeilToInt((float)_entries.Count / (float)ColsCount);

        Vector2 sz_contents = _rttrContents.sizeDelta;
        sz_contents.x += Mathf.Abs(PaddingLT.x) + Mathf.Abs(PaddingRB.x);
        sz_contents.y += Mathf.Abs(PaddingLT.y) + Mathf.Abs(PaddingRB.y);

        // The size comes from the grid alone: with Offset (200,150) and paddings of 10 on each
        // side, 3 columns and 3 rows give 620 by 470.
        sz_contents.x = (ColsCount * Offset.x) + PaddingLT.x + PaddingRB.x;
        sz_contents.y = (row_count * Offset.y) + PaddingLT.y + PaddingRB.y;
        _rttrContents.sizeDelta = sz_contents;
        _rttrContents.anchoredPosition = SelectionOffset;
    }

    public void LoadSetSEQEntries(int set_id)
    {
        if (_dataCache == null) { return; }

        // abilities
        if (_setAbilities != null) { _setAbilities.SetActive(false); }

        // update background, selection size
        if (_rttrSelectionBack != null)
        {
            // Only the height changes; the width set in the scene is kept.
            var oldvec = _rttrSelectionBack.sizeDelta;
            _rttrSelectionBack.sizeDelta = new Vector2(oldvec.x, SetSelectionHeight);
        }

        if (_rttrSelection != null)
        {
            var oldvec = _rttrSelection.sizeDelta;
            // The scroll area stays 20 units shorter than the background: a SetSelectionHeight of
            // 600 gives 580, and any value under 20 gives 0.
            var setHeight = Mathf.Max(0, (SetSelectionHeight - 20));
            _rttrSelection.sizeDelta = new Vector2(oldvec.x, setHeight);
        }

        // The coroutine restarts only when the lookup reports success; StopAllCoroutines first
        // halts a load still running, so two loads never overlap.
        if (CoreManager.Instance.GetAllSEQDataBySetID(set_id, ref _dataCache))
        {
            StopAllCoroutines();
            StartCoroutine(LoadEntriesProcess());
        }

        var setdata = CoreManager.Instance.GetSEQSetDataBySetID(set_id);
        if (setdata != null)
        {
            // The heading shows the translated name, while _setName keeps the untranslated key for
            // OnModifyLocalization.
            UpdateNavigationText(I2.Loc.ScriptLocalization.Get(setdata.name));
            _setName = setdata.name;
        }
    }

    public void LoadCategorySEQEntries(StudioEquipmentType seq_type)
    {
        if (_dataCache == null) { return; }

        // abilities
        if (_setAbilities != null) { _setAbilities.SetActive(false); }

        // update background, selection size
        if (_rttrSelectionBack != null)
        {
            var oldvec = _rttrSelectionBack.sizeDelta;
            _rttrSelectionBack.sizeDelta = new Vector2(oldvec.x, CategorySelectionHeight);
        }

        if (_rttrSelection != null)
        {
            var oldvec = _rttrSelection.sizeDelta;
            var setHeight = Mathf.Max(0, (CategorySelectionHeight - 20));
            _rttrSelection.sizeDelta = new Vector2(oldvec.x, setHeight);
        }

        if (CoreManager.Instance.GetOwnedSEQDataByCategory(seq_type, ref _dataCache))
        {
            StopAllCoroutines();
            StartCoroutine(LoadEntriesProcess());
        }

        var sb = ResourceManager.Instance.StringBuilder;
        if (sb != null)
        {
            sb.Length = 0;
            // The key uses the lowercased enum member name, so renaming a StudioEquipmentType
            // member changes which entry is read; both the _setName copy and the argument string
            // are taken before UpdateNavigationText clears the builder.
            sb.AppendFormat("Common/seq_{0}", seq_type.ToString().ToLower());
            _setName = sb.ToString();
            UpdateNavigationText(I2.Loc.ScriptLocalization.Get(sb.ToString()));
        }
    }

    private void UpdateNavigationText(string current)
    {
        if (_txtNavigation == null) { return; }

        var sb = ResourceManager.Instance.StringBuilder;
        if (sb == null) { return; }

        // The builder comes from ResourceManager and may be shared, so it is cleared before use
        // and read out with ToString straight away.
        sb.Length = 0;
        sb.AppendFormat("Home > {0}", current);
        _txtNavigation.SetText(sb.ToString());
    }

    /// <summary>
    /// Send select seq event
    /// </summary>
    private void SendSEQSelectionEvent(GameDataEditor.GDEStudioEquipmentData data)
    {
        // If EventManager gives no event object, the pick is not passed on.
        var evnt = EventManager.Instance.GetEvent<EvntLobbyStudioSelectSEQ>();
        if (evnt == null) { return; }

        evnt.Data = data;
        EventManager.Instance.QueueEvent(evnt);
    }

    /// <summary>
    /// Message receiver
    /// </summary>
    private void OnEvent(EvntInputSelectSEQ e)
    {
        // Highlights the clicked entry here first, then tells the lobby which item was picked.
        SelectEntry(e.Index);
        SendSEQSelectionEvent(e.Data);
    }

    #region Unity_Editor
    public void OnModifyLocalization()
    {
        // Editor hook: when a translation is being previewed, it is replaced with the breadcrumb
        // for the current heading; nothing happens before a set or category has been loaded.
        if (string.IsNullOrEmpty(I2.Loc.Localize.MainTranslation)) { return; }
        if (string.IsNullOrEmpty(_setName)) { return; }

        var sb = ResourceManager.Instance.StringBuilder;
        if (sb == null) { return; }

        sb.Length = 0;
        sb.AppendFormat("Home > {0}", I2.Loc.ScriptLocalization.Get(_setName));
        I2.Loc.Localize.MainTranslation = sb.ToString();
    }
    #endregion
}
