/*
 * Shows one brand as a pooled entry in a scrolling selection list. Awake caches the optional child
 * widgets by name. OnUsed fills them from BrandData and starts listening for acquired-vehicle
 * events, and OnReturnToObjectPool stops listening. While the entry is in use, an acquired vehicle
 * of the same brand refreshes its ready/total count. A click queues a brand-selection event
 * carrying this brand's key and icon index. BrandData must be set before OnUsed, because OnUsed
 * returns early when it is null.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using TMPro;

/// <summary>
/// class BrandSelectionEntry implementation.
/// </summary>
public class BrandSelectionEntry : SelectionEntry
                                 , IPointerDownHandler
                                 , IPointerClickHandler
{
    // Members ==================================================
        public GameDataEditor.GDEBrandData    BrandData = null;

        /// <summary>
        /// Turned on or off in OnUsed according to whether the core reports a new vehicle in this
        /// brand.
        /// </summary>
        GameObject                          _newIcon;
        /// <summary>
        /// Turned on or off in OnUsed according to whether a rental vehicle exists in this brand.
        /// </summary>
        GameObject                          _rentedKey;
        UnityEngine.UI.Image                _imgIcon;
        TextMeshProUGUI                     _txtName;
        TextMeshProUGUI                     _txtCount;
    
    #region Implementation of VSBehaviourObject
    // Virtual methods ==========================================
    protected override void Awake()
    {
        base.Awake();
        
        // Each child is optional. A missing one leaves its field null, and the matching step in
        // OnUsed or UpdateCountText is then skipped.
        var trsIcon = transform.FindChild("Icon");
        if (null != trsIcon)
        {
            _imgIcon = trsIcon.GetComponent<UnityEngine.UI.Image>();
        }

        var trsName = transform.FindChild("Name");
        if (null != trsName)
        {
            _txtName = trsName.GetComponent<TextMeshProUGUI>();
        }
        
        var trsCount = transform.FindChild("Count");
        if (null != trsCount)
        {
            _txtCount = trsCount.GetComponent<TextMeshProUGUI>();
        }
        
        var trsNewIcon = transform.FindChild("New Icon");
        if (null != trsNewIcon)
        {
            _newIcon = trsNewIcon.gameObject;
        }

        var trsRentedKey = transform.FindChild("Rented Key");
        if (null != trsRentedKey)
        {
            _rentedKey = trsRentedKey.gameObject;
        }
    }

    public override void OnUsed(Transform parent)
    {
        base.OnUsed (parent);

        // A null BrandData also skips the listener registration below, so such an entry never
        // reacts to acquired-vehicle events.
        if (null == BrandData) 
        {
            return;
        }
        
        // Set icon widget
        if (null != _imgIcon)
        {
            _imgIcon.sprite = ResourceManager.Instance.GetBrandIcon(BrandData.icon_index);
        }
        
        // Set name widget
        if (null != _txtName)
        {
            _txtName.SetText (BrandData.name);
        }

        if (null != _newIcon) 
        {
            var bNewBrand = CoreManager.Instance.IsExistBrandNewVehicle (BrandData.Key);
            _newIcon.SetActive (bNewBrand);
        }

        if (null != _rentedKey) 
        {
            var bKey = CoreManager.Instance.IsExistRentalVehicleInBrand (BrandData.Key);
            _rentedKey.SetActive (bKey);
        }
        
        UpdateCountText ();
        
        EventManager.Instance.AddListener<EvntLobbyAcquiredVehicle> (OnEvent);
    }

	public override void OnReturnToObjectPool ()
	{
		base.OnReturnToObjectPool ();
        
        // This pairs with the AddListener in OnUsed, so a pooled entry that is reused does not
        // keep a listener from its earlier use.
        EventManager.Instance.RemoveListener<EvntLobbyAcquiredVehicle> (OnEvent);
	}

    public override void OnSelected()
    {
        // Not used in this project.
    }
    
    public override void OnDeselected()
    {
        // Not used in this project.
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        // Not used in this project.
    }
    
    public void OnPointerClick(PointerEventData eventData)
    {
        // Nothing is queued if EventManager hands back no event. The selection carries no vehicle
        // key, only the brand key and icon index, and MenuMove is left false.
        EvntLobbySelectBrand e = EventManager.Instance.GetEvent<EvntLobbySelectBrand>();
        if (null != e)
        {
			e.MenuMove = false;
            e.DefaultSelection = true;
            e.SelectedVehicleKey = string.Empty;
            e.IconIndex = BrandData.icon_index;
            e.BrandKey = BrandData.Key;
            
            EventManager.Instance.QueueEvent (e);
        }
    }
    #endregion

    // Private methods ============================================
    private void UpdateCountText()
    {
        if (null == _txtCount)
        {
            return;
        }

        var sb = ResourceManager.Instance.StringBuilder;
        if (null == sb)
        {
            return;
        }

        var readyCount = 0;
        var totalCount = 0;

        // If the core cannot report progress for this brand, the previous count text stays as it
        // was.
        if (false == CoreManager.Instance.GetBrandProgress(BrandData.Key, out readyCount, out totalCount))
        {
            return;
        }

        // The StringBuilder is shared through ResourceManager, so it is cleared before use. For 3
        // ready of 10 the text becomes "3/10".
        sb.Length = 0;
        sb.AppendFormat ("{0}/{1}", readyCount, totalCount);
        _txtCount.SetText(sb.ToString());
    }

    private void OnEvent(EvntLobbyAcquiredVehicle e)
    {
        if (null == BrandData) 
        {
            return;
        }

        // Only acquisitions of this entry's own brand refresh the count.
        if (e.BrandKey.Equals (BrandData.Key)) 
        {
            UpdateCountText ();
        }
    }
}
