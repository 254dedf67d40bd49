/*
 * One tile in the equipment grid, filled by SEQSelection.LoadEntries through SEQData and OnUsed.
 * UpdateInformations reads the owned, activated and new state from CoreManager and sets the icon,
 * the rarity bar, the price or owned label, the ability markers and the equipped cover. A click
 * only queues EvntInputSelectSEQ with this tile's Index and data; the selection itself happens in
 * SEQSelection.OnEvent. Each tile also listens for EvntLobbyStudioActivateSEQ, so its equipped
 * cover follows activation changes without a reload.
 */
using UnityEngine;
using System.Text;
using UnityEngine.UI;
using Common;

public class SEQSelectionEntry : SelectionEntry, UnityEngine.EventSystems.IPointerDownHandler, UnityEngine.EventSystems.IPointerClickHandler
{
    /// <summary>
    /// Set by SEQSelection before OnUsed, which needs it to draw the tile.
    /// </summary>
    [HideInInspector]
    public GameDataEditor.GDEStudioEquipmentData SEQData;

    /// <summary>
    /// Child objects found by name in Awake; any of them may be absent, and each use checks for
    /// null.
    /// </summary>
    private GameObject _equippedCover;
    private GameObject _newIcon;
    private GameObject _ability1;
    private GameObject _ability2;

    private Image _imgIcon;
    private Image _imgRarity;
    private TMPro.TextMeshProUGUI _txtPrice;

    protected override void Awake()
    {
        base.Awake();

        var equiped = transform.FindChild("Equipped Cover");
        if (equiped != null)
        {
            _equippedCover = equiped.gameObject;
        }

        var icon = transform.FindChild("Icon");
        if (icon != null)
        {
            _imgIcon = icon.GetComponent<Image>();
        }

        var rarity = transform.FindChild("Rarity");
        if (rarity != null)
        {
            _imgRarity = rarity.GetComponent<Image>();
        }

        var price = transform.FindChild("Price");
        if (price != null)
        {
            _txtPrice = price.GetComponent<TMPro.TextMeshProUGUI>();
        }

        var ability1 = transform.FindChild("Ability 1");
        if (ability1 != null)
        {
            _ability1 = ability1.gameObject;
        }

        var ability2 = transform.FindChild("Ability 2");
        if (ability2 != null)
        {
            _ability2 = ability2.gameObject;
        }

        var new_icon = transform.FindChild("New Icon");
        if (new_icon != null)
        {
            _newIcon = new_icon.gameObject;
        }
    }

    private void Start()
    {
        EventManager.Instance.AddListener<EvntLobbyStudioActivateSEQ>(OnEvent);
    }

    public override void OnUsed(Transform parent)
    {
        // The base setup runs first, then the tile is redrawn for its new SEQData, since an object
        // from the pool may still show the item it held before.
        base.OnUsed(parent);
        UpdateInformations();
    }

    public override void OnSelected()
    {
        // delete newicon
        if (_newIcon != null && _newIcon.activeInHierarchy)
        {
            var seq_type = GameLogicUtility.ConvertToSEQType(SEQData.category);
            CoreManager.Instance.RequestMarkSEQTouched(seq_type, SEQData.Key);
        }

        if (_newIcon != null) { _newIcon.SetActive(false); }
    }

    public override void OnDeselected()
    {
    }

    public void OnPointerDown(UnityEngine.EventSystems.PointerEventData eventData)
    {
    }

    public void OnPointerClick(UnityEngine.EventSystems.PointerEventData eventData)
    {
        // Clicking does not select the tile directly; SEQSelection.OnEvent selects by the Index
        // sent with the event.
        SendSelectionEvent();
    }

    private void UpdateInformations()
    {
        if (SEQData == null || string.IsNullOrEmpty(SEQData.Key)) { return; }

        var sb = ResourceManager.Instance.StringBuilder;

        var seq_type = GameLogicUtility.ConvertToSEQType(SEQData.category);
        var seq_rarity = GameLogicUtility.ConvertToRarity(SEQData.rarity);
        // The owned and active state is read from CoreManager on every redraw, not stored on the
        // tile.
        bool bOwned = CoreManager.Instance.IsOwnedSEQ(seq_type, SEQData.Key);
        bool bActive = CoreManager.Instance.IsActivatedSingleSEQ(seq_type, SEQData.Key);

        if (_equippedCover != null) { _equippedCover.SetActive(bActive); }

        // icon
        if (_imgIcon != null)
        {
            _imgIcon.sprite = ResourceManager.Instance.GetSEQIcon(seq_type, SEQData.icon_index);
        }

        // price
        if (_txtPrice != null)
        {
            if (bOwned)
            {
                _txtPrice.SetText(I2.Loc.ScriptLocalization.Get("Common/owned"));
            }
            else if (sb != null)
            {
                sb.Length = 0;
                // N0 rounds to a whole number and adds the group separators of the current
                // culture, so a price of 12500 shows as 12,500 after the sprite tag under an
                // English culture.
                sb.AppendFormat("<size=+5><sprite=1></size> {0:N0}", SEQData.price);
                _txtPrice.SetText(sb.ToString());
            }
        }

        // abilities
        if (_ability1 != null) { _ability1.SetActive(SEQData.ability_1_key > 0 ? true : false); }
        // An ability marker shows only when its key is above zero; a key of 0 hides it.
        if (_ability2 != null) { _ability2.SetActive(SEQData.ability_2_key > 0 ? true : false); }

        // rarity image
        if (_imgRarity != null) { _imgRarity.sprite = ResourceManager.Instance.GetSEQEntryRarityBar(seq_rarity); }

        // new icon
        if (_newIcon != null) { _newIcon.SetActive(CoreManager.Instance.IsBrandNewSEQ(seq_type, SEQData.Key)); }
    }

    /// <summary>
    /// Send select seq event
    /// </summary>
    private void SendSelectionEvent()
    {
        // Index and SEQData are copied into the event object before it is queued.
        var evnt = EventManager.Instance.GetEvent<EvntInputSelectSEQ>();
        if (evnt == null) { return; }

        evnt.Index = Index;
        evnt.Data = SEQData;
        EventManager.Instance.QueueEvent(evnt);
    }


    /// <summary>
    /// Message receiver
    /// </summary>
    private void OnEvent(EvntLobbyStudioActivateSEQ e)
    {
        // invalid
        if (e.Data == null || string.IsNullOrEmpty(e.Data.Key)) { return; }
        // Both keys must be present before they are compared; an incomplete event or an empty tile
        // is ignored.
        if (SEQData == null || string.IsNullOrEmpty(SEQData.Key)) { return; }

        // same one
        if (SEQData.Key.Equals(e.Data.Key))
        {
            // The activated item itself is fully redrawn, which turns its equipped cover on from
            // CoreManager's state.
            UpdateInformations();
        }
        else
        {
            // Another item of the same category was activated, so this tile drops its cover, which
            // leaves one visible equipped cover per category; tiles of other categories stay as
            // they are.
            if (SEQData.category.Equals(e.Data.category) && _equippedCover != null && _equippedCover.activeSelf)
            {
                _equippedCover.SetActive(false);
            }
        }
    }


    #region Unity_Editor
    public void OnModifyLocalization()
    {
        // Editor hook: a previewed translation is replaced with this tile's owned label or price
        // text, in the same format UpdateInformations uses.
        if (string.IsNullOrEmpty(I2.Loc.Localize.MainTranslation)) { return; }
        if (SEQData == null) { return; }

        var seq_type = GameLogicUtility.ConvertToSEQType(SEQData.category);
        bool bOwned = CoreManager.Instance.IsOwnedSEQ(seq_type, SEQData.Key);
        if (bOwned)
        {
            I2.Loc.Localize.MainTranslation = I2.Loc.ScriptLocalization.Get("Common/owned");
        }
        else
        {
            var sb = ResourceManager.Instance.StringBuilder;
            if (sb != null)
            {
                sb.Length = 0;
                sb.AppendFormat("<size=+5><sprite=1></size> {0:N0}", SEQData.price);
                I2.Loc.Localize.MainTranslation = sb.ToString();
            }
        }
    }
    #endregion
}
