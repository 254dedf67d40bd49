/*
 * One row in the set list: OnUsed looks up the set by DataKey, keeps its id, and fills the name,
 * icon, new marker and, from Active, the disable cover. Clicks on an active row queue
 * EvntInputSelectSEQSet carrying that id.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Text;

public class SEQSetSelectionEntry : SelectionEntry, UnityEngine.EventSystems.IPointerDownHandler, UnityEngine.EventSystems.IPointerClickHandler
{
    /// <summary>
    /// Both are assigned by SEQSetSelection before it calls OnUsed.
    /// </summary>
    [HideInInspector]
    public string DataKey;
    [HideInInspector]
    public bool Active;

    private GameObject _disableCover;
    private GameObject _newIcon;
    private Image _imgIcon;
    private TMPro.TextMeshProUGUI _txtName;

    /// <summary>
    /// Id of the set found in OnUsed, sent with the selection event.
    /// </summary>
    private int _setID;

    protected override void Awake()
    {
        base.Awake();

        Transform icon = transform.FindChild("Icon");
        if (icon != null)
        {
            _imgIcon = icon.GetComponent<Image>();
        }

        var name = transform.FindChild("Name");
        if (name != null)
        {
            _txtName = name.GetComponent<TMPro.TextMeshProUGUI>();
        }

        var newIcon = transform.FindChild("New Icon");
        if (newIcon != null)
        {
            _newIcon = newIcon.gameObject;
        }

        var disableCover = transform.FindChild("Disable Cover");
        if (disableCover != null)
        {
            _disableCover = disableCover.gameObject;
        }
    }

    public override void OnUsed(Transform parent)
    {
        base.OnUsed(parent);

        var sb = ResourceManager.Instance.StringBuilder;

        var setdata = CoreManager.Instance.GetSEQSetData(DataKey);
        // If the lookup fails, the method returns before touching _setID or any visual, so they
        // keep whatever they held before.
        if (setdata == null || string.IsNullOrEmpty(setdata.Key)) { return; }
        _setID = setdata.id;

        if (_txtName != null && sb != null)
        {
            sb.Length = 0;
            // The {0} format only copies the translated name into the builder.
            sb.AppendFormat("{0}", I2.Loc.ScriptLocalization.Get(setdata.name));
            _txtName.SetText(sb.ToString());
        }

        if (_imgIcon != null)
        {
            _imgIcon.sprite = ResourceManager.Instance.GetSEQSetIcon(setdata.icon_index);
        }

        // new SEQ icon
        if (_newIcon != null) { _newIcon.SetActive(CoreManager.Instance.IsExistBrandNewSEQ(_setID)); }

        // The cover shows for sets whose Active flag is false, and such rows also ignore clicks.
        if (_disableCover != null) { _disableCover.SetActive(!Active); }
    }

    public override void OnSelected()
    {

    }

    public override void OnDeselected()
    {

    }

    public void OnPointerDown(UnityEngine.EventSystems.PointerEventData eventData)
    {
       
    }

    public void OnPointerClick(UnityEngine.EventSystems.PointerEventData eventData)
    {
        // An inactive set sends nothing.
        if(Active)
        {
            SendSelectionEvent();
        }
    }

    /// <summary>
    /// Send select seq event
    /// </summary>
    private void SendSelectionEvent()
    {
        var evnt = EventManager.Instance.GetEvent<EvntInputSelectSEQSet>();
        if (evnt == null) { return; }

        // The id comes from the last successful lookup in OnUsed.
        evnt.SetID = _setID;
        EventManager.Instance.QueueEvent(evnt);
    }

    #region Unity_Editor
    public void OnModifyLocalization()
    {
        // Editor hook: a previewed translation is replaced with the set's translated name, the
        // same text OnUsed shows.
        if (string.IsNullOrEmpty(I2.Loc.Localize.MainTranslation)) { return; }

        var sb = ResourceManager.Instance.StringBuilder;
        if (sb == null) { return; }

        var setdata = CoreManager.Instance.GetSEQSetData(DataKey);
        if (setdata == null || string.IsNullOrEmpty(setdata.Key)) { return; }

        sb.Length = 0;
        sb.AppendFormat("{0}", I2.Loc.ScriptLocalization.Get(setdata.name));
        I2.Loc.Localize.MainTranslation = sb.ToString();
    }
    #endregion
}
