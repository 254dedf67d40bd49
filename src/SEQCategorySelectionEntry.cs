/*
 * Displays one studio equipment category as a selectable list entry. Awake caches the Icon, Name
 * and New Icon children, and OnUsed fills them from SEQType: the category sprite, a localized name
 * and a new-item badge. A click queues an EvntInputSelectSEQCategory event carrying SEQType.
 * OnModifyLocalization rebuilds the same name key to overwrite the current translation.
 */
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class SEQCategorySelectionEntry : SelectionEntry, IPointerDownHandler, IPointerClickHandler
{
    // =========================================================
    // public 변수
    // =========================================================

    [HideInInspector]
    public Common.StudioEquipmentType   SEQType;


    // =========================================================
    // private 변수
    // =========================================================

    GameObject                          _newIcon;
    /// <summary>
    /// These stay null when the matching child is not found, and every later use checks for null,
    /// so a missing child only skips that part of the display.
    /// </summary>
    Image                               _imgIcon;
    TMPro.TextMeshProUGUI               _txtName;


    // =========================================================
    // public 함수
    // =========================================================

    protected override void Awake()
    {
        base.Awake();

        // FindChild with a plain name looks among the direct children of this transform, so the
        // names must match the prefab exactly.
        Transform icon_trans = transform.FindChild("Icon");
        if(icon_trans != null)
        {
            _imgIcon = icon_trans.GetComponent<Image>();
        }

        Transform name_trans = transform.FindChild("Name");
        if(name_trans != null)
        {
            _txtName = name_trans.GetComponent<TMPro.TextMeshProUGUI>();
        }

        Transform new_icon_trans = transform.FindChild("New Icon");
        if(new_icon_trans != null)
        {
            _newIcon = new_icon_trans.gameObject;
        }
    }

    public override void OnUsed(Transform parent)
    {
        base.OnUsed(parent);

        // The builder comes from ResourceManager, and other code in this document uses it too, so
        // its Length is reset to 0 before each use to keep earlier text out of the key.
        StringBuilder strBuilder = ResourceManager.Instance.StringBuilder;

        // 아이콘 설정.
        if(_imgIcon != null)
        {
            _imgIcon.sprite = ResourceManager.Instance.GetSEQCategoryIcon(SEQType);
        }

        // 이름 설정.
        if(_txtName != null && strBuilder != null)
        {
            strBuilder.Length = 0;
            // The key comes from the lowercased enum name; for example, a value named Lighting
            // gives Common/seq_lighting. OnModifyLocalization builds the same key, so both places
            // must change together.
            strBuilder.AppendFormat("Common/seq_{0}", SEQType.ToString().ToLower());
            _txtName.SetText(I2.Loc.ScriptLocalization.Get(strBuilder.ToString()));
        }

        // New 아이콘 설정.
        if(_newIcon != null)
        {
            // The badge reflects CoreManager's answer at the time OnUsed runs and is not refreshed
            // later inside this class.
            _newIcon.SetActive(CoreManager.Instance.IsExistBrandNewSEQ(SEQType));
        }
    }

    public override void OnSelected()
    {
    }

    public override void OnDeselected()
    {
    }

    public void OnPointerDown(PointerEventData eventData)
    {
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // Selection is sent on click, not on press.
        SendSelectionEvent();
    }

    // =========================================================
    // private 함수
    // =========================================================

    void SendSelectionEvent()
    {
        // GetEvent supplies the event object to fill. When it returns null nothing is queued, and
        // the type is set before QueueEvent hands the event over.
        EvntInputSelectSEQCategory evnt = EventManager.Instance.GetEvent<EvntInputSelectSEQCategory>();
        if(evnt == null) { return; }

        evnt.Type = SEQType;
        EventManager.Instance.QueueEvent(evnt);
    }

    public void OnModifyLocalization()
    {
        // Acts only while a translation is already set, and replaces it with the localized
        // category name.
        if(string.IsNullOrEmpty(I2.Loc.Localize.MainTranslation)) { return; }

        StringBuilder strBuilder = ResourceManager.Instance.StringBuilder;
        if(strBuilder == null) { return; }

        strBuilder.Length = 0;
        strBuilder.AppendFormat("Common/seq_{0}", SEQType.ToString().ToLower());
        I2.Loc.Localize.MainTranslation = I2.Loc.ScriptLocalization.Get(strBuilder.ToString());
    }
}
