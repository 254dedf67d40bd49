using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// A scrolling list of pooled SelectionEntry objects under "Selection/Contents", laid out by column and row from
/// the top left; one entry at a time is selected.
/// </summary>
public abstract class ScrollSelection : MonoBehaviour
{
    public Vector2 PaddingLT;
    public Vector2 PaddingRB;
    public Vector2 Offset;
    public Vector2 SelectionOffset;

    protected List<GameObject> _entries;
    protected RectTransform _rttrSelection;
    protected RectTransform _rttrContents;
    protected int _initialEntryIndex;

    private SelectionEntry _selectedEntry;

    protected virtual void Awake()
    {
        this._entries = new List<GameObject>();
        this._rttrSelection = this.transform.FindChild("Selection") as RectTransform;
        this._rttrContents = this.transform.FindChild("Selection/Contents") as RectTransform;
    }

    /// <summary>
    /// Takes the entries from the pool into _entries and sets _initialEntryIndex (-1: none selected)
    /// </summary>
    protected abstract void LoadEntries();

    /// <summary>
    /// Sizes the contents to hold every entry with the paddings, and puts it at SelectionOffset
    /// </summary>
    protected virtual void CalculateContentsSizeAndPosition()
    {
        if (this._rttrContents == null)
            return;

        Vector2 size = Vector2.zero;
        foreach (GameObject go in this._entries)
        {
            RectTransform rttr = go != null ? go.GetComponent<RectTransform>() : null;
            if (rttr == null)
                continue;
            size.x = Mathf.Max(size.x, rttr.anchoredPosition.x + this.Offset.x + this.PaddingRB.x);
            size.y = Mathf.Max(size.y, -rttr.anchoredPosition.y + this.Offset.y + this.PaddingRB.y);
        }
        this._rttrContents.sizeDelta = size;
        this._rttrContents.anchoredPosition = this.SelectionOffset;
    }

    /// <summary>
    /// The place of the entry in column col and row row
    /// </summary>
    protected Vector2 CalculateEntryPosition(int col, int row)
    {
        return new Vector2(this.PaddingLT.x + col * this.Offset.x, -(this.PaddingLT.y + row * this.Offset.y));
    }

    /// <summary>
    /// Returns the old entries to the pool, then loads, lays out and selects the new ones
    /// </summary>
    protected IEnumerator LoadEntriesProcess()
    {
        foreach (GameObject go in this._entries)
            ObjectPoolManager.Instance.ReturnGameObject(go);
        this._entries.Clear();
        this._selectedEntry = null;
        yield return null;

        this.LoadEntries();
        this.CalculateContentsSizeAndPosition();
        if (this._initialEntryIndex >= 0)
            this.SelectEntry(this._initialEntryIndex);
    }

    /// <summary>
    /// Selects the entry of that Index and deselects the one before; no entry of that Index changes nothing
    /// </summary>
    public void SelectEntry(int index)
    {
        foreach (GameObject go in this._entries)
        {
            SelectionEntry entry = go != null ? go.GetComponent<SelectionEntry>() : null;
            if (entry == null || entry.Index != index)
                continue;

            if (this._selectedEntry != null)
                this._selectedEntry.OnDeselected();
            this._selectedEntry = entry;
            entry.OnSelected();
            return;
        }
    }
}
