/*
 * Drives one platform building in the lobby. Awake caches its optional child objects and progress
 * widgets by child name. The owning region then calls OnRegionCreated to subscribe to lobby
 * events, and OnRegionActivated to match the lock, outline, selection and reward gauge to
 * CoreManager's current platform. A click only queues an EvntInputSelectPlatform carrying DataKey.
 * The visuals change later, when EvntLobbyPlatformSelect arrives and OnSelected or OnDeselected
 * runs. The _selected flag records whether selection visuals are on, so only the building that was
 * selected does deselection work.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;
using TMPro;
using DarkTonic.MasterAudio;
using Common;
using UnityEngine.EventSystems;

public class PlatformBuilding : MonoBehaviour, IPointerDownHandler, IPointerClickHandler
{
    /// <summary>
    /// Key of this platform. It is compared with CoreManager's current platform key and with event
    /// keys, and it is used to look up both PlatformInfo and the static platform data.
    /// </summary>
    public string DataKey;

    /// <summary>
    /// Optional child objects found by exact child name in Awake. Each stays null when its child is
    /// missing, which is why every use below checks for null first.
    /// </summary>
    private GameObject _selection;
    private GameObject _outline;
    private GameObject _activeSign;
    private GameObject _sign;
    private GameObject _lock;
    private Animator _animator;

    private GameObject _progress;
    /// <summary>
    /// Maps reward slots 1 to 6 to the "On" icon under Progress/{n}. A slot whose child is missing
    /// has no entry at all, so the TryGetValue calls in UpdateProgress skip it.
    /// </summary>
    private Dictionary<int, GameObject> _progressOnIcons;
    private RectTransform _rttrProgress;
    private TextMeshProUGUI _txtProgress;

    /// <summary>
    /// True while the selection visuals are shown. OnDeselected and the window-close handler only
    /// act on a building where this is set.
    /// </summary>
    private bool _selected;

    /// <summary>
    /// Full width of the gauge fill, captured in Awake. The fill is later set to a fraction of it;
    /// for example, 0.5 of a 200 wide gauge gives 100. It stays 0 if the gauge child is missing or
    /// is not a RectTransform.
    /// </summary>
    private float _kDefaultProgressGaugeWidth;

    /// <remarks>
    /// 게임오브젝트가 활성화되기 전에 호출된다.
    /// </remarks>
    private void Awake()
    {
        _animator = GetComponent<Animator>();

        Transform trSelection = transform.FindChild("Selection");
        if (trSelection != null)
        {
            _selection = trSelection.gameObject;
        }

        Transform trOutline = transform.FindChild("Outline");
        if (trOutline != null)
            _outline =trOutline.gameObject;

        Transform trActiveSign = transform.FindChild("Active Sign");
        if (trActiveSign != null)
            _activeSign = trActiveSign.gameObject;

        Transform trLock = transform.FindChild("Lock");
        if (trLock != null)
            _lock = trLock.gameObject;

        Transform trSign = transform.FindChild("Sign");
        if (trSign != null)
            _sign = trSign.gameObject;

        // Must run here so that UpdateProgress, called from OnRegionActivated and the window
        // event, finds the cached icons, gauge and text.
        InitializeProgress();
    }

	#region IPointerDownHandler interface
	public void OnPointerDown(UnityEngine.EventSystems.PointerEventData eventData)
	{

	}
	#endregion

	#region IPointerClickHandler interface
	public void OnPointerClick(UnityEngine.EventSystems.PointerEventData eventData)
	{
        // A click does not change visuals directly. The request goes through the event queue and
        // returns as EvntLobbyPlatformSelect, which then runs OnSelected on the matching building.
        SendSelectionEvent();
	}
	#endregion

    /// <summary>
    /// 마우스, 터치 등으로 선택되었을때 호출된다.
    /// </summary>
    private void OnSelected()
    {
        _selected = true;

        if (_animator != null)
            _animator.SetBool("Select", true);

        if (_selection != null)
            _selection.SetActive(true);

        if (_sign != null)
            _sign.SetActive(true);

        // Stops any instance still playing first, so repeated selections do not stack the same
        // sound. DataKey is passed as the variation argument of PlaySoundAndForget, with no pitch
        // override and no delay.
        MasterAudio.StopAllOfSound("Platform_Selection");
        MasterAudio.PlaySoundAndForget("Platform_Selection", 1.0f, null, 0.0f, DataKey);
    }

    /// <summary>
    /// 마우스, 터치 등으로 선택 해제되었을때 호출된다.
    /// </summary>
    private void OnDeselected()
    {
        _selected = false;

        if (_animator != null)
            _animator.SetBool("Select", false);

        if (_selection != null)
            _selection.SetActive(false);

        if (_sign != null)
            _sign.SetActive(false);
    }
    
    /// <summary>
    /// 리전이 최초로 생성되었을때 호출된다.
    /// </summary>
    public void OnRegionCreated()
    {
        // Subscribes the three OnEvent overloads; the generic type argument picks which overload
        // handles each event type.
        EventManager.Instance.AddListener<EvntLobbyPlatformActivate>(OnEvent);
        EventManager.Instance.AddListener<EvntLobbyPlatformSelect>(OnEvent);
        EventManager.Instance.AddListener<EvntLobbyPlatformSelectionWindow>(OnEvent);
    }

    /// <summary>
    /// 리전이 활성화되었을때 호출된다.
    /// </summary>
    public void OnRegionActivated()
    {
        string currentDataKey = CoreManager.Instance.CurrentPlatformKey;
        // With no current platform key, the method returns early and nothing is refreshed,
        // including the lock and the progress.
        if (string.IsNullOrEmpty(currentDataKey))
        {
            return;
        }

        // Only the building whose DataKey equals the current key exactly (an ordinal,
        // case-sensitive comparison) counts as current.
        bool current = currentDataKey.Equals(DataKey);

        PlatformInfo platforminfo = new PlatformInfo();
        bool valid = CoreManager.Instance.GetPlatformInfo(DataKey, out platforminfo);

        // The lock is updated only when the info lookup succeeds; it shows while the platform is
        // still locked.
        if (valid && _lock != null)
            _lock.SetActive(!platforminfo.Unlocked);

        // Selection and sign are reset on every building. The current one turns them back on
        // through OnSelected further down.
        if (_selection != null)
            _selection.SetActive(false);

        if (_sign != null)
            _sign.SetActive(false);

        if (_outline != null)
            _outline.SetActive(current);

        if (_activeSign != null)
            _activeSign.SetActive(current);

        UpdateProgress();

        if (current)
        {
            // A brand-new current platform plays the Activate trigger and asks CoreManager to mark
            // the platform as touched.
            if(platforminfo.BrandNew)
            {
                if (_animator != null)
                    _animator.SetTrigger("Activate");

                CoreManager.Instance.RequestMarkPlatformTouched(DataKey);
            }
            
            OnSelected();
        }
        else
        {
            // Non-current buildings run OnDeselected only if they were showing selection, so the
            // animator is not reset needlessly.
            if (_selected)
                OnDeselected();
        }
    }

    #region Progress
    /// <summary>
    /// 진행 GUI를 초기화한다.
    /// </summary>
    private void InitializeProgress()
    {
        // The shared StringBuilder builds the icon paths. If it is null, no "On" icons are cached
        // and the reward icons are never toggled.
        StringBuilder builder = ResourceManager.Instance.StringBuilder;

        _progressOnIcons = new Dictionary<int, GameObject>(6);

        Transform trProgress = transform.FindChild("Progress");
        if (trProgress != null)
        {
            _progress = trProgress.gameObject;
        }

        if (builder != null)
        {
            // Probes Progress/1/On through Progress/6/On. For example, i = 3 builds
            // "Progress/3/On". Setting Length to 0 clears the previous path first.
            for (int i = 1; i <= 6; ++i)
            {
                builder.Length = 0;
                builder.AppendFormat("Progress/{0}/On", i);

                Transform trIcon = transform.FindChild(builder.ToString());
                if (trIcon == null)
                    continue;

                _progressOnIcons.Add(i, trIcon.gameObject);
            }
        }

        Transform trGauge = transform.FindChild("Progress/Gauge/Current");
        if (trGauge != null)
        {
            // The cast yields null for a plain Transform; in that case both the gauge reference
            // and its width stay unset.
            _rttrProgress = trGauge as RectTransform;
            if (_rttrProgress != null)
                _kDefaultProgressGaugeWidth = _rttrProgress.sizeDelta.x;
        }

        Transform trCount = transform.FindChild("Progress/Gauge/Count");
        if(trCount != null)
        {
            _txtProgress = trCount.GetComponent<TextMeshProUGUI>();
        }
    }

    /// <summary>
    /// 진행 GUI를 업데이트한다.
    /// </summary>
    private void UpdateProgress()
    {
        // Needs both the runtime PlatformInfo and the static platform data. If either is missing,
        // the GUI is left as it was.
        PlatformInfo platformInfo = new PlatformInfo();
        bool valid = CoreManager.Instance.GetPlatformInfo(DataKey, out platformInfo);
        if (!valid)
            return;

        GameDataEditor.GDEPlatformData platformData = CoreManager.Instance.GetPlatformData(DataKey);
        if (platformData == null)
            return;

        // The progress group is shown only for unlocked platforms. A locked platform stops here,
        // without touching the icons or the gauge.
        if(_progress != null)
            _progress.SetActive(platformInfo.Unlocked);

        if (!platformInfo.Unlocked)
            return;

        if (_progressOnIcons != null)
        {
            GameObject goon;

            // Each reward slot's "On" icon mirrors the matching AchieveReward flag, for slots 1
            // through 6.
            if (_progressOnIcons.TryGetValue(1, out goon))
            {
                if (goon != null)
                    goon.SetActive(platformInfo.AchieveReward1);
            }

            if (_progressOnIcons.TryGetValue(2, out goon))
            {
                if (goon != null)
                    goon.SetActive(platformInfo.AchieveReward2);
            }

            if (_progressOnIcons.TryGetValue(3, out goon))
            {
                if (goon != null)
                    goon.SetActive(platformInfo.AchieveReward3);
            }

            if (_progressOnIcons.TryGetValue(4, out goon))
            {
                if (goon != null)
                    goon.SetActive(platformInfo.AchieveReward4);
            }

            if (_progressOnIcons.TryGetValue(5, out goon))
            {
                if (goon != null)
                    goon.SetActive(platformInfo.AchieveReward5);
            }

            if (_progressOnIcons.TryGetValue(6, out goon))
            {
                if (goon != null)
                    goon.SetActive(platformInfo.AchieveReward6);
            }
        }

        StringBuilder builder = ResourceManager.Instance.StringBuilder;

        // Progress is TotalViewer divided by the sixth reward threshold, clamped to 0..1. For
        // example, 1500 viewers against a threshold of 2000 gives 0.75, the text "75%", and a fill
        // of 0.75 times the default width. Above the threshold, it stays at 1.
        float percent = Mathf.Clamp01((float)platformInfo.TotalViewer / (float)platformData.reward_6_threshold);
        // Rounds down, so 0.999 shows as 99% and only a full gauge shows 100%.
        int intPercent = Mathf.FloorToInt(percent * 100.0f);
        float positionX = percent * _kDefaultProgressGaugeWidth;
        if(_txtProgress != null && builder != null)
        {
            builder.Length = 0;
            builder.AppendFormat("{0}%", intPercent);
            _txtProgress.SetText(builder.ToString());
        }

        if (_rttrProgress != null)
        {
            // Only the width changes; the fill keeps its current height.
            _rttrProgress.sizeDelta = new Vector2(positionX, _rttrProgress.sizeDelta.y);
        }
    }
    #endregion

    /// <summary>
    /// 현재 활성화된 플랫폼인지 여부를 반환한다.
    /// </summary>
    private bool IsCurrentActivatedPlatform()
    {
        var currentDataKey = CoreManager.Instance.CurrentPlatformKey;
        // True when the current platform key equals DataKey exactly.
        return currentDataKey.Equals(DataKey);
    }

    /// <summary>
    /// 선택 이벤트를 발송한다.
    /// </summary>
    private void SendSelectionEvent()
    {
        // Takes an event instance from EventManager, fills in DataKey and queues it. If no
        // instance is returned, the click is dropped.
        var e = EventManager.Instance.GetEvent<EvntInputSelectPlatform>();
        if (e == null)
            return;

        e.DataKey = DataKey;
        EventManager.Instance.QueueEvent(e);
    }

    /// <summary>
    /// 이벤트를 수신했을때 호출된다.
    /// </summary>
    private void OnEvent(EvntLobbyPlatformActivate e)
    {
        // An empty key changes nothing. Otherwise, the outline and the active sign show only on
        // the building whose key matches.
        if (string.IsNullOrEmpty(e.PlatformKey))
            return;

        bool current = e.PlatformKey.Equals(DataKey);

        if (_outline != null)
            _outline.SetActive(current);

        if (_activeSign != null)
            _activeSign.SetActive(current);
    }

    /// <summary>
    /// 이벤트를 수신했을때 호출된다.
    /// </summary>
    private void OnEvent(EvntLobbyPlatformSelect e)
    {
        // The matching building turns its selection on, and the previously selected one turns its
        // selection off. OnSelected replays the sound even if the building was already selected.
        if (e.PlatformKey.Equals(DataKey))
        {
            OnSelected();
        }
        else
        {
            if (_selected)
                OnDeselected();
        }
    }

    /// <summary>
    /// 이벤트를 수신했을때 호출된다.
    /// </summary>
    private void OnEvent(EvntLobbyPlatformSelectionWindow e)
    {
        // On open, this refreshes the lock, the brand-new activation and the progress. It stops
        // early if the platform info lookup fails.
        if (e.Open)
        {
            PlatformInfo platforminfo = new PlatformInfo();
            if (!CoreManager.Instance.GetPlatformInfo(DataKey, out platforminfo))
                return;

            if (_lock != null)
                _lock.SetActive(!platforminfo.Unlocked);

            if (platforminfo.BrandNew)
            {
                if (_animator != null)
                    _animator.SetTrigger("Activate");
                CoreManager.Instance.RequestMarkPlatformTouched(DataKey);
            }

            UpdateProgress();
        }
        else
        {
            // On close, this hides the selection and the sign but leaves the animator's Select
            // flag as it is, unlike OnDeselected.
            if (_selected)
            {
                _selected = false;

                if (_selection != null)
                    _selection.SetActive(false);

                if (_sign != null)
                    _sign.SetActive(false);
            }
        }
    }
}
