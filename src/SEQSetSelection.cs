/*
 * Builds a one-column list of pooled entries: either one row per equipment set or one row per
 * equipment category. LoadCategoryEntries stores the sort mode, swaps the sprites of the two sort
 * buttons and restarts the loading coroutine. LoadEntries reads _sortMode to decide which list to
 * build. Set rows come from CoreManager.SEQSetProperties with each set's owned flag, and category
 * rows come from each StudioEquipmentType except None.
 */
using UnityEngine;
using UnityEngine.UI;
using Common;

public class SEQSetSelection : ScrollSelection 
{
    public Sprite SetSelectedSprite;
    public Sprite SetNormalSprite;
    public Sprite CategorySelectedSprite;
    public Sprite CategoryNormalSprite;

    private Image _imgSortSet;
    private Image _imgSortCategory;
    private Button _btnSortSet;
    private Button _btnSortCategory;

    /// <summary>
    /// Chosen by LoadCategoryEntries and read by LoadEntries, so it must be set before the loading
    /// coroutine starts.
    /// </summary>
    private SEQSortMode _sortMode;

    protected override void Awake()
    {
        base.Awake();

        var set = transform.FindChild("Sorting/Set Button");
        if (set != null)
        {
            _imgSortSet = set.GetComponent<Image>();
            _btnSortSet = set.GetComponent<Button>();
        }

        var category = transform.FindChild("Sorting/Category Button");
        if (category != null)
        {
            _imgSortCategory = category.GetComponent<Image>();
            _btnSortCategory = category.GetComponent<Button>();
        }
    }

    protected override void LoadEntries()
    {
        if (_entries == null) { return; }

        switch(_sortMode)
        {
            case SEQSortMode.Set:
                var SEQSetProperties = CoreManager.Instance.SEQSetProperties;
                if (SEQSetProperties == null) { return; }

                // Only kept sets get a row number, so a skipped key leaves no gap: if the second
                // property is skipped, the third goes into row 1.
                int slot_index = 0;
                for (int i = 0; i < SEQSetProperties.Count; ++i)
                {
                    string set_key = SEQSetProperties[i].DataKey;
                    // The placeholder set key and empty keys get no row.
                    if (set_key.Equals("seqset_none") || string.IsNullOrEmpty(set_key)) { continue; }
                    // The set's owned flag becomes the entry's Active state, and
                    // SEQSetSelectionEntry greys out and ignores clicks on a row whose Active is
                    // false.
                    _entries.Add(CreateSetSelection(slot_index++, set_key, SEQSetProperties[i].Owned));
                }
                break;

            case SEQSortMode.Category:
                // Enum.GetValues returns the values sorted by their underlying numbers, and that
                // sets the order of the rows.
                var seqTypes = System.Enum.GetValues(typeof(StudioEquipmentType)) as StudioEquipmentType[];
                int count = 0;
                for (int i = 0; i < seqTypes.Length; ++i)
                {
                    var type = seqTypes[i];
                    if (type.Equals(StudioEquipmentType.None)) { continue; }

                    _entries.Add(CreateCategorySelection(count++, type));
                }
                break;
        }

        // In either mode, the first row is the initial selection.
        _initialEntryIndex = 0;
    }

    private GameObject CreateSetSelection(int slot_index, string data_key, bool active)
    {
        // pool
        GameObject go = ObjectPoolManager.Instance.GetGameObject("SEQ_Set_Selection_Entry");
        if (go == null) { return null; }

        RectTransform rt = go.GetComponent<RectTransform>();
        SEQSetSelectionEntry slot = go.GetComponent<SEQSetSelectionEntry>();
        if (slot != null)
        {
            // These fields are set before OnUsed, because SEQSetSelectionEntry.OnUsed reads
            // DataKey and Active to draw the row.
            slot.Index = slot_index;
            slot.DataKey = data_key;
            slot.Active = active;
            slot.OnUsed(_rttrContents);
        }

        if (rt != null)
        {
            // The column is always 0, so the list is a single column with one row per slot index.
            rt.anchoredPosition = CalculateEntryPosition(0, slot_index);
            rt.localScale = Vector3.one;
        }

        return go;
    }

    private GameObject CreateCategorySelection(int slot_index, StudioEquipmentType seq_type)
    {
        // pool
        GameObject go = ObjectPoolManager.Instance.GetGameObject("SEQ_Category_Selection_Entry");
        if (go == null) { return null; }

        RectTransform rt = go.GetComponent<RectTransform>();
        SEQCategorySelectionEntry slot = go.GetComponent<SEQCategorySelectionEntry>();
        if (slot != null)
        {
            slot.Index = slot_index;
            slot.SEQType = seq_type;
            slot.OnUsed(_rttrContents);
        }

        if (rt != null)
        {
            rt.anchoredPosition = CalculateEntryPosition(0, slot_index);
            rt.localScale = Vector3.one;
        }

        return go;
    }

    public void LoadCategoryEntries(SEQSortMode sort_mode)
    {
        _sortMode = sort_mode;

        switch(sort_mode)
        {
            case SEQSortMode.Set:
                if (_imgSortSet != null) { _imgSortSet.sprite = SetSelectedSprite; }
                // The button of the current mode is made non-interactable so it cannot reload the
                // same list; the other button stays clickable.
                if (_btnSortSet != null) { _btnSortSet.interactable = false; }
                if (_imgSortCategory != null) { _imgSortCategory.sprite = CategoryNormalSprite; }
                if (_btnSortCategory != null) { _btnSortCategory.interactable = true; }
                break;

            case SEQSortMode.Category:
                if (_imgSortCategory != null) { _imgSortCategory.sprite = CategorySelectedSprite; }
                if (_btnSortCategory != null) { _btnSortCategory.interactable = false; }
                if (_imgSortSet != null) { _imgSortSet.sprite = SetNormalSprite; }
                if (_btnSortSet != null) { _btnSortSet.interactable = true; }
                break;
        }

        // A load still running is stopped before the new one starts, so a quick switch of mode
        // never mixes two lists.
        StopAllCoroutines();
        StartCoroutine(LoadEntriesProcess());
    }
}
