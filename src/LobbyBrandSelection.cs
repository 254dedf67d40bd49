/*
 * Fills the lobby's scrolling brand list with one pooled entry per brand from the core's brand
 * list. LoadEntries takes a Brand_Selection_Entry object from the pool for each brand, gives it
 * its index and brand data, activates it under the contents transform and positions it.
 * LoadBrandEntries restarts the base class's loading coroutine.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using GameDataEditor;

/// <summary>
/// class LobbyBrandSelection implementation.
/// </summary>
public class LobbyBrandSelection : ScrollSelection 
{
    #region Override methods
    // Virtual methods ==========================================
    protected override void LoadEntries()
    {
        if (null == _entries) {
            return;
        }

        List<GDEBrandData> lstBrand = CoreManager.Instance.Brands;
        if (null == lstBrand) {
            return;
        }

        // Positions come from the brand's index i. A brand whose pooled object is missing
        // therefore leaves a gap rather than shifting later entries up.
        for (int i = 0; i < lstBrand.Count; i++) {
            GameObject go = ObjectPoolManager.Instance.GetGameObject ("Brand_Selection_Entry");
            if (null == go) {
                continue;
            }

            var rttr = go.GetComponent<RectTransform> ();

            var entry = go.GetComponent<BrandSelectionEntry> ();
            if (null != entry) {
                // Index and BrandData are set before OnUsed because OnUsed reads BrandData to fill
                // the widgets.
                entry.Index = i;
                entry.BrandData = lstBrand [i];
                entry.OnUsed (_rttrContents);
            }

            if (null != rttr) {
                rttr.anchoredPosition = CalculateEntryPosition (i, 0);
                rttr.localScale = Vector3.one;
            }


            // Objects without a BrandSelectionEntry are still positioned and kept in the list.
            _entries.Add (go);
        }

        _initialEntryIndex = 0;
    }
    #endregion
    
    #region Public methods
    // Public methods ===========================================
    public void LoadBrandEntries()
    {
        // Stopping all coroutines first keeps a load that is already running on this component
        // from continuing alongside the new one.
        StopAllCoroutines();
        
        StartCoroutine(LoadEntriesProcess());
    }
    #endregion
}
