/*
 * Fills the base scroll list with one pooled entry per in-app product of the chosen category.
 * LoadShopEntries stores the category and restarts the base LoadEntriesProcess coroutine; this
 * class's LoadEntries override reads that category to rebuild the entries.
 */
using UnityEngine;
using System.Collections.Generic;

using Common;

public class LobbyShopSelection : ScrollSelection
{
	private ShopCategory _category;

    private List<GameDataEditor.GDEInAppPurchaseData> _iaps;

	#region Unity Callbacks

	protected override void Awake()
	{
		base.Awake();

        _iaps = new List<GameDataEditor.GDEInAppPurchaseData>();
	}

	#endregion

	#region Control Methods
    
	/// <summary>
	/// _iaps is cleared and refilled through the ref call, and a false return adds no entries.
	/// Positions and Index use the list index i, so skipped products leave gaps.
	/// </summary>
	protected override void LoadEntries()
	{
		if (_entries == null)
		{
			return;
		}

        if (_iaps == null)
        {
            return;
        }

        _iaps.Clear();
        
        if (!IAPManager.Instance.GetIAPList(_category, ref _iaps))
		{
			return;
		}
        
        for (int i = 0; i < _iaps.Count; ++i)
        {
			GameDataEditor.GDEInAppPurchaseData iap = _iaps[i];
			if (iap == null || string.IsNullOrEmpty(iap.Key))
			{
				continue;
			}

			GameObject selection_game_object = ObjectPoolManager.Instance.GetGameObject("Shop_Selection_Entry");
            if (selection_game_object == null)
            {
                continue;
            }

            RectTransform rttr = selection_game_object.GetComponent<RectTransform>();

            ShopSelectionEntry entry = selection_game_object.GetComponent<ShopSelectionEntry>();
            if (entry != null)
            {
                entry.Index = i;
                entry.IAPData = iap;
                entry.OnUsed(_rttrContents);
            }

            if (rttr != null)
            {
                rttr.anchoredPosition = CalculateEntryPosition(i, 0);
                rttr.localScale = Vector3.one;
            }

            _entries.Add(selection_game_object);
        }

        // Scrolling starts from the first entry after each load.
        _initialEntryIndex = 0;
    }

	
	public void LoadShopEntries(ShopCategory category)
	{
		_category = category;

        // Stops any unfinished earlier load, such as one for the previous tab, before starting the
        // new one.
        StopAllCoroutines();
        StartCoroutine(LoadEntriesProcess());
    }

	#endregion
    
}
