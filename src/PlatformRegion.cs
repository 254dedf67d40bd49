/*
 * Shows one lobby region as a pooled selection entry. When used, it reads the region's unlock
 * state from CoreManager and shows its buildings if the region is unlocked. It lets each child
 * PlatformBuilding subscribe to events, and subscribes itself to the selection-window and
 * activation-result events until it returns to the pool. While the region is locked, opening the
 * selection window recomputes up to three unlock conditions, fills each gauge and count, and
 * writes newly met conditions back to CoreManager. The activation button enables once all three
 * conditions are met; pressing it queues a request, and the result event reveals the buildings and
 * activates them.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.EventSystems;
using Common;
using I2.Loc;

/// <summary>
/// 플랫폼 지역
/// </summary>
public class PlatformRegion : SelectionEntry, IPointerDownHandler, IPointerClickHandler
{
    public Sprite TitleSprite;
    
    [HideInInspector]
    public string RegionKey;

    private GameObject _buildings;
    private GameObject _progressPanel;
    /// <summary>
    /// The same object as _buildings, kept as a Transform so the child PlatformBuildings can be
    /// walked.
    /// </summary>
    private Transform _trBuildings;
    private Button _btnActivation;

    /// <summary>
    /// Widgets of one unlock-condition row. Any member is null if its child was missing.
    /// </summary>
    private struct ProgressGUI
    {
        public GameObject Progress;
        public RectTransform RttrGauge;
        public TextMeshProUGUI TxtCount;
    }

    /// <summary>
    /// Maps condition index 1 to 3 to its row. A missing row has no entry, so its update is
    /// skipped.
    /// </summary>
    private Dictionary<int, ProgressGUI> _progresses;
    /// <summary>
    /// The gauge size of row 1 at load time. It is used as the full size for all three rows.
    /// </summary>
    private Vector2 _kDefaultGaugeSize;

    /// <summary>
    /// 게임오브젝트가 활성화되기 전에 호출된다.
    /// </summary>
    override protected void Awake()
    {
        base.Awake();

        Transform trBuildings = transform.FindChild("Buildings");
        if (trBuildings != null)
        {
            _buildings = trBuildings.gameObject;
            _trBuildings = trBuildings;
        }

        InitializeProgress();
    }

    /// <summary>
    /// 사용되기 직전에 호출된다.
    /// </summary>
    override public void OnUsed(Transform parent)
    {
        base.OnUsed(parent);

        RegionInfo regionInfo = new RegionInfo();
        // If either the region info or the region data lookup fails, nothing is shown or
        // subscribed for this use.
        if (!CoreManager.Instance.GetRegionInfo(RegionKey, out regionInfo))
        {
            return;
        }

        GameDataEditor.GDERegionData regionData = CoreManager.Instance.GetRegionData(RegionKey);
        if (regionData == null)
        {
            return;
        }

        if (_buildings != null)
            _buildings.SetActive(regionInfo.Unlocked);

        // ActivateBuildings runs before WakeUpBuildings, so each building syncs its visuals from
        // CoreManager before it adds its own event listeners.
        if(regionInfo.Unlocked)
        {
            ActivateBuildings();
        }

        WakeUpBuildings();

        // These listeners are removed in OnReturnToObjectPool, so a pooled instance stops reacting
        // while it is unused.
        EventManager.Instance.AddListener<EvntLobbyPlatformSelectionWindow>(OnEvent);
        EventManager.Instance.AddListener<EvntLobbyRegionActivationResult>(OnEvent);
    }

    /// <summary>
    /// 오브젝트 풀로 반환된 직후에 호출된다.
    /// </summary>
    override public void OnReturnToObjectPool()
    {
        base.OnReturnToObjectPool();

        EventManager.Instance.RemoveListener<EvntLobbyPlatformSelectionWindow>(OnEvent);
        EventManager.Instance.RemoveListener<EvntLobbyRegionActivationResult>(OnEvent);
    }

    #region IPointerDownHandler interface
    public void OnPointerDown(UnityEngine.EventSystems.PointerEventData eventData)
    {

    }
    #endregion

    #region IPointerClickHandler interface
    public void OnPointerClick(UnityEngine.EventSystems.PointerEventData eventData)
    {
        // Clicking the region queues a region info selection event that carries RegionKey.
        SendRegionInfoSelectionEvent();
    }
    #endregion

    #region SelectionEntry 
    public override void OnSelected()
    {

    }

    public override void OnDeselected()
    {

    }
    #endregion SelectionEntry 

    #region Progress
    /// <summary>
    /// 진행 GUI를 초기화한다.
    /// </summary>
    private void InitializeProgress()
    {
        // Rows are looked up under "Progress Panel". Without that panel the map stays empty, and
        // each later row update returns early.
        _progresses = new Dictionary<int, ProgressGUI>(4);

        Transform trProgressPanel = transform.FindChild("Progress Panel");
        if (trProgressPanel == null)
            return;

        _progressPanel = trProgressPanel.gameObject;

        Transform trProgress1 = trProgressPanel.FindChild("Progress 1");
        if(trProgress1 != null)
        {
            ProgressGUI gui = new ProgressGUI();
            gui.Progress = trProgress1.gameObject;

            Transform trGauge = trProgress1.FindChild("Gauge");
            if (trGauge != null)
            {
                gui.RttrGauge = trGauge as RectTransform;
            }

            Transform trCount = trProgress1.FindChild("Count");
            if(trCount != null)
            {
                gui.TxtCount = trCount.GetComponent<TextMeshProUGUI>();
            }

            // Only row 1 supplies the reference gauge size; rows 2 and 3 are scaled from the same
            // value.
            if (gui.RttrGauge != null)
            {
                _kDefaultGaugeSize = gui.RttrGauge.sizeDelta;
            }

            _progresses.Add(1, gui);
        }

        Transform trProgress2 = trProgressPanel.FindChild("Progress 2");
        if (trProgress2 != null)
        {
            ProgressGUI gui = new ProgressGUI();
            gui.Progress = trProgress2.gameObject;

            Transform trGauge = trProgress2.FindChild("Gauge");
            if (trGauge != null)
            {
                gui.RttrGauge = trGauge as RectTransform;
            }

            Transform trCount = trProgress2.FindChild("Count");
            if (trCount != null)
            {
                gui.TxtCount = trCount.GetComponent<TextMeshProUGUI>();
            }

            _progresses.Add(2, gui);
        }

        Transform trProgress3 = trProgressPanel.FindChild("Progress 3");
        if (trProgress3 != null)
        {
            ProgressGUI gui = new ProgressGUI();
            gui.Progress = trProgress3.gameObject;

            Transform trGauge = trProgress3.FindChild("Gauge");
            if (trGauge != null)
            {
                gui.RttrGauge = trGauge as RectTransform;
            }

            Transform trCount = trProgress3.FindChild("Count");
            if (trCount != null)
            {
                gui.TxtCount = trCount.GetComponent<TextMeshProUGUI>();
            }

            _progresses.Add(3, gui);
        }

        Transform trActivationButton = trProgressPanel.FindChild("Activation Button");
        if(trActivationButton != null)
        {
            _btnActivation = trActivationButton.GetComponent<Button>();
            if (_btnActivation != null)
            {
                // Clears existing listeners first, so this handler is the only one that runs on
                // click.
                _btnActivation.onClick.RemoveAllListeners();
                _btnActivation.onClick.AddListener(() =>
                {
                    SendRegionActivationRequestEvent();
                });
            }
        }
    }

    /// <summary>
    /// 진행 GUI를 업데이트한다.
    /// </summary>
    private void UpdateProgress()
    {
        // An unlocked region just shows its buildings and hides the progress panel; no conditions
        // are rechecked.
        RegionInfo regionInfo = new RegionInfo();
        if (!CoreManager.Instance.GetRegionInfo(RegionKey, out regionInfo))
            return;

        if(regionInfo.Unlocked)
        {
            if (_buildings != null)
                _buildings.SetActive(true);

            if (_progressPanel != null)
                _progressPanel.SetActive(false);
        }
        else
        {
            // Each call can set its flag to true through ref when the condition is newly met. That
            // way the button check and the saved RegionInfo below see the updated values.
            UpdateProgress(1, ref regionInfo.AchieveCondition1);
            UpdateProgress(2, ref regionInfo.AchieveCondition2);
            UpdateProgress(3, ref regionInfo.AchieveCondition3);

            bool unlocked = regionInfo.Unlocked;
            bool achieve1 = regionInfo.AchieveCondition1;
            bool achieve2 = regionInfo.AchieveCondition2;
            bool achieve3 = regionInfo.AchieveCondition3;

            // The button becomes clickable only when all three conditions are achieved. For
            // example, counts of 5/5, 3/3 and 2/4 leave it disabled.
            UpdateActivationButton(!unlocked && achieve1 && achieve2 && achieve3);

            // Writes the possibly updated achievement flags back to CoreManager, so a condition
            // met once is not recounted later.
            CoreManager.Instance.UpdateRegionInfo(RegionKey, regionInfo);
        }
    }

    /// <summary>
    /// 진행 GUI를 업데이트한다.
    /// </summary>
    private void UpdateProgress(int index, ref bool achieved)
    {
        // Returns without changing achieved if the row, the builder or the region data is missing.
        if (_progresses == null)
            return;

        ProgressGUI gui;
        if (!_progresses.TryGetValue(index, out gui))
            return;

        StringBuilder builder = ResourceManager.Instance.StringBuilder;
        if (builder == null)
            return;

        GameDataEditor.GDERegionData regionData = CoreManager.Instance.GetRegionData(RegionKey);
        if (regionData == null)
            return;

        int conditionType = -1;
        int conditionValue = -1;
        string conditionData = string.Empty;

        // Picks the type, the target count and the string argument of condition 1, 2 or 3 from the
        // region data. Any other index returns.
        switch (index)
        {
            case 1:
                conditionType = regionData.unlock_condition1;
                conditionValue = regionData.unlock_condition1_int_1;
                conditionData = regionData.unlock_condition1_string_1;
                break;

            case 2:
                conditionType = regionData.unlock_condition2;
                conditionValue = regionData.unlock_condition2_int_1;
                conditionData = regionData.unlock_condition2_string_1;
                break;

            case 3:
                conditionType = regionData.unlock_condition3;
                conditionValue = regionData.unlock_condition3_int_1;
                conditionData = regionData.unlock_condition3_string_1;
                break;

            default:
                return;
        }

        // A condition already achieved shows a full-size gauge and the localized "complete" text,
        // without recounting.
        if(achieved)
        {
            if (gui.Progress != null)
                gui.Progress.SetActive(true);

            if (gui.RttrGauge != null)
            {
                gui.RttrGauge.sizeDelta = _kDefaultGaugeSize;
            }

            if (gui.TxtCount != null)
            {
                gui.TxtCount.SetText(ScriptLocalization.Get("Common/complete"));
            }
        }
        else
        {
            // A condition type of 0 or less hides the row and leaves achieved unchanged.
            if (conditionType > 0)
            {
                // The current count for this condition, computed from its type, target and string
                // argument.
                int value = GameLogicUtility.CalculateRegionUnlockConditionCount(conditionType, conditionValue, conditionData);

                if (gui.Progress != null)
                    gui.Progress.SetActive(true);

                // The gauge is scaled only for a positive target. For example, 30 of 120 gives
                // 0.25, so a 200 x 20 default becomes 50 x 20.
                if(gui.RttrGauge != null && conditionValue > 0)
                {
                    float percent = Mathf.Clamp01((float)value / (float)conditionValue);
                    float positionX = percent * _kDefaultGaugeSize.x;
                    gui.RttrGauge.sizeDelta = new Vector2(positionX, _kDefaultGaugeSize.y);
                }

                builder.Length = 0;
                // Reaching the target shows "complete" and sets achieved through ref, so the
                // caller records it. Otherwise the text reads like "30/120", with N0 grouping.
                if (value >= conditionValue)
                {
                    builder.Append(ScriptLocalization.Get("Common/complete"));
                    achieved = true;
                }    
                else
                    builder.AppendFormat("{0:N0}/{1:N0}", value, conditionValue);

                if (gui.TxtCount != null)
                {
                    gui.TxtCount.SetText(builder.ToString());
                }
            }
            else
            {
                if (gui.Progress != null)
                    gui.Progress.SetActive(false);
            }
        }
    }

    private void UpdateActivationButton(bool enable)
    {
        // The button stays clickable or not until the next progress update changes it.
        if(_btnActivation != null)
            _btnActivation.interactable = enable;
    }
    #endregion

    /// <summary>
    /// 최초 호출(OnRegionCreated)을 트리거할 수 있도록 관리합니다.
    /// 플랫폼 빌딩 오브젝트가 2레벨 이상의 깊이에 있기 때문에 수동으로 트리거 해줍니다.
    /// 지역 빌딩은 PlatformRegion 이며, 1레벨, 플랫폼 빌딩은 2레벨에 있습니다.
    /// </summary>
    private void WakeUpBuildings()
    {
        if (_trBuildings == null)
            return;

        // Only direct children of Buildings are visited, and children without a PlatformBuilding
        // are skipped.
        for(int i=0; i<_trBuildings.childCount; ++i)
        {
            Transform trPlatform = _trBuildings.GetChild(i);
            if (trPlatform == null)
                continue;

            PlatformBuilding building = trPlatform.GetComponent<PlatformBuilding>();
            if (building == null)
                continue;

            // Each call adds that building's three event listeners.
            building.OnRegionCreated();
        }
    }

    /// <summary>
    /// 빌딩을 활성화한다.
    /// </summary>
    private void ActivateBuildings()
    {
        if (_trBuildings == null)
            return;

        for (int i = 0; i < _trBuildings.childCount; ++i)
        {
            Transform trPlatform = _trBuildings.GetChild(i);
            if (trPlatform == null)
                continue;

            PlatformBuilding building = trPlatform.GetComponent<PlatformBuilding>();
            if (building == null)
                continue;

            // Lets each direct child building refresh its lock, outline, selection and progress
            // against the current platform key.
            building.OnRegionActivated();
        }
    }

    #region EVENT HANDLING
    /// <summary>
    /// 지역을 개방하기 위한 이벤트를 발송한다.
    /// </summary>
    private void SendRegionActivationRequestEvent()
    {
        EvntLobbyRegionActivationRequest e = EventManager.Instance.GetEvent<EvntLobbyRegionActivationRequest>();
        // If EventManager returns no event instance, the activation request is dropped.
        if (e == null)
            return;

        e.RegionKey = RegionKey;
        EventManager.Instance.QueueEvent(e);
    }

    /// <summary>
    /// 지역정보 선택 메시지를 발송한다.
    /// </summary>
    private void SendRegionInfoSelectionEvent()
    {
        EvntInputSelectRegionInfo e = EventManager.Instance.GetEvent<EvntInputSelectRegionInfo>();
        if (e == null)
            return;

        e.RegionKey = RegionKey;
        EventManager.Instance.QueueEvent(e);
    }

    /// <summary>
    /// 이벤트를 수신했을때 호출된다.
    /// </summary>
    private void OnEvent(EvntLobbyPlatformSelectionWindow e)
    {
        // Only opening the window refreshes the progress; closing it does nothing here.
        if(e.Open)
        {
            UpdateProgress();
        }
    }

    /// <summary>
    /// 이벤트를 수신했을때 호출된다.
    /// </summary>
    private void OnEvent(EvntLobbyRegionActivationResult e)
    {
        // Every region receives every result event, but only the region with the matching key
        // reveals its buildings and hides its progress panel.
        if(e.RegionKey.Equals(RegionKey))
        {
            if (_buildings != null)
                _buildings.SetActive(true);

            if (_progressPanel != null)
                _progressPanel.SetActive(false);
        }

        RegionInfo regionInfo = new RegionInfo();
        // Every region, matching or not, rechecks its own unlock state and, if unlocked,
        // reactivates its buildings. This refreshes which building shows as the current platform.
        if (CoreManager.Instance.GetRegionInfo(RegionKey, out regionInfo))
        {
            if(regionInfo.Unlocked)
            {
                ActivateBuildings();
            }
        }
    }
    #endregion EVENT HANDLING
}
