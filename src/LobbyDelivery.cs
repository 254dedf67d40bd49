/*
 * Runs the lobby's delivery ("moving mart") menu: it builds a cached list of slot widgets from the
 * panel's children once in Awake, then shows, hides and restyles them as the delivery moves
 * through its phases. Basecamp phase events received in OnEvent start coroutines that unveil the
 * rewards slot by slot, spin a roulette over the unpicked slots, or bring back the buy button. The
 * menu reports its own progress by queueing lobby phase, box and roll-index events through
 * EventManager. `_pickedIndex`, set when a roll starts, is shared by the slot styling methods and
 * the Picked and Finalize events, so those run only after a roll has set it.
 */
using UnityEngine;
using I2.Loc;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.InteropServices;
using System.Text;
using TMPro;
using UnityEngine.UI;
using GameDataEditor;
using DarkTonic.MasterAudio;

using Common;

public class LobbyDelivery : LobbyMenu
{
    /// <summary>
    /// Widget references for one reward slot, filled by InitializeDeliveryMenus from named children
    /// of the slot; any field stays null when that child or component is missing, so every user
    /// checks before touching it. Reading an entry from the list gives a struct copy, but the
    /// fields refer to scene objects, so changes made through the copy still show on screen.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    private struct DeliveryUISlotInfo
    {
        public GameObject Slot;
        public GameObject PickedMark;
        public GameObject DetailedInfo;
        public RectTransform SlotRectTransform;
        public Image CategoryIcon;
        public Image BackImage;
        public Image NumberBackImage;
        public CanvasGroup SlotCanvasGroup;
        public TextMeshProUGUI NameText;
        public TextMeshProUGUI NumberText;
    }

    private GameObject _panel;
    private GameObject _detailedInformation;

    /// <summary>
    /// Scene object found by absolute path outside this menu's hierarchy; it carries the 3D
    /// roulette number and is shown only while a roll is in progress.
    /// </summary>
    private GameObject _deliveryNumber;
    private GameObject _deliveryBuyButton;
    private GameObject _deliveryRewardProceedButton;

    private RectTransform _rttrDetailedInformation;

    /// <summary>
    /// Sprite pairs for the three slot looks: normal, currently highlighted or picked, and
    /// disabled; each pair covers the slot background and its number badge.
    /// </summary>
    public Sprite NormalBackSprite;
    public Sprite NormalNumberBackSprite;
    public Sprite PickedBackSprite;
    public Sprite PickedNumberBackSprite;
    public Sprite DisabledBackSprite;
    public Sprite DisabledNumberBackSprite;

    public Sprite VehicleCategoryIcon;
    public Sprite SEQCategoryIcon;
    public Sprite StarCategoryIcon;
    public Sprite LikeCategoryIcon;

    /// <summary>
    /// A world-space TextMeshPro on the scene number object, not a UI text, which is why it is
    /// found by scene path rather than under this menu.
    /// </summary>
    private TextMeshPro _txtDeliveryResult;
    private TextMeshProUGUI _txtDeliveryPrice;
    private TextMeshProUGUI _txtDetailedAbility1;
    private TextMeshProUGUI _txtDetailedAbility2;
    /// <summary>
    /// Slot widgets in the child order of "Panel/Slot Information"; list index i is treated
    /// everywhere as the same reward index i in CoreManager.
    /// </summary>
    private List<DeliveryUISlotInfo> _deliveryUISlots;

    /// <summary>
    /// Starting shift applied before a slot's entry animation; with the default negative y the slot
    /// starts 60 units low and rises into place, while a positive y is clamped straight to the
    /// destination on the first frame.
    /// </summary>
    public Vector2 RewardSlotEnterOffset = new Vector2(0.0f, -60.0f);
    /// <summary>
    /// Entry speed in units per second, reduced each frame by the accumulated deceleration but
    /// never below RewardSlotEnterMinSpeed. With the defaults, speed is 300 at start, 250 after 0.5
    /// s, and stays at 200 from 1 s onward; a 60-unit rise takes about 0.2 s, so the floor is
    /// rarely reached.
    /// </summary>
    public float RewardSlotEnterSpeed = 300.0f;
    public float RewardSlotEnterMinSpeed = 200.0f;
    public float RewardSlotEnterDecceleration = 100.0f;
    /// <summary>
    /// Fade-in rate per second; at 2.0 a full fade would take 0.5 s, but the entry loop usually
    /// ends sooner and then forces alpha to 1.
    /// </summary>
    public float RewardSlotEnterAlphaSpeed = 2.0f;


    /// <summary>
    /// Zero-based slot index chosen by CoreManager.PickDeliveryReward in the latest roll; a
    /// negative value stops the roll, and the styling methods ignore out-of-range values.
    /// </summary>
    private int _pickedIndex;
    /// <summary>
    /// One-based slot numbers of the rewards not yet picked when the roll started; the roulette
    /// cycles through these numbers.
    /// </summary>
    private List<int> _rollingCache;
    /// <summary>
    /// Reward list filled just before the pick is requested; the roulette's rolling cache is built
    /// from it and the clap sound reads the picked entry's rarity from it.
    /// </summary>
    private List<DeliveryRewardInfo> _rewardsCache;

    private void Awake()
    {
        // Both caches are created before InitializeDeliveryMenus so that RollRewardsProcess never
        // sees them null after Awake.
        this._rollingCache = new List<int>();
        this._rewardsCache = new List<DeliveryRewardInfo>();
        this.InitializeDeliveryMenus();
    }

    private void Start()
    {
        // Basecamp phase events are the only trigger for the unveil and roll coroutines and for
        // the restart buy button.
        EventManager.Instance.AddListener<EvntBasecampDeliveryPhase>(this.OnEvent);
    }

    // override
    public override LobbyMenuType GetMenuType()
    {
        return Common.LobbyMenuType.Delivery;
    }

    // override
    public override void OnEnter()
    {
        // Entering always starts from a clean state: normal slot sprites and numbers, every slot
        // and button hidden, and the roulette number hidden. If the moving mart is open, a first
        // visit asks for the Unveil phase, while a revisit shows the already unveiled rewards at
        // once without the entry animation.
        if (this._panel != null)
        {
            this._panel.SetActive(true);
        }

        this.ResetDeliveryUISlots();
        this.HideDeliveryMenus();

        if (this._deliveryNumber != null)
        {
            this._deliveryNumber.SetActive(false);
        }

        if (CoreManager.Instance.IsOpenMovingMart == true)
        {
            if (CoreManager.Instance.UnveiledDeliveryRewards == false)
            {
                this.SendPhaseEvent(EvntLobbyDeliveryPhase.PhaseType.Unveil);
            }
            else
            {
                this.SendPhaseEvent(EvntLobbyDeliveryPhase.PhaseType.Revisit);
                this.ShowDeliveryRewardsInformations();
            }
        }
    }

    // override
    public override void OnExit()
    {
        // Rewards in CoreManager are cleared on leaving only once one has been picked, so leaving
        // before a pick keeps the current set.
        if (CoreManager.Instance.IsPickedDeliveryReward() == true)
        {
            CoreManager.Instance.ClearDeliveryRewards();
        }

        if (this._panel != null)
        {
            this._panel.SetActive(false);
        }
    }

    /// <summary>
    /// Shows the ability popup for one slot. The index must be inside the slot list and CoreManager
    /// must hold a reward there; only vehicle and studio equipment rewards have a popup, any other
    /// type leaves it hidden because it is hidden first.
    /// </summary>
    public void ShowDetailedSlotInformation(int slot_index)
    {
        if (this._deliveryUISlots == null)
        {
            return;
        }

        if (slot_index < 0)
        {
            return;
        }

        if (this._deliveryUISlots.Count <= slot_index)
        {
            return;
        }

        this.HideDetailedSlotInformation();

        DeliveryRewardInfo rinfo;
        if (CoreManager.Instance.GetDeliveryRewardInfo(slot_index, out rinfo) == false)
        {
            return;
        }

        if (rinfo.RewardType != DeliveryRewardType.StudioEquipment && rinfo.RewardType != DeliveryRewardType.Vehicle)
        {
            return;
        }

        DeliveryUISlotInfo sinfo = this._deliveryUISlots[slot_index];
        if (this._detailedInformation != null)
        {
            this._detailedInformation.SetActive(true);
        }

        if (sinfo.SlotRectTransform != null && this._rttrDetailedInformation != null)
        {
            RectTransform slotRttr = sinfo.SlotRectTransform;
            RectTransform infoRttr = this._rttrDetailedInformation;
            // Only the x of the converted slot position is used, so the popup follows the slot
            // horizontally and keeps its own vertical placement.
            Vector2 anchor = MathUtility.ConvertAnchoredPosition(slotRttr, infoRttr);

            Vector2 destination = new Vector2(anchor.x, infoRttr.anchoredPosition.y);
            this._rttrDetailedInformation.anchoredPosition = destination;
        }

        // Both strings start empty so a vehicle, which has one ability, clears any second ability
        // text left over from an equipment popup.
        string ability1 = string.Empty;
        string ability2 = string.Empty;

        switch (rinfo.RewardType)
        {
            case DeliveryRewardType.Vehicle:
                {
                    GDEVehicleData vdata = new GDEVehicleData(rinfo.RewardDataKey);
                    if (vdata != null)
                    {
                        // An ability key above zero means the item has that ability; a key of zero
                        // or below shows the localized "no ability" text instead.
                        if (vdata.ability_1_key > 0)
                        {
                            UserStatusType statusType = GameLogicUtility.ConvertToUserStatus(vdata.ability_1_key);

                            float value = vdata.ability_1_value;
                            ability1 = GameLogicUtility.AssembleAbilityString(statusType, value);
                        }
                        else
                        {
                            ability1 = ScriptLocalization.Get("Lobby/delivery_no_ability");
                        }
                    }
                }
                break;
            case DeliveryRewardType.StudioEquipment:
                {
                    GDEStudioEquipmentData sdata = new GDEStudioEquipmentData(rinfo.RewardDataKey);
                    if (sdata != null)
                    {
                        if (sdata.ability_1_key > 0)
                        {
                            UserStatusType statusType = GameLogicUtility.ConvertToUserStatus(sdata.ability_1_key);

                            float value = sdata.ability_1_value;
                            ability1 = GameLogicUtility.AssembleAbilityString(statusType, value);
                        }
                        else
                        {
                            ability1 = ScriptLocalization.Get("Lobby/delivery_no_ability");
                        }

                        // A missing second ability leaves the text empty rather than showing the
                        // "no ability" text, which only the first line uses.
                        if (sdata.ability_2_key > 0)
                        {
                            UserStatusType statusType = GameLogicUtility.ConvertToUserStatus(sdata.ability_2_key);

                            float value = sdata.ability_2_value;
                            ability2 = GameLogicUtility.AssembleAbilityString(statusType, value);
                        }
                    }
                }
                break;
        }

        if (this._txtDetailedAbility1 != null)
        {
            this._txtDetailedAbility1.SetText(ability1);
        }

        if (this._txtDetailedAbility2 != null)
        {
            this._txtDetailedAbility2.SetText(ability2);
        }
    }

    public void HideDetailedSlotInformation()
    {
        if (this._detailedInformation != null)
        {
            this._detailedInformation.SetActive(false);
        }
    }

    // Method. 화물 집어들기
    public void PickDeliveryReward()
    {
        // A price of zero or less buys at once with no confirmation and completes the moving mart
        // achievement; otherwise a yes/no modal shows the price and buys only on yes.
        this.HideDetailedSlotInformation();

        int price = CoreManager.Instance.GetDeliveryRewardPrice();
        if(price <= 0)
        {
            CoreManager.Instance.CompleteAchievement("ach_first_moving_mart");
            this.BuyDeliveryItem();
        }
        else
        {
            StringBuilder sb = ResourceManager.Instance.StringBuilder;

            string modalMessage = ScriptLocalization.Get("Lobby/modal_purchase_box");
            if (sb != null)
            {
                sb.Length = 0;
                // Builds the rich-text price (sprite 0 followed by the enlarged, colored number)
                // that replaces {VALUE} in the message; if the shared builder is null the
                // placeholder stays in the text.
                sb.AppendFormat("<sprite=0><size=+3><#1fa58f>{0}</color></size>", price);
                modalMessage = modalMessage.Replace("{VALUE}", sb.ToString());
            }

            UIManager.Instance.ShowModalPanel(modalMessage, onYes: () => { this.BuyDeliveryItem(); }, onNo: () => { });
        }
    }

    /// <summary>
    /// Called after the picked reward has been shown: sends Finalize with the picked index and
    /// restyles that slot as disabled.
    /// </summary>
    public void ProceedRewardShowing()
    {
        this.SendPhaseEvent(EvntLobbyDeliveryPhase.PhaseType.Finalize);
        this.DisableDeliveryRewardUI();

        // Method. 화물 배달하기 진행 횟수 존재
        int remainCount = CoreManager.Instance.CalculateDeliveryRewardRemainCount();
        // With deliveries left, only the price label is refreshed and the proceed button hidden;
        // the buy button itself reappears when the Restart_Ready basecamp event calls
        // ShowBuyButton. With none left every slot and button is hidden.
        if (remainCount > 0)
        {
            if (this._txtDeliveryPrice != null)
            {
                int price = CoreManager.Instance.GetDeliveryRewardPrice();
                if (price <= 0)
                {
                    this._txtDeliveryPrice.SetText(ScriptLocalization.Get("Common/free"));
                }
                else
                {
                    this._txtDeliveryPrice.SetText(price.ToString("N0"));
                }
            }

            if (this._deliveryRewardProceedButton != null)
            {
                this._deliveryRewardProceedButton.SetActive(false);
            }
        }
        else
        {
            this.HideDeliveryMenus();
        }
    }

    private void InitializeDeliveryMenus()
    {
        this._deliveryUISlots = new List<DeliveryUISlotInfo>();

        // GameObject.Find with a leading slash searches from the scene root, so this works only
        // while that basecamp object exists and is active when Awake runs.
        GameObject deliveryNumber = GameObject.Find("/BaseCamp/Rooms/Delivery/Number");
        if (deliveryNumber != null)
        {
            this._deliveryNumber = deliveryNumber.gameObject;
            this._txtDeliveryResult = deliveryNumber.GetComponent<TextMeshPro>();
        }

        Transform panel = transform.Find("Panel");
        if (panel != null)
        {
            this._panel = panel.gameObject;
        }

        Transform slots = transform.Find("Panel/Slot Information");
        if (slots != null)
        {
            // One slot entry per child, in hierarchy order, so the order of children defines which
            // reward index each slot shows.
            for (int i = 0; i < slots.childCount; ++i)
            {
                Transform child = slots.GetChild(i);
                if (child == null)
                {
                    continue;
                }

                DeliveryUISlotInfo sinfo = new DeliveryUISlotInfo();
                sinfo.Slot = child.gameObject;
                // The cast yields null when the child has a plain Transform; the entry animation
                // and popup placement then skip that slot.
                sinfo.SlotRectTransform = child as RectTransform;
                sinfo.BackImage = child.GetComponent<Image>();
                sinfo.SlotCanvasGroup = child.GetComponent<CanvasGroup>();

                Transform numberBack = child.Find("Number");
                if (numberBack != null)
                {
                    sinfo.NumberBackImage = numberBack.GetComponent<Image>();
                }

                Transform numberText = child.Find("Number/Number");
                if (numberText != null)
                {
                    sinfo.NumberText = numberText.GetComponent<TextMeshProUGUI>();
                }

                Transform pickedMark = child.Find("Number/Picked");
                if (pickedMark != null)
                {
                    sinfo.PickedMark = pickedMark.gameObject;
                }

                Transform category = child.Find("Category");
                if (category != null)
                {
                    sinfo.CategoryIcon = category.GetComponent<Image>();
                }

                Transform name = child.Find("Name");
                if (name != null)
                {
                    sinfo.NameText = name.GetComponent<TextMeshProUGUI>();
                }

                Transform detailed_info = child.Find("Detail");
                if (detailed_info != null)
                {
                    sinfo.DetailedInfo = detailed_info.gameObject;
                }

                this._deliveryUISlots.Add(sinfo);
            }
        }

        Transform buyButton = transform.Find("Panel/Buy Button");
        if (buyButton != null)
        {
            this._deliveryBuyButton = buyButton.gameObject;
        }

        Transform proceedButton = transform.Find("Panel/Proceed Button");
        if (proceedButton != null)
        {
            this._deliveryRewardProceedButton = proceedButton.gameObject;
        }

        Transform price  = transform.Find("Panel/Buy Button/Price/Count");
        if (price != null)
        {
            this._txtDeliveryPrice = price.GetComponent<TextMeshProUGUI>();
        }

        Transform detailedInformation = transform.Find("Panel/Detailed Information");
        if (detailedInformation != null)
        {
            this._detailedInformation = detailedInformation.gameObject;
            this._rttrDetailedInformation = detailedInformation as RectTransform;
        }

        Transform ability1 = transform.Find("Panel/Detailed Information/Ability 1");
        if (ability1 != null)
        {
            this._txtDetailedAbility1 = ability1.GetComponent<TextMeshProUGUI>();
        }

        Transform ability2 = transform.Find("Panel/Detailed Information/Ability 2");
        if (ability2 != null)
        {
            this._txtDetailedAbility2 = ability2.GetComponent<TextMeshProUGUI>();
        }
    }

    private void ShowBuyButton()
    {
        // Price text shows the localized "free" for zero or less, otherwise a grouped number, for
        // example 1500 as "1,500" under an English culture.
        if (this._txtDeliveryPrice != null)
        {
            int price = CoreManager.Instance.GetDeliveryRewardPrice();
            if(price <= 0)
            {
                this._txtDeliveryPrice.SetText(ScriptLocalization.Get("Common/free"));
            }
            else
            {
                this._txtDeliveryPrice.SetText(price.ToString("N0"));
            }
        }

        if (this._deliveryBuyButton != null)
        {
            this._deliveryBuyButton.SetActive(true);
        }

        if (this._deliveryRewardProceedButton != null)
        {
            this._deliveryRewardProceedButton.SetActive(false);
        }
    }

    private void ShowDeliveryRewardsInformations()
    {
        // Revisit path: each reward's slot is activated and filled directly, without the staggered
        // unveil, and the buy button follows.
        ReadOnlyCollection<DeliveryRewardInfo> rewards = CoreManager.Instance.DeliveryRewards;
        if (rewards == null || rewards.Count <= 0)
        {
            return;
        }

        for (int i = 0; i < rewards.Count; ++i)
        {
            DeliveryRewardInfo rinfo = rewards[i];
            this.ShowRewardUISlot(i);
            this.UpdateDeliveryRewardInformation(rinfo, i);
        }
       
        this.ShowBuyButton();
    }

    // Method. 화물 구매
    private void BuyDeliveryItem()
    {
        // A successful purchase hides the buy button and sends RollReady; the roll itself starts
        // later when the basecamp answers with Roll_Ready. A failed request offers the shop in a
        // modal.
        if (CoreManager.Instance.RequestBuyDeliveryBox() == true)
        {
            if (this._deliveryBuyButton != null)
            {
                this._deliveryBuyButton.SetActive(false);
            }

            this.SendPhaseEvent(EvntLobbyDeliveryPhase.PhaseType.RollReady);
        }
        else
        {
            string localKey = "Lobby/modal_not_enough_star";

            // The localized text holds backslash-n as two literal characters, which are turned
            // into real line breaks here.
            string message = ScriptLocalization.Get(localKey).Replace("\\n", "\n");
            UIManager.Instance.ShowModalPanel(message, onYes: () => { UIManager.Instance.ShowShopPanel(); }, onNo: () => { });
        }
    }

    // Method. 배달 슬롯 초기화
    private void ResetDeliveryUISlots()
    {
        // Restores every slot to the normal look and its one-based number (1, 2, 3 …) in the
        // default brown; it leaves slot visibility and picked marks to other methods.
        if (this._deliveryUISlots == null)
        {
            return;
        }

        for (int i = 0; i < this._deliveryUISlots.Count; ++i)
        {
            DeliveryUISlotInfo sinfo = this._deliveryUISlots[i];
            if (sinfo.BackImage != null)
            {
                sinfo.BackImage.sprite = this.NormalBackSprite;
            }

            if (sinfo.NumberBackImage != null)
            {
                sinfo.NumberBackImage.sprite = this.NormalNumberBackSprite;
            }

            if (sinfo.NumberText != null)
            {
                sinfo.NumberText.SetText((i + 1).ToString());
                sinfo.NumberText.color = new Color32(167, 105, 105, 255);
            }
        }
    }

    /// <summary>
    /// Hides every slot, both buttons and the ability popup; slot contents and sprites are left as
    /// they are.
    /// </summary>
    private void HideDeliveryMenus()
    {
        if (this._deliveryUISlots != null)
        {
            for (int i = 0; i < this._deliveryUISlots.Count; ++i)
            {
                DeliveryUISlotInfo sinfo = this._deliveryUISlots[i];
                if (sinfo.Slot != null)
                {
                    sinfo.Slot.SetActive(false);
                }
            }
        }

        if (this._deliveryBuyButton != null)
        {
            this._deliveryBuyButton.SetActive(false);
        }

        if (this._deliveryRewardProceedButton != null)
        {
            this._deliveryRewardProceedButton.SetActive(false);
        }

        if (this._detailedInformation != null)
        {
            this._detailedInformation.SetActive(false);
        }
    }

    private void UpdateDeliveryRewardInformation(DeliveryRewardInfo reward_info, int slot_index)
    {
        // Callers pass indices counted from zero, so only the upper bound is checked here.
        if (this._deliveryUISlots == null)
        {
            return;
        }

        if (this._deliveryUISlots.Count <= slot_index)
        {
            return;
        }

        StringBuilder sb = ResourceManager.Instance.StringBuilder;

        DeliveryUISlotInfo sinfo = this._deliveryUISlots[slot_index];
        // Stays "error_name" when the reward type matches none of the cases below, which also
        // leaves the category icon null.
        string name = "error_name";

        Sprite categoryIcon = null;
        bool isDetailable = false;
        switch (reward_info.RewardType)
        {
            case DeliveryRewardType.Vehicle:
                {
                    GDEVehicleData vdata = new GDEVehicleData(reward_info.RewardDataKey);
                    if (vdata != null)
                    {
                        // Vehicle names are shown as stored, while equipment names are treated as
                        // localization keys.
                        name = vdata.name;
                    }

                    categoryIcon = this.VehicleCategoryIcon;
                    isDetailable = true;
                }
                break;
            case DeliveryRewardType.StudioEquipment:
                {
                    GDEStudioEquipmentData edata = new GDEStudioEquipmentData(reward_info.RewardDataKey);
                    if (edata != null)
                    {
                        name = ScriptLocalization.Get(edata.name);
                    }

                    categoryIcon = this.SEQCategoryIcon;
                    isDetailable = true;
                }
                break;
            case DeliveryRewardType.Star:
                {
                    name = ScriptLocalization.Get("Common/Star");
                    if (sb != null)
                    {
                        sb.Length = 0;
                        // Appends the amount to the label, for example a count of 1200 gives the
                        // localized star label followed by " +1,200"; without a builder only the
                        // label is shown.
                        sb.AppendFormat("{0} +{1:N0}", name, reward_info.Count);
                        name = sb.ToString();
                    }

                    categoryIcon = this.StarCategoryIcon;
                }
                break;
            case DeliveryRewardType.Like:
                {
                    name = ScriptLocalization.Get("Common/Like");
                    if (sb != null)
                    {
                        sb.Length = 0;
                        sb.AppendFormat("{0} +{1:N0}", name, reward_info.Count);
                        name = sb.ToString();
                    }

                    categoryIcon = this.LikeCategoryIcon;
                }
                break;
        }

        if (sinfo.NameText != null)
        {
            sinfo.NameText.SetText(name);
        }

        if (sinfo.PickedMark != null)
        {
            sinfo.PickedMark.SetActive(reward_info.Picked);
        }

        if (sinfo.DetailedInfo != null)
        {
            // Only vehicle and equipment slots show the detail widget, matching the types
            // ShowDetailedSlotInformation accepts.
            sinfo.DetailedInfo.SetActive(isDetailable);
        }

        if (sinfo.CategoryIcon != null)
        {
            sinfo.CategoryIcon.sprite = categoryIcon;
            // Resizes the icon to the new sprite's own size, since the four category sprites can
            // differ; with a null sprite it has nothing to size from.
            sinfo.CategoryIcon.SetNativeSize();
        }
    }

    private void UpdatePickedDeliveryRewardUI()
    {
        if (this._deliveryUISlots == null)
        {
            return;
        }

        if (this._pickedIndex < 0)
        {
            return;
        }

        if (this._deliveryUISlots.Count <= this._pickedIndex)
        {
            return;
        }

        // Gives the slot at _pickedIndex the picked background and badge with a white number.
        DeliveryUISlotInfo sinfo = this._deliveryUISlots[this._pickedIndex];
        if (sinfo.BackImage != null)
        {
            sinfo.BackImage.sprite = this.PickedBackSprite;
        }

        if (sinfo.NumberBackImage != null)
        {
            sinfo.NumberBackImage.sprite = this.PickedNumberBackSprite;
        }

        if (sinfo.NumberText != null)
        {
            sinfo.NumberText.color = Color.white;
        }
    }

    private void DisableDeliveryRewardUI()
    {
        if (this._deliveryUISlots == null)
        {
            return;
        }

        if (this._pickedIndex < 0)
        {
            return;
        }

        if (this._deliveryUISlots.Count <= this._pickedIndex)
        {
            return;
        }

        // Marks the slot picked in the previous roll as used: disabled sprites, no number, and the
        // picked mark shown.
        DeliveryUISlotInfo sinfo = this._deliveryUISlots[this._pickedIndex];
        if (sinfo.BackImage != null)
        {
            sinfo.BackImage.sprite = this.DisabledBackSprite;
        }

        if (sinfo.NumberBackImage != null)
        {
            sinfo.NumberBackImage.sprite = this.DisabledNumberBackSprite;
        }

        if (sinfo.NumberText != null)
        {
            sinfo.NumberText.SetText(string.Empty);
        }

        if (sinfo.PickedMark != null)
        {
            sinfo.PickedMark.SetActive(true);
        }
    }

    private void ShowRewardUISlot(int slot_index)
    {
        if (this._deliveryUISlots == null)
        {
            return;
        }

        if (slot_index < 0)
        {
            return;
        }

        if (this._deliveryUISlots.Count <= slot_index)
        {
            return;
        }

        DeliveryUISlotInfo sinfo = this._deliveryUISlots[slot_index];
        if (sinfo.Slot != null)
        {
            sinfo.Slot.SetActive(true);
        }
    }

    private IEnumerator UnveilRewardsProcess()
    {
        // 화물 배달 보상 정보 획득
        ReadOnlyCollection<DeliveryRewardInfo> rewards = CoreManager.Instance.DeliveryRewards;
        // Reveals rewards one after another: each gets a box Open event, its content, and its own
        // entry coroutine running in parallel, 0.7 s apart. With five rewards the buy button
        // appears about 5 × 0.7 + 0.2 = 3.7 s after the start.
        if (rewards == null || rewards.Count <= 0)
        {
            yield break;
        }

        for (int i = 0; i < rewards.Count; ++i)
        {
            DeliveryRewardInfo rinfo = rewards[i];

           this.SendBoxEvent(EvntLobbyDeliveryBox.EventType.Open, i);

            this.UpdateDeliveryRewardInformation(rinfo, i);
            this.StartCoroutine(this.RewardUISlotEnterProcess(i));

            yield return new WaitForSeconds(0.7f);
        }

        yield return new WaitForSeconds(0.2f);

        this.SendPhaseEvent(EvntLobbyDeliveryPhase.PhaseType.UnveilEnd);

        this.ShowBuyButton();
    }

    private IEnumerator RewardUISlotEnterProcess(int slot_index)
    {
        if (this._deliveryUISlots == null)
        {
            yield break;
        }

        if (slot_index < 0)
        {
            yield break;
        }

        if (this._deliveryUISlots.Count <= slot_index)
        {
            yield break;
        }

        // The slot is made visible but fully transparent before it is moved, so it never shows at
        // its final place for a frame.
        DeliveryUISlotInfo sinfo = this._deliveryUISlots[slot_index];
        if (sinfo.Slot != null)
        {
            sinfo.Slot.SetActive(true);
        }

        if (sinfo.SlotCanvasGroup != null)
        {
            sinfo.SlotCanvasGroup.alpha = 0.0f;
        }

        RectTransform rttr = sinfo.SlotRectTransform;
        if (rttr == null)
        {
            yield break;
        }

        // The current anchored position is the resting place; the slot is shifted away from it and
        // animated back.
        Vector2 destination = rttr.anchoredPosition;
        rttr.anchoredPosition += this.RewardSlotEnterOffset;

        float decceleration = 0.0f;
        // Stops once within 0.1 units vertically; only y moves, so any x in the offset stays until
        // the final snap.
        while (Mathf.Abs(destination.y - rttr.anchoredPosition.y) > 0.1f)
        {
            decceleration += this.RewardSlotEnterDecceleration * Time.deltaTime;
            float mamount = Mathf.Max(this.RewardSlotEnterMinSpeed, this.RewardSlotEnterSpeed - decceleration);
            mamount *= Time.deltaTime;

            Vector2 pos = rttr.anchoredPosition + new Vector2(0.0f, mamount);
            // Clamping to the destination keeps a large frame step from overshooting.
            pos.y = Mathf.Min(destination.y, pos.y);
            rttr.anchoredPosition = pos;

            if(sinfo.SlotCanvasGroup != null)
            {
                float aamount = this.RewardSlotEnterAlphaSpeed * Time.deltaTime;
                sinfo.SlotCanvasGroup.alpha = Mathf.Clamp01(sinfo.SlotCanvasGroup.alpha + aamount);
            }

            yield return null;
        }

        // Snaps exactly to the resting position and full opacity, whatever small gap the loop
        // left.
        rttr.anchoredPosition = destination;

        if (sinfo.SlotCanvasGroup != null)
        {
            sinfo.SlotCanvasGroup.alpha = 1.0f;
        }
    }

    private void SelectRewardUIOnRoll(int slot_index)
    {
        if (this._deliveryUISlots == null)
        {
            return;
        }

        if (slot_index < 0)
        {
            return;
        }

        if (this._deliveryUISlots.Count <= slot_index)
        {
            return;
        }

        // Highlights slot_index with the picked background and gives the other slots the normal
        // one, except slots already marked picked other than the current _pickedIndex, which keep
        // their look.
        for (int i = 0; i < this._deliveryUISlots.Count; ++i)
        {
            DeliveryUISlotInfo sinfo = this._deliveryUISlots[i];
            if (sinfo.BackImage == null)
            {
                continue;
            }

            DeliveryRewardInfo rinfo;

            if (CoreManager.Instance.GetDeliveryRewardInfo(i, out rinfo) == false)
            {
                continue;
            }

            if (rinfo.Picked == true && i != this._pickedIndex)
            {
                continue;
            }

            if (slot_index == i)
            {
                sinfo.BackImage.sprite = this.PickedBackSprite;
            }
            else
            {
                sinfo.BackImage.sprite = this.NormalBackSprite;
            }
        }

        MasterAudio.PlaySoundAndForget("MovingMart_Indicator");
        // The roll-index event carries the zero-based slot index.
        this.SendRollIndexEvent(slot_index);
    }

    private void ResetAllRewardUIOnRoll()
    {
        if (this._deliveryUISlots == null)
        {
            return;
        }

        for (int i = 0; i < this._deliveryUISlots.Count; ++i)
        {
            DeliveryUISlotInfo sinfo = this._deliveryUISlots[i];
            if (sinfo.BackImage == null)
            {
                continue;
            }

            DeliveryRewardInfo rinfo;

            if (CoreManager.Instance.GetDeliveryRewardInfo(i, out rinfo) == false)
            {
                continue;
            }

            // Final roulette styling: the slot just picked gets the picked background, earlier
            // picks the disabled one, the rest the normal one.
            if (rinfo.Picked == true)
            {
                if (i == this._pickedIndex)
                {
                    sinfo.BackImage.sprite = this.PickedBackSprite;
                }
                else
                {
                    sinfo.BackImage.sprite = this.DisabledBackSprite;
                }
            }
            else
            {
                sinfo.BackImage.sprite = this.NormalBackSprite;
            }
        }
    }

    private IEnumerator RollRewardsProcess()
    {
        if (this._rollingCache == null)
        {
            yield break;
        }

        if (this._rewardsCache == null)
        {
            yield break;
        }

        // Asks CoreManager for the pick before any animation, so the roulette is only a display
        // that must land on _pickedIndex; a negative result ends the roll with no animation.
        this.SendPhaseEvent(EvntLobbyDeliveryPhase.PhaseType.Roll);

        ReadOnlyCollection<DeliveryRewardInfo> rewards = CoreManager.Instance.DeliveryRewards;
        this._rewardsCache.Clear();
        this._rewardsCache.AddRange(rewards);

        this._pickedIndex = CoreManager.Instance.PickDeliveryReward();
        if (this._pickedIndex < 0)
        {
            yield break;
        }

        this._rollingCache.Clear();
        for (int i = 0; i < this._rewardsCache.Count; ++i)
        {
            DeliveryRewardInfo rinfo = this._rewardsCache[i];
            if (rinfo.Picked == true)
            {
                continue;
            }

            // Numbers are stored one-based to match the labels shown on the slots and the roulette
            // number.
            this._rollingCache.Add(i + 1);
        }

        float tick = 0.07f;
        float timeElapsed = 0.0f;

        int rollIndex = 0;
        int slotIndex = 0;

        // Fast phase: advances one entry every 0.07 s, counting ticks rather than real time, so it
        // takes 36 steps, about 2.5 s, wrapping around the list.
        while (timeElapsed < 2.5f)
        {
            timeElapsed += tick;

            slotIndex = this._rollingCache[rollIndex];
            if (this._txtDeliveryResult != null)
            {
                this._txtDeliveryResult.SetText(slotIndex.ToString());
                this._txtDeliveryResult.color = Color.green;
            }

            this.SelectRewardUIOnRoll(slotIndex - 1);

            rollIndex++;
            if (rollIndex >= this._rollingCache.Count)
            {
                rollIndex = 0;
            }

            yield return new WaitForSeconds(tick);
        }

        int endingCount = 0;
        int endingIndex = rollIndex;
        // The integer Random.Range excludes its maximum, so the slow phase makes at least the list
        // length plus 1 or 2 steps.
        int endingThreshold = this._rollingCache.Count + Random.Range(1, 3);

        // The slow phase keeps going after that minimum until the shown number equals the picked
        // slot's number, so it stops only on the picked slot.
        while (endingCount < endingThreshold || slotIndex != this._pickedIndex + 1)
        {
            endingCount++;

            endingIndex++;
            if (endingIndex >= this._rollingCache.Count)
            {
                endingIndex = 0;
            }

            // Each slow step waits 0.01 to 0.1 s longer than the one before, so the roulette
            // visibly decelerates; after ten steps the wait has grown by 0.1 to 1 s.
            tick += Random.Range(0.01f, 0.1f);
            slotIndex = this._rollingCache[endingIndex];

            if (this._txtDeliveryResult != null)
            {
                this._txtDeliveryResult.SetText(slotIndex.ToString());
                this._txtDeliveryResult.color = Color.green;
            }

            this.SelectRewardUIOnRoll(slotIndex - 1);

            yield return new WaitForSeconds(tick);
        }

        // Clears the roulette highlight before the result is announced, then the picked slot is
        // restyled below.
        this.ResetAllRewardUIOnRoll();

        yield return new WaitForSeconds(0.3f);

        this.SendPhaseEvent(EvntLobbyDeliveryPhase.PhaseType.Picked);

        if (this._txtDeliveryResult != null)
        {
            // The number switches to the one-based picked slot in red, for example _pickedIndex 2
            // shows "3".
            this._txtDeliveryResult.SetText((this._pickedIndex + 1).ToString());
            this._txtDeliveryResult.color = Color.red;
        }

        this.UpdatePickedDeliveryRewardUI();

        if (this._rewardsCache.Count >= this._pickedIndex)
        {
            DeliveryRewardInfo rinfo = this._rewardsCache[this._pickedIndex];
            // Legendary and higher rarities play the "02" variation of the clap sound. Lower
            // rarities play "01".
            if (rinfo.Rarity >= Rarity.Legendary)
            {
                MasterAudio.PlaySoundAndForget("MovingMart_Claps", 1.0f, null, 0.0f, "02");
            }
            else
            {
                MasterAudio.PlaySoundAndForget("MovingMart_Claps", 1.0f, null, 0.0f, "01");
            }
        }

        // The proceed button appears one second after the result and the roulette number is hidden
        // at the same moment.
        yield return new WaitForSeconds(1.0f);

        if (this._deliveryRewardProceedButton != null)
        {
            this._deliveryRewardProceedButton.SetActive(true);
        }

        if (this._deliveryNumber != null)
        {
            this._deliveryNumber.SetActive(false);
        }
    }

    // delegate.
    public void OnModifyLocalization()
    {
        // Fills {PROGRESS} in the current translation with the delivery progress over its maximum,
        // the progress part colored, for example 3 out of 10 shows as a colored 3 followed by
        // "/10"; an empty translation or a missing builder leaves it untouched.
        if (string.IsNullOrEmpty(Localize.MainTranslation) == true)
        {
            return;
        }

        StringBuilder sb = ResourceManager.Instance.StringBuilder;
        if (sb == null)
        {
            return;
        }

        int progress = CoreManager.Instance.DeliveryProgress;
        int maxValue = Common.Globals.MaxDeliveryProgress;

        sb.Length = 0;
        sb.AppendFormat("<#f38541>{0}</color>/{1}", progress, maxValue);
        Localize.MainTranslation = Localize.MainTranslation.Replace("{PROGRESS}", sb.ToString());
    }

    private void SendPhaseEvent(EvntLobbyDeliveryPhase.PhaseType phase)
    {
        // Picked and Finalize carry the current _pickedIndex; every other phase sends -1 so
        // listeners can tell no pick applies.
        EvntLobbyDeliveryPhase e = EventManager.Instance.GetEvent<EvntLobbyDeliveryPhase>();
        if (e == null)
        {
            return;
        }

        e.Phase = phase;

        switch (phase)
        {
            case EvntLobbyDeliveryPhase.PhaseType.Picked:
            case EvntLobbyDeliveryPhase.PhaseType.Finalize:
                e.PickedSlotIndex = this._pickedIndex;
                break;
            default:
                e.PickedSlotIndex = -1;
                break;
        }

        EventManager.Instance.QueueEvent(e);
    }

    private void SendRollIndexEvent(int roll_index)
    {
        EvntLobbyDeliveryBoxRollIndex e = EventManager.Instance.GetEvent<EvntLobbyDeliveryBoxRollIndex>();
        if (e == null)
        {
            return;
        }

        e.Index = roll_index;

        EventManager.Instance.QueueEvent(e);
    }

    private void SendBoxEvent(EvntLobbyDeliveryBox.EventType type, int slot_index)
    {
        EvntLobbyDeliveryBox e = EventManager.Instance.GetEvent<EvntLobbyDeliveryBox>();
        if (e == null)
        {
            return;
        }

        // BoxSlotIndex is the zero-based slot the box event refers to.
        e.Type = type;
        e.BoxSlotIndex = slot_index;

        EventManager.Instance.QueueEvent(e);
    }

    private void OnEvent(EvntBasecampDeliveryPhase e)
    {
        // Basecamp phases map to actions here: MovingMart_Ready starts the unveil, Roll_Ready
        // shows the roulette number as a white "?" and starts the roll, Restart_Ready brings back
        // the buy button; any other phase is ignored.
        switch (e.Phase)
        {
            case EvntBasecampDeliveryPhase.PhaseType.MovingMart_Ready:
                this.StartCoroutine(this.UnveilRewardsProcess());
                break;
            case EvntBasecampDeliveryPhase.PhaseType.Roll_Ready:
                if (this._deliveryNumber != null)
                {
                    this._deliveryNumber.SetActive(true);
                }

                if (this._txtDeliveryResult != null)
                {
                    this._txtDeliveryResult.SetText("?");
                    this._txtDeliveryResult.color = Color.white;
                }

                this.StartCoroutine(this.RollRewardsProcess());
                break;
            case EvntBasecampDeliveryPhase.PhaseType.Restart_Ready:
                this.ShowBuyButton();
                break;
        }
    }
}
