/*
 * Shows a comparison panel between the equipped studio equipment item and a selected one, with the
 * stat change the swap would cause and a purchase or equip button. Awake resolves every widget
 * once from fixed child paths. ShowPanel stores both records and redraws the navigation text, both
 * item sides, the result lines and the buttons, all of which read the two stored fields. The
 * result lines come from a four-slot cache that sums the selected item's abilities and subtracts
 * the equipped item's ones, one slot per stat type. When an EvntLobbyStudioActivateSEQ event
 * arrives, a coroutine makes the event's record the equipped one, clears the selection, triggers
 * the Equip animation and redraws after 0.1 seconds.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A child path that is not found leaves its field null, and each method checks before use, so
/// renaming a child in the hierarchy quietly disables that part of the display instead of throwing.
/// </summary>
public class SEQInformation : MonoBehaviour
{
    // =========================================================
    // private 변수
    // =========================================================

    GameObject                      _selectedPanel;
    GameObject                      _purchaseButton;
    GameObject                      _equipButton;
    GameObject                      _arrow;

    /// <summary>
    /// Thumbnail markers for the first and second ability of each side. Each one is active only
    /// when that item's ability key is above zero.
    /// </summary>
    GameObject                      _currentThumbAbility1;
    GameObject                      _currentThumbAbility2;
    GameObject                      _selectedThumbAbility1;
    GameObject                      _selectedThumbAbility2;

    Animator                        _animatorBody;

    Image                           _imgCurrentIcon;
    Image                           _imgSelectedIcon;

    Image                           _imgCurrentRarityBar;
    Image                           _imgCurrentRarityBadge;

    Image                           _imgSelectedRarityBar;
    Image                           _imgSelectedRarityBadge;

    Button                          _btnPurchase;
    Button                          _btnEquip;

    /// <summary>
    /// Shows a Home &gt; group &gt; item breadcrumb built by MakeNavigationText.
    /// </summary>
    TMPro.TextMeshProUGUI           _txtNavigation;
    TMPro.TextMeshProUGUI           _txtCurrentName;
    TMPro.TextMeshProUGUI           _txtCurrentAbility1;
    TMPro.TextMeshProUGUI           _txtCurrentAbility2;
    TMPro.TextMeshProUGUI           _txtSelectedName;
    TMPro.TextMeshProUGUI           _txtSelectedAbility1;
    TMPro.TextMeshProUGUI           _txtSelectedAbility2;
    /// <summary>
    /// The four result lines map one-to-one to _resultCache slots 0 through 3.
    /// </summary>
    TMPro.TextMeshProUGUI           _txtResultAbility1;
    TMPro.TextMeshProUGUI           _txtResultAbility2;
    TMPro.TextMeshProUGUI           _txtResultAbility3;
    TMPro.TextMeshProUGUI           _txtResultAbility4;
    TMPro.TextMeshProUGUI           _txtPurchaseButtonPrice;

    /// <summary>
    /// _currentData is the equipped item and _selectedData is the one being previewed. Either may
    /// be null. When both have the same Key, the selected panel, arrow and result lines are hidden.
    /// </summary>
    GameDataEditor.GDEStudioEquipmentData   _currentData;
    GameDataEditor.GDEStudioEquipmentData   _selectedData;

    /// <summary>
    /// Found in a parent during Awake. Its SortMode decides the middle part of the navigation text,
    /// and when it is missing the navigation text is empty.
    /// </summary>
    LobbyBroadcasting               _ctrlStudio;

    /// <summary>
    /// Refilled with four None slots by ResetResultCache before each result computation, so indexes
    /// 0 to 3 are always valid while results are being summed.
    /// </summary>
    List<ResultEntry>               _resultCache;


    // =========================================================
    // private 구조체 & 클래스
    // =========================================================

    struct ResultEntry
    {
        /// <summary>
        /// Type None marks an unused slot. Value collects the selected amounts minus the equipped
        /// amounts for that stat.
        /// </summary>
        public Common.UserStatusType    Type;
        public float                    Value;

        public ResultEntry(Common.UserStatusType type, float value)
        {
            Type = type;
            Value = value;
        }
    }


    // =========================================================
    // MonoBehaviour 함수
    // =========================================================

    void Awake()
    {
        // The capacity of 4 matches the four result lines and the four ability sources, two per
        // item, so distinct stats can never need more slots.
        _resultCache = new List<ResultEntry>(4);

        _ctrlStudio = GetComponentInParent<LobbyBroadcasting>();

        // Paths containing slashes walk down the hierarchy from this transform, for example
        // Navigation, then its child Text.
        Transform navi_text_trans = transform.FindChild("Navigation/Text");
        if(navi_text_trans != null)
        {
            _txtNavigation = navi_text_trans.GetComponent<TMPro.TextMeshProUGUI>();
        }

        Transform arrow_trans = transform.FindChild("Body/Arrow");
        if(arrow_trans != null)
        {
            _arrow = arrow_trans.gameObject;
        }

        Transform body_trans = transform.FindChild("Body");
        if(body_trans != null)
        {
            _animatorBody = body_trans.GetComponent<Animator>();
        }

        Transform current_icon_trans = transform.FindChild("Body/Current/Thumb/Icon");
        if(current_icon_trans != null)
        {
            _imgCurrentIcon = current_icon_trans.GetComponent<Image>();
        }

        Transform current_rarity_bar_trans = transform.FindChild("Body/Current/Thumb/Rarity");
        if(current_rarity_bar_trans != null)
        {
            _imgCurrentRarityBar = current_rarity_bar_trans.GetComponent<Image>();
        }

        Transform current_thumb_ability_1_trans = transform.FindChild("Body/Current/Thumb/Ability 1");
        if(current_thumb_ability_1_trans != null)
        {
            _currentThumbAbility1 = current_thumb_ability_1_trans.gameObject;
        }

        Transform current_thumb_ability_2_trans = transform.FindChild("Body/Current/Thumb/Ability 2");
        if(current_thumb_ability_2_trans != null)
        {
            _currentThumbAbility2 = current_thumb_ability_2_trans.gameObject;
        }

        Transform current_name_trans = transform.FindChild("Body/Current/Name");
        if(current_name_trans != null)
        {
            _txtCurrentName = current_name_trans.GetComponent<TMPro.TextMeshProUGUI>();
        }

        Transform current_ability_1_trans = transform.FindChild("Body/Current/Ability 1");
        if(current_ability_1_trans != null)
        {
            _txtCurrentAbility1 = current_ability_1_trans.GetComponent<TMPro.TextMeshProUGUI>();
        }

        Transform current_ability_2_trans = transform.FindChild("Body/Current/Ability 2");
        if(current_ability_2_trans != null)
        {
            _txtCurrentAbility2 = current_ability_2_trans.GetComponent<TMPro.TextMeshProUGUI>();
        }

        Transform current_rarity_badge_trans = transform.FindChild("Body/Current/Rarity Badge");
        if(current_rarity_badge_trans != null)
        {
            _imgCurrentRarityBadge = current_rarity_badge_trans.GetComponent<Image>();
        }

        Transform selected_panel_trans = transform.FindChild("Body/Selected");
        if(selected_panel_trans != null)
        {
            _selectedPanel = selected_panel_trans.gameObject;
        }

        Transform selected_icon_trans = transform.FindChild("Body/Selected/Thumb/Icon");
        if(selected_icon_trans != null)
        {
            _imgSelectedIcon = selected_icon_trans.GetComponent<Image>();
        }

        Transform selected_rarity_bar_trans = transform.FindChild("Body/Selected/Thumb/Rarity");
        if(selected_rarity_bar_trans != null)
        {
            _imgSelectedRarityBar = selected_rarity_bar_trans.GetComponent<Image>();
        }

        Transform selected_thumb_ability_1_trans = transform.FindChild("Body/Selected/Thumb/Ability 1");
        if(selected_thumb_ability_1_trans != null)
        {
            _selectedThumbAbility1 = selected_thumb_ability_1_trans.gameObject;
        }

        Transform selected_thumb_ability_2_trans = transform.FindChild("Body/Selected/Thumb/Ability 2");
        if(selected_thumb_ability_2_trans != null)
        {
            _selectedThumbAbility2 = selected_thumb_ability_2_trans.gameObject;
        }

        Transform selected_name_trans = transform.FindChild("Body/Selected/Name");
        if(selected_name_trans != null)
        {
            _txtSelectedName = selected_name_trans.GetComponent<TMPro.TextMeshProUGUI>();
        }

        Transform selected_ability_1_trans = transform.FindChild("Body/Selected/Ability 1");
        if(selected_ability_1_trans != null)
        {
            _txtSelectedAbility1 = selected_ability_1_trans.GetComponent<TMPro.TextMeshProUGUI>();
        }

        Transform selected_ability_2_trans = transform.FindChild("Body/Selected/Ability 2");
        if(selected_ability_2_trans != null)
        {
            _txtSelectedAbility2 = selected_ability_2_trans.GetComponent<TMPro.TextMeshProUGUI>();
        }

        Transform selected_rarity_badge_trans = transform.FindChild("Body/Selected/Rarity Badge");
        if(selected_rarity_badge_trans != null)
        {
            _imgSelectedRarityBadge = selected_rarity_badge_trans.GetComponent<Image>();
        }

        Transform result_ability_1_trans = transform.FindChild("Result/Ability 1");
        if(result_ability_1_trans != null)
        {
            _txtResultAbility1 = result_ability_1_trans.GetComponent<TMPro.TextMeshProUGUI>();
        }

        Transform result_ability_2_trans = transform.FindChild("Result/Ability 2");
        if(result_ability_2_trans != null)
        {
            _txtResultAbility2 = result_ability_2_trans.GetComponent<TMPro.TextMeshProUGUI>();
        }

        Transform result_ability_3_trans = transform.FindChild("Result/Ability 3");
        if(result_ability_3_trans != null)
        {
            _txtResultAbility3 = result_ability_3_trans.GetComponent<TMPro.TextMeshProUGUI>();
        }

        Transform result_ability_4_trans = transform.FindChild("Result/Ability 4");
        if(result_ability_4_trans != null)
        {
            _txtResultAbility4 = result_ability_4_trans.GetComponent<TMPro.TextMeshProUGUI>();
        }

        // The same child supplies the GameObject toggled for visibility and the Button whose
        // interactable flag follows purchasability.
        Transform purchase_button_trans = transform.FindChild("Buttons/Purchase Button");
        if(purchase_button_trans != null)
        {
            _purchaseButton = purchase_button_trans.gameObject;
            _btnPurchase = purchase_button_trans.GetComponent<Button>();
        }

        Transform purchase_button_price = transform.FindChild("Buttons/Purchase Button/Price");
        if(purchase_button_price != null)
        {
            _txtPurchaseButtonPrice = purchase_button_price.GetComponent<TMPro.TextMeshProUGUI>();
        }

        Transform equip_button_trans = transform.FindChild("Buttons/Equip Button");
        if(equip_button_trans != null)
        {
            _equipButton = equip_button_trans.gameObject;
            _btnEquip = equip_button_trans.GetComponent<Button>();
        }
    }

    void Start()
    {
        // Registering in Start means events can only arrive after this object's Awake has resolved
        // the widgets.
        EventManager.Instance.AddListener<EvntLobbyStudioActivateSEQ>(OnEvent);
    }


    // =========================================================
    // public 함수
    // =========================================================

    public void ShowPanel(GameDataEditor.GDEStudioEquipmentData current_data, GameDataEditor.GDEStudioEquipmentData selected_data)
    {
        // Both records are stored before any redraw, because every Update method and
        // MakeNavigationText reads these fields instead of taking parameters.
        _currentData = current_data;
        _selectedData = selected_data;

        // 네비게이션 텍스트 설정.
        if(_txtNavigation != null) { _txtNavigation.SetText(MakeNavigationText()); }

        UpdateCurrentInformation();
        UpdateSelectedInformation();
        UpdateResultInformation();
        // Buttons depend only on the selected item, so they stay unchanged when the selection is
        // null.
        UpdateButtons();
    }

    public void BuySelectedSEQ()
    {
        // Does nothing without a selection. The category string is converted to the enum type and
        // sent to CoreManager with the record's Key.
        if(_selectedData == null) { return; }

        Common.StudioEquipmentType type = GameLogicUtility.ConvertToSEQType(_selectedData.category);
        string key = _selectedData.Key;
        CoreManager.Instance.BuySEQ(type, key);
    }

    public void EquipSelectedSEQ()
    {
        // Same pattern as BuySelectedSEQ. The panel itself changes only in OnEvent, when an
        // EvntLobbyStudioActivateSEQ arrives.
        if(_selectedData == null) { return; }

        Common.StudioEquipmentType type = GameLogicUtility.ConvertToSEQType(_selectedData.category);
        string key = _selectedData.Key;
        CoreManager.Instance.EquipSEQ(type, key);
    }


    // =========================================================
    // private 함수
    // =========================================================

    string MakeNavigationText()
    {
        // Returns an empty string when there is no selection, no LobbyBroadcasting parent or no
        // builder.
        if(_selectedData == null) { return string.Empty; }
        if(_ctrlStudio == null) { return string.Empty; }

        StringBuilder strBuilder = ResourceManager.Instance.StringBuilder;
        if(strBuilder == null) { return string.Empty; }

        // "Home" stays a literal and is not localized. The right part is the middle segment and
        // the left part is the item name.
        string home                 = "Home";
        string right                = string.Empty;
        string left                 = string.Empty;

        // 왼쪽 텍스트 생성.
        left = I2.Loc.ScriptLocalization.Get(_selectedData.name);

        // 오른쪽 텍스트 생성.
        switch(_ctrlStudio.SortMode)
        {
            // In Set mode, the middle part is the localized name of the set the selected item
            // belongs to. If the set lookup returns null it stays empty, which gives "Home >  >
            // name". Any other sort mode also leaves it empty.
            case Common.SEQSortMode.Set:
                GameDataEditor.GDESEQSetData set_data = CoreManager.Instance.GetSEQSetDataBySetID(_selectedData.set_id);
                if(set_data != null)
                {
                    right = I2.Loc.ScriptLocalization.Get(set_data.name);
                }
                break;

            // In Category mode, the middle part uses the same Common/seq_<lowercased type> key as
            // the category list entries.
            case Common.SEQSortMode.Category:
                Common.StudioEquipmentType type = GameLogicUtility.ConvertToSEQType(_selectedData.category);
                strBuilder.Length = 0;
                strBuilder.AppendFormat("Common/seq_{0}", type.ToString().ToLower());
                right = I2.Loc.ScriptLocalization.Get(strBuilder.ToString());
                break;
        }

        // 문자열 조합.
        strBuilder.Length = 0;
        // The builder was possibly used by the Category branch, so it is cleared before composing.
        // For example, set name S and item name N give "Home > S > N".
        strBuilder.AppendFormat("{0} > {1} > {2}", home, right, left);

        return strBuilder.ToString();
    }

    void UpdateCurrentInformation()
    {
        // With nothing equipped this returns early, so the current side keeps whatever it showed
        // before.
        if(_currentData == null) { return; }

        // Rarity is converted once and shared by the bar and badge lookups.
        Common.Rarity rarity = GameLogicUtility.ConvertToRarity(_currentData.rarity);

        // 아이콘 설정.
        if(_imgCurrentIcon != null)
        {
            Common.StudioEquipmentType type = GameLogicUtility.ConvertToSEQType(_currentData.category);
            // icon_index picks the sprite within the item's category.
            int index = _currentData.icon_index;
            _imgCurrentIcon.sprite = ResourceManager.Instance.GetSEQIcon(type, index);
        }

        // 상단 레어리티 바 설정.
        if(_imgCurrentRarityBar != null)
        {
            _imgCurrentRarityBar.sprite = ResourceManager.Instance.GetSEQEntryRarityBar(rarity);
        }

        // 레어리티 뱃지 설정.
        if(_imgCurrentRarityBadge != null)
        {
            _imgCurrentRarityBadge.sprite = ResourceManager.Instance.GetRarityBadge(rarity);
        }

        // 이름 설정.
        if(_txtCurrentName != null)
        {
            _txtCurrentName.SetText(I2.Loc.ScriptLocalization.Get(_currentData.name));
        }

        // 첫 번째 능력치 설정.
        if(_currentData.ability_1_key > 0)
        {
            // An ability key of 0 or less means the slot is empty. The text is then cleared and
            // the marker hidden. Otherwise the key is mapped to a stat type and formatted with its
            // value.
            if(_txtCurrentAbility1 != null)
            {
                Common.UserStatusType userstatus_type = GameLogicUtility.ConvertToUserStatus(_currentData.ability_1_key);
                float userstatus_value = _currentData.ability_1_value;
                string userstatus_str = GameLogicUtility.AssembleAbilityString(userstatus_type, userstatus_value);
                _txtCurrentAbility1.SetText(userstatus_str);
            }

            if(_currentThumbAbility1 != null)
            {
                _currentThumbAbility1.SetActive(true);
            }
        }
        else
        {
            // Clearing is needed because the widgets are reused. Without it, an item with no first
            // ability would still show the previous item's text.
            if(_txtCurrentAbility1 != null)
            {
                _txtCurrentAbility1.SetText(string.Empty);
            }

            if(_currentThumbAbility1 != null)
            {
                _currentThumbAbility1.SetActive(false);
            }
        }

        // 두 번째 능력치 설정.
        if(_currentData.ability_2_key > 0)
        {
            if(_txtCurrentAbility2 != null)
            {
                Common.UserStatusType userstatus_type = GameLogicUtility.ConvertToUserStatus(_currentData.ability_2_key);
                float userstatus_value = _currentData.ability_2_value;
                string userstatus_str = GameLogicUtility.AssembleAbilityString(userstatus_type, userstatus_value);
                _txtCurrentAbility2.SetText(userstatus_str);
            }

            if(_currentThumbAbility2 != null)
            {
                _currentThumbAbility2.SetActive(true);
            }
        }
        else
        {
            // Same clearing for the second ability, so a one-ability item does not inherit a stale
            // second line.
            if(_txtCurrentAbility2 != null)
            {
                _txtCurrentAbility2.SetText(string.Empty);
            }

            if(_currentThumbAbility2 != null)
            {
                _currentThumbAbility2.SetActive(false);
            }
        }
    }

    void UpdateSelectedInformation()
    {
        // Hidden when nothing is selected or when the selection is the equipped item, so an item
        // is never compared with itself.
        if(_selectedData == null || (_currentData != null && _currentData.Key.Equals(_selectedData.Key)))
        {
            if(_selectedPanel != null)
            {
                _selectedPanel.SetActive(false);
            }

            if(_arrow != null)
            {
                _arrow.SetActive(false);
            }

            return;
        }

        Common.Rarity rarity = GameLogicUtility.ConvertToRarity(_selectedData.rarity);

        // The panel and arrow are re-enabled here because an earlier call may have hidden them.
        if(_selectedPanel != null)
        {
            _selectedPanel.SetActive(true);
        }

        if(_arrow != null)
        {
            _arrow.SetActive(true);
        }

        // 아이콘 설정.
        if(_imgSelectedIcon != null)
        {
            Common.StudioEquipmentType type = GameLogicUtility.ConvertToSEQType(_selectedData.category);
            int index = _selectedData.icon_index;
            _imgSelectedIcon.sprite = ResourceManager.Instance.GetSEQIcon(type, index);
        }

        // 상단 레어리티 바 설정.
        if(_imgSelectedRarityBar != null)
        {
            _imgSelectedRarityBar.sprite = ResourceManager.Instance.GetSEQEntryRarityBar(rarity);
        }

        // 레어리티 뱃지 설정.
        if(_imgSelectedRarityBadge != null)
        {
            _imgSelectedRarityBadge.sprite = ResourceManager.Instance.GetRarityBadge(rarity);
        }

        // 이름 설정.
        if(_txtSelectedName != null)
        {
            _txtSelectedName.SetText(I2.Loc.ScriptLocalization.Get(_selectedData.name));
        }

        // 첫 번째 능력치 설정.
        if(_selectedData.ability_1_key > 0)
        {
            // Same key-above-zero rule as the equipped side, applied to the selected item's
            // widgets.
            if(_txtSelectedAbility1 != null)
            {
                Common.UserStatusType userstatus_type = GameLogicUtility.ConvertToUserStatus(_selectedData.ability_1_key);
                float userstatus_value = _selectedData.ability_1_value;
                string userstatus_str = GameLogicUtility.AssembleAbilityString(userstatus_type, userstatus_value);
                _txtSelectedAbility1.SetText(userstatus_str);
            }

            if(_selectedThumbAbility1 != null)
            {
                _selectedThumbAbility1.SetActive(true);
            }
        }
        else
        {
            if(_txtSelectedAbility1 != null)
            {
                _txtSelectedAbility1.SetText(string.Empty);
            }

            if(_selectedThumbAbility1 != null)
            {
                _selectedThumbAbility1.SetActive(false);
            }
        }

        // 두 번째 능력치 설정.
        if(_selectedData.ability_2_key > 0)
        {
            if(_txtSelectedAbility2 != null)
            {
                Common.UserStatusType userstatus_type = GameLogicUtility.ConvertToUserStatus(_selectedData.ability_2_key);
                float userstatus_value = _selectedData.ability_2_value;
                string userstatus_str = GameLogicUtility.AssembleAbilityString(userstatus_type, userstatus_value);
                _txtSelectedAbility2.SetText(userstatus_str);
            }

            if(_selectedThumbAbility2 != null)
            {
                _selectedThumbAbility2.SetActive(true);
            }
        }
        else
        {
            if(_txtSelectedAbility2 != null)
            {
                _txtSelectedAbility2.SetText(string.Empty);
            }

            if(_selectedThumbAbility2 != null)
            {
                _selectedThumbAbility2.SetActive(false);
            }
        }
    }

    void UpdateResultInformation()
    {
        // The four result lines are blanked on the same conditions that hide the selected panel,
        // and also when the cache is missing.
        if(_currentData == null || _selectedData == null || _resultCache == null || (_currentData != null && _currentData.Key.Equals(_selectedData.Key)))
        {
            if(_txtResultAbility1 != null)
            {
                _txtResultAbility1.SetText(string.Empty);
            }

            if(_txtResultAbility2 != null)
            {
                _txtResultAbility2.SetText(string.Empty);
            }

            if(_txtResultAbility3 != null)
            {
                _txtResultAbility3.SetText(string.Empty);
            }

            if(_txtResultAbility4 != null)
            {
                _txtResultAbility4.SetText(string.Empty);
            }

            return;
        }

        // Restores four None slots with value 0, so sums from an earlier redraw do not carry over.
        ResetResultCache();

        // result_num is the next free slot. Stats claim slots in the order first seen: selected
        // ability 1, selected ability 2, current ability 1, current ability 2. A type already
        // present reuses its slot.
        int result_num = 0;

        // 선택된 장비의 첫 번째 능력치 가산.
        if(_selectedData.ability_1_key > 0)
        {
            Common.UserStatusType type = GameLogicUtility.ConvertToUserStatus(_selectedData.ability_1_key);
            int result_index = -1;
            if(GetExistingResult(type, out result_index) == false)
            {
                result_index = result_num++;
            }

            // The bounds check keeps a fifth distinct type from indexing past the four slots. With
            // at most two abilities per item, that count is never reached.
            if(result_index >= 0 && _resultCache.Count > result_index)
            {
                // ResultEntry is a struct, so the list holds copies. The entry is read into a
                // local, changed and written back, because assigning to a field of _resultCache[i]
                // directly does not compile.
                ResultEntry result = _resultCache[result_index];
                result.Type = type;
                result.Value += _selectedData.ability_1_value;
                _resultCache[result_index] = result;
            }
        }

        // 선택된 장비의 두 번째 능력치 가산.
        if(_selectedData.ability_2_key > 0)
        {
            Common.UserStatusType type = GameLogicUtility.ConvertToUserStatus(_selectedData.ability_2_key);
            int result_index = -1;
            if(GetExistingResult(type, out result_index) == false)
            {
                result_index = result_num++;
            }

            if(result_index >= 0 && _resultCache.Count > result_index)
            {
                ResultEntry result = _resultCache[result_index];
                result.Type = type;
                result.Value += _selectedData.ability_2_value;
                _resultCache[result_index] = result;
            }
        }

        // 현재 장착된 장비의 첫 번째 능력치 차감.
        if(_currentData.ability_1_key > 0)
        {
            // The equipped item's abilities are subtracted, giving the change the swap would
            // cause. For example, selected stat A 10 and stat B 5 with equipped stat A 4 give slot
            // 0 = A 6 and slot 1 = B 5, while slots 2 and 3 stay None.
            Common.UserStatusType type = GameLogicUtility.ConvertToUserStatus(_currentData.ability_1_key);
            int result_index = -1;
            if(GetExistingResult(type, out result_index) == false)
            {
                result_index = result_num++;
            }

            if(result_index >= 0 && _resultCache.Count > result_index)
            {
                ResultEntry result = _resultCache[result_index];
                result.Type = type;
                result.Value -= _currentData.ability_1_value;
                _resultCache[result_index] = result;
            }
        }

        // 현재 장착된 장비의 두 번째 능력치 차감.
        if(_currentData.ability_2_key > 0)
        {
            // A stat found only on the equipped item ends up negative. For example, equipped stat
            // C 3 with no C on the selection gives a slot value of -3.
            Common.UserStatusType type = GameLogicUtility.ConvertToUserStatus(_currentData.ability_2_key);
            int result_index = -1;
            if(GetExistingResult(type, out result_index) == false)
            {
                result_index = result_num++;
            }

            if(result_index >= 0 && _resultCache.Count > result_index)
            {
                ResultEntry result = _resultCache[result_index];
                result.Type = type;
                result.Value -= _currentData.ability_2_value;
                _resultCache[result_index] = result;
            }
        }

        // 첫 번째 텍스트 설정.
        if(_txtResultAbility1 != null && _resultCache.Count > 0)
        {
            // Slots still None are shown blank. Slots fill from index 0, so any blank lines come
            // after the filled ones.
            ResultEntry result = _resultCache[0];
            if(!result.Type.Equals(Common.UserStatusType.None))
            {
                string userstatus_str = GameLogicUtility.AssembleAbilityString(result.Type, result.Value);
                _txtResultAbility1.SetText(userstatus_str);
            }
            else
            {
                _txtResultAbility1.SetText(string.Empty);
            }
        }

        // 두 번째 텍스트 설정.
        if(_txtResultAbility2 != null && _resultCache.Count > 1)
        {
            // The same rule applies to slot 1. The Count checks are always true after
            // ResetResultCache but keep the indexing bounded.
            ResultEntry result = _resultCache[1];
            if(!result.Type.Equals(Common.UserStatusType.None))
            {
                string userstatus_str = GameLogicUtility.AssembleAbilityString(result.Type, result.Value);
                _txtResultAbility2.SetText(userstatus_str);
            }
            else
            {
                _txtResultAbility2.SetText(string.Empty);
            }
        }

        // 세 번째 텍스트 설정.
        if(_txtResultAbility3 != null && _resultCache.Count > 2)
        {
            // Slot 3 is filled only when both items contribute distinct stats, up to four in
            // total.
            ResultEntry result = _resultCache[2];
            if(!result.Type.Equals(Common.UserStatusType.None))
            {
                string userstatus_str = GameLogicUtility.AssembleAbilityString(result.Type, result.Value);
                _txtResultAbility3.SetText(userstatus_str);
            }
            else
            {
                _txtResultAbility3.SetText(string.Empty);
            }
        }

        // 네 번째 텍스트 설정.
        if(_txtResultAbility4 != null && _resultCache.Count > 3)
        {
            ResultEntry result = _resultCache[3];
            if(!result.Type.Equals(Common.UserStatusType.None))
            {
                string userstatus_str = GameLogicUtility.AssembleAbilityString(result.Type, result.Value);
                _txtResultAbility4.SetText(userstatus_str);
            }
            else
            {
                _txtResultAbility4.SetText(string.Empty);
            }
        }
    }

    void UpdateButtons()
    {
        // Without a selection, the buttons keep their previous state.
        if(_selectedData == null) { return; }

        Common.StudioEquipmentType type = GameLogicUtility.ConvertToSEQType(_selectedData.category);
        // Ownership decides which button is shown. Each branch activates one and hides the other,
        // so exactly one is visible when both exist.
        bool owned = CoreManager.Instance.IsOwnedSEQ(type, _selectedData.Key);
        if(owned == false)
        {
            // 획득 버튼 설정.
            if(_txtPurchaseButtonPrice != null)
            {
                if(_selectedData.purchasable)
                {
                    // The N0 format adds group separators and drops decimals; for example, 12500
                    // becomes 12,500 under an en-US culture.
                    _txtPurchaseButtonPrice.SetText(_selectedData.price.ToString("N0"));
                }
                else
                {
                    // Unpurchasable items still show the purchase button, but with a dash and
                    // interactable turned off.
                    _txtPurchaseButtonPrice.SetText("-");
                }
            }

            if(_btnPurchase != null)
            {
                _btnPurchase.interactable = _selectedData.purchasable;
            }

            if(_purchaseButton != null)
            {
                _purchaseButton.SetActive(true);
            }

            if(_equipButton != null)
            {
                _equipButton.SetActive(false);
            }
        }
        else
        {
            // 장착 버튼 설정.
            if(_btnEquip != null)
            {
                // Equip is disabled while the item is already active, so the button cannot equip
                // the same item again.
                bool activated = CoreManager.Instance.IsActivatedSingleSEQ(type, _selectedData.Key);
                _btnEquip.interactable = !activated;
            }

            if(_equipButton != null)
            {
                _equipButton.SetActive(true);
            }

            if(_purchaseButton != null)
            {
                _purchaseButton.SetActive(false);
            }
        }
    }

    void ResetResultCache()
    {
        if(_resultCache == null) { return; }

        _resultCache.Clear();
        // Exactly four slots, one per result line. Each starts as None with value 0, so additions
        // and subtractions begin from zero.
        _resultCache.Add(new ResultEntry(Common.UserStatusType.None, 0.0f));
        _resultCache.Add(new ResultEntry(Common.UserStatusType.None, 0.0f));
        _resultCache.Add(new ResultEntry(Common.UserStatusType.None, 0.0f));
        _resultCache.Add(new ResultEntry(Common.UserStatusType.None, 0.0f));
    }

    bool GetExistingResult(Common.UserStatusType type, out int result_index)
    {
        // A linear search returns the first slot whose type equals the argument. result_index
        // stays -1 when none match or the cache is missing.
        result_index = -1;
        if(_resultCache == null) { return false; }

        for(int i = 0; i < _resultCache.Count; ++i)
        {
            if(_resultCache[i].Type.Equals(type))
            {
                result_index = i;
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Started by OnEvent. It locks and shows the equip button, hides the purchase button, fires
    /// the Equip trigger, swaps the data, then redraws after the wait.
    /// </summary>
    IEnumerator EquipSEQProcess(GameDataEditor.GDEStudioEquipmentData data)
    {
        if(data == null) { yield break; }

        if(_btnEquip != null)
        {
            _btnEquip.interactable = false;
        }

        if(_equipButton != null)
        {
            _equipButton.SetActive(true);
        }

        if(_purchaseButton != null)
        {
            _purchaseButton.SetActive(false);
        }

        // 애니메이션 동작.
        if(_animatorBody != null)
        {
            _animatorBody.SetTrigger("Equip");
        }

        // Clearing the selection makes the redraw hide the selected panel, the arrow and the
        // result lines, leaving only the newly equipped item.
        _currentData = data;
        _selectedData = null;

        // WaitForSeconds uses scaled time, so the redraw comes 0.1 game seconds after the trigger
        // instead of in the same frame.
        yield return new WaitForSeconds(0.1f);

        // Buttons are not redrawn here, so they keep the locked equip state set above.
        UpdateCurrentInformation();
        UpdateSelectedInformation();
        UpdateResultInformation();
    }


    // =========================================================
    // EventManager에 연결되는 함수
    // =========================================================

    void OnEvent(EvntLobbyStudioActivateSEQ e)
    {
        // Each event starts its own coroutine. Two events within 0.1 seconds both run, and the
        // later event's data is the one left equipped.
        StartCoroutine(EquipSEQProcess(e.Data));
    }


    // =========================================================
    // Unity Editor 에서 연결되는 함수
    // =========================================================

    public void OnModifyLocalizationNavigation()
    {
        // Acts only while a translation is set. It replaces the translation with a rebuilt
        // breadcrumb and redraws the three info sections so their localized names follow the
        // current language.
        if(string.IsNullOrEmpty(I2.Loc.Localize.MainTranslation)) { return; }

        I2.Loc.Localize.MainTranslation = MakeNavigationText();

        UpdateCurrentInformation();
        UpdateSelectedInformation();
        UpdateResultInformation();
    }
}
