using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using DarkTonic.MasterAudio;
using I2.Loc;
using TMPro;
using Common.ObjectModel;
using Common;
using GameDataEditor;
using Newtonsoft.Json;

/// <summary>
/// 게임 종료 후 나타나는 결과 창을 관리합니다.
/// </summary>
public class InGameResult : MonoBehaviour {
    #region Nested: CrimeMeterGUI
    private struct CrimeMeterGUI {
        public Image ImgStar;
        public GameObject Highlight;
    }
    #endregion

    #region Nested: RewardGUI
    private struct RewardGUI {
        public GameObject Check;
        public GameObject Active;
        public GameObject Next;
        public GameObject NextUnderline;
        public Image ImgIcon;
        public GameObject Count;
        public TextMeshProUGUI TxtCount;
        public TextMeshProUGUI TxtThreshold;
        public GameObject AchievedEffect;
    }
    #endregion

    #region Nested: NotificationInfo
    private struct NotificationInfo {
        public int Category;
        public string DataKey;
    }
    #endregion

    #region Inspector

    public Sprite[] CrimeStarSprite;

    #endregion

    #region Components

    private Animator _animator;

    #endregion

    #region Crime Meter GUI

    private TextMeshProUGUI _txtGameTime;
    private Dictionary<int, CrimeMeterGUI> _crimeMeterGUI;

    #endregion

    #region Result Panel GUI

    private GameObject _resultPanel;
    private GameObject _newRecordMark;
    private GameObject _resultStarDetail;
    private GameObject _resultLikeDetail;
    private GameObject _resultNextButton;
    private GameObject _resultAdButton;
    private RectTransform _rttrResultPanel;
    private CanvasGroup _cgResultStarDetail;
    private CanvasGroup _cgResultLikeDetail;
    private TextMeshProUGUI _txtResultViewerCount;
    private TextMeshProUGUI _txtResultStarCount;
    private TextMeshProUGUI _txtResultLikeCount;
    private TextMeshProUGUI _txtResultAttentionLevel;
    private TextMeshProUGUI _txtResultDevastatorLevel;
    private TextMeshProUGUI _txtResultCriminalLevel;
    private TextMeshProUGUI _txtResultAPCount;
    private TextMeshProUGUI _txtResultMapItemCount;
    private TextMeshProUGUI _txtResultViewerGiftCount;
    private TextMeshProUGUI _txtResultRecordCount;
    private TextMeshProUGUI _txtResultSkillCount;
    private TextMeshProUGUI _txtResultCommissionTitle;
    private TextMeshProUGUI _txtResultCommissionCount;
    private TextMeshProUGUI _txtResultLikeBasicCount;
    private TextMeshProUGUI _txtResultLikeBonusTitle;
    private TextMeshProUGUI _txtResultLikeBonusCount;
    private readonly Color _kDefaultRewardCountColor = new Color(0.145f, 0.149f, 0.153f, 1f);
    private readonly Color _kNextRewardCountColor = Color.white;
    private int _originalStarCount;
    private int _starCommission;

    #endregion

    #region Reward Panel GUI

    private GameObject _rewardPanel;
    private GameObject _rewardFinalAchievedBack;
    private GameObject _rewardFinalCheck;
    private GameObject _rewardReturnButton;
    private RectTransform _rttrRewardPanel;
    private RectTransform _rttrRewardGauge;
    private RectTransform _rttrRewardSlider;
    private Image _imgRewardFinalIcon;
    private Animator _animatorFinalSlot;
    private TextMeshProUGUI _txtRewardViewerCount;
    private TextMeshProUGUI _txtRewardSliderCount;
    private TextMeshProUGUI _txtRewardFinalCount;
    private Dictionary<int, RewardGUI> _rewardGUI;
    private PlatformInfo _prevPlatformInfo;
    private Vector2 _kDefaultRewardGaugeSize;

    #endregion

    #region Ranking GUI

    private RectTransform _rttrRankingPanel;
    private TextMeshProUGUI _txtRankingCount;
    private TextMeshProUGUI _txtRankingScore;
    private Dictionary<string, string> _wwwContainer;
    private readonly Vector2 _kRankingEnterStartPosition = new Vector2(450f, -10f);
    private readonly Vector2 _kRankingEnterDestPosition = new Vector2(0f, -10f);
    private RankingResultInfo _rankingResult;
    private bool _receiveRanking;

    #endregion

    #region Notification GUI

    private RectTransform _rttrNotification;
    private Image _imgNotificationIcon;
    private TextMeshProUGUI _txtNotificationDescription;
    private bool _onNotification;
    private readonly Vector2 _kNotiEnterStartPosition = new Vector2(0f, -50f);
    private readonly Vector2 _kNotiEnterDestPosition = new Vector2(0f, 40f);
    private List<NotificationInfo> _notificationQueue;

    #endregion

    #region Unity Methods

    private void Awake() {
        _animator = GetComponent<Animator>();
        Transform trans = transform.FindChild("Monitor/Offline");
        if (trans != null) {
            _txtGameTime = trans.GetComponent<TextMeshProUGUI>();
        }
        InitializeCrimeMeter();
        InitializeResultPanel();
        InitializeRewardPanel();
        InitializeRankingPanel();
        InitializeNotification();
    }

    private void Update() {
        UpdateNotification();
    }

    #endregion

    #region Public Methods

    /// <summary>
    /// 결과 창을 띄우고 연출을 시작합니다.
    /// </summary>
    public void StartProcess() {
        // 이전의 플랫폼 정보를 불러옵니다.
        if (!CoreManager.Instance.GetCurrentPlatformInfo(out _prevPlatformInfo)) {
            return;
        }

        // 엔진의 진행 정보를 갱신합니다.
        CoreManager.Instance.ProcessPlatformProgress(GameManager.Instance.CurrentViewerCount);

        // 초기 수익과 수수료를 계산하여 보유 재화에 반영합니다.
        ProcessInitialIncome();

        // 랭킹에 기록을 추가합니다.
        SendMyScore();

        // 결과 패널을 초기화합니다.
        UpdateGameTime();
        UpdateCrimeMeter();
        if(_rttrResultPanel != null) {
            _rttrResultPanel.anchoredPosition = Vector2.zero;
        }
        if (_rttrRewardPanel != null) {
            _rttrRewardPanel.anchoredPosition = Vector2.zero;
        }
        if (_rttrNotification != null) {
            _rttrNotification.anchoredPosition = _kNotiEnterStartPosition;
        }
        if (_rttrRankingPanel != null) {
            _rttrRankingPanel.anchoredPosition = _kRankingEnterStartPosition;
        }
        if (_resultPanel != null) {
            _resultPanel.SetActive(true);
        }
        if (_rewardPanel != null) {
            _rewardPanel.SetActive(false);
        }

        // 애니메이션을 출력합니다.
        if (_animator != null) {
            _animator.Play("Activate", 0, 0.0f);    // Hard-Coding.
        }

        // GUI 요소를 초기화합니다.
        InitiateResultPanel();

        // 알림 패널을 초기화합니다.
        _onNotification = false;
    }

    #endregion

    #region Protected Methods

    /// <summary>
    /// 초기 소득 계산 및 적용
    /// </summary>
    private void ProcessInitialIncome() {
        int viewer = GameManager.Instance.CurrentViewerCount;
        float commissionPercent = CoreManager.Instance.CalculatePlatformCommission();
        
        #region Star
        int starCount = GameManager.Instance.CurrentStarCount;
        int bonusStarCount = 0;
        if (viewer > _prevPlatformInfo.ViewerRecord) {   // New Record
            bonusStarCount = Globals.NewRecordReward;
        }
        _originalStarCount = starCount + bonusStarCount; // 신기록 수익이 추가된 상태의 보유 재화량. (첫 수익 연출 직전의 보유 재화량)
        _starCommission = Mathf.FloorToInt(_originalStarCount * commissionPercent * 0.01f); // 수수료 수익량.
        int finalStarCount = Mathf.Max(0, _originalStarCount - _starCommission);  // 실제 총 보유 재화량 (수수료가 적용된 보유 재화량)

        #endregion

        #region Like
        int likeCount = GameManager.Instance.CurrentLikeCount;
        UserStatusType stype = UserStatusType.Like_Result_Bonus;
        float viewerBonusPercent = CoreManager.Instance.GetUserStatus(stype);
        int likeBonus = Mathf.CeilToInt(viewer * (viewerBonusPercent * 0.01f)); // 시청자 기반 수익 & 올림.
        int finalLikeCount = likeCount + likeBonus;

        #endregion

        // 보유재화 갱신
        CoreManager.Instance.UpdateStar(finalStarCount, true);
        CoreManager.Instance.UpdateLike(finalLikeCount, true);
    }

    /// <summary>
    /// 결과 종료 버튼 클릭 시 호출되는 메소드. Inspector를 통해 연결합니다.
    /// </summary>
    public void OnClickResultNextButton() {
        if(_rewardPanel != null) {
            _rewardPanel.SetActive(true);
        }
        if (_animator != null) {
            _animator.SetTrigger("Reward");
        }

        // 보상 체크 박스 설정.
        InitiateRewards();
    }

    /// <summary>
    /// 로비로 돌아가기 버튼 클릭 시 호출되는 메소드 Inspector를 통해 연결.
    /// </summary>    
    public void OnClickReturnToLobbyButton() {
        StopAllCoroutines();
        _onNotification = false;
        if(_notificationQueue != null) {
            _notificationQueue.Clear();
        }
        CoreManager.Instance.ReturnToLobby();
    }
    #endregion

    #region Animation Methods

    // Animation Event에 의해 호출됩니다.
    public void OnAnimationEvent(string event_name) {
        if (event_name.Equals("End_Enter_Result")) {
            StopAllCoroutines();
            StartCoroutine(ResultPanelProcess());
        }
        else if (event_name.Equals("End_Enter_Reward")) {
            StartCoroutine(RewardPanelProcess());
        }
    }

    private void OnClickAdButton()
    {
        if(_resultAdButton != null) {
            _resultAdButton.SetActive(false);
        }
    }

    #endregion

    #region Crime Meter Methods
    private void UpdateGameTime() {
        if (_txtGameTime == null) {
            return;
        }
        StringBuilder sb = ResourceManager.Instance.StringBuilder;
        if (sb == null) {
            return;
        }

        float gameTimeSec = GameManager.Instance.GameTime;
        TimeSpan span = TimeSpan.FromSeconds(gameTimeSec);
        sb.Length = 0;
        sb.AppendFormat("OFFLINE ({0:D2}:{1:D2})", span.Minutes, span.Seconds);
        _txtGameTime.SetText(sb.ToString());
    }

    private void InitializeCrimeMeter() {
        _crimeMeterGUI = new Dictionary<int, CrimeMeterGUI>(6);
        Transform tr_crime_meter = transform.FindChild("Monitor/Crime Meter");
        if (tr_crime_meter == null) {
            return;
        }
        for (int meter = 1; meter <= 6; meter++) {
            Transform tr = tr_crime_meter.FindChild(meter.ToString());
            if (tr == null) {
                continue;
            }
            CrimeMeterGUI meter_GUI = new CrimeMeterGUI();
            meter_GUI.ImgStar = tr.GetComponent<Image>();
            Transform tr_highlight = tr.FindChild("Highlight");
            if(tr_highlight != null) {
                meter_GUI.Highlight = tr_highlight.gameObject;
            }
            _crimeMeterGUI.Add(meter, meter_GUI);
        }
    }

    private void UpdateCrimeMeter() {
        if (_crimeMeterGUI == null) {
            return;
        }
        if(CrimeStarSprite == null) {
            return;
        }
        if(CrimeStarSprite.Length < 2) {
            return;
        }

        int currentCrimeLevel = GameManager.Instance.CrimeLevel;
        for (int i = 1; i <= 6; i++) {
            CrimeMeterGUI mtGUI;
            if (!_crimeMeterGUI.TryGetValue(i, out mtGUI)) {
                continue;
            }
            // 별 설정.
            if(mtGUI.ImgStar != null) {
                mtGUI.ImgStar.sprite = (i <= currentCrimeLevel) ? CrimeStarSprite[0] : CrimeStarSprite[1];
                mtGUI.ImgStar.SetNativeSize();
            }
            if(currentCrimeLevel > 3 && mtGUI.Highlight != null) {
                mtGUI.Highlight.SetActive(i <= currentCrimeLevel);
            }
            else if (mtGUI.Highlight != null) {
                mtGUI.Highlight.SetActive(false);
            }
        }
    }

    #endregion

    #region Result Methods

    private void InitializeResultPanel() {
        Transform tr_root = transform.FindChild("Panel/Result");
        if (tr_root != null) {
            _resultPanel = tr_root.gameObject;
            _rttrResultPanel = tr_root as RectTransform;
        }

        Transform tr_viewer = transform.FindChild("Panel/Result/Body/Viewer/Count");
        if (tr_viewer != null) {
            _txtResultViewerCount = tr_viewer.GetComponent<TextMeshProUGUI>();
        }
        Transform tr_new_record = transform.FindChild("Panel/Result/Body/Viewer/New Record");
        if(tr_new_record != null) {
            _newRecordMark = tr_new_record.gameObject;
        }
        Transform tr_star = transform.FindChild("Panel/Result/Body/Money/Star/Count");
        if (tr_star != null) {
            _txtResultStarCount = tr_star.GetComponent<TextMeshProUGUI>();
        }
        Transform tr_like = transform.FindChild("Panel/Result/Body/Money/Like/Count");
        if (tr_like != null) {
            _txtResultLikeCount = tr_like.GetComponent<TextMeshProUGUI>();
        }
        Transform tr_star_detail = transform.FindChild("Panel/Result/Body/Star Detail");
        if (tr_star_detail != null) {
            _resultStarDetail = tr_star_detail.gameObject;
            _cgResultStarDetail = tr_star_detail.GetComponent<CanvasGroup>();
        }
        Transform tr_like_detail = transform.FindChild("Panel/Result/Body/Like Detail");
        if(tr_like_detail != null) {
            _resultLikeDetail = tr_like_detail.gameObject;
            _cgResultLikeDetail = tr_like_detail.GetComponent<CanvasGroup>();
        }
        Transform tr_attention = transform.FindChild("Panel/Result/Body/Star Detail/Action Category/Icons/Attention/Level");
        if(tr_attention != null) {
            _txtResultAttentionLevel = tr_attention.GetComponent<TextMeshProUGUI>();
        }
        Transform tr_devastator = transform.FindChild("Panel/Result/Body/Star Detail/Action Category/Icons/Devastator/Level");
        if (tr_devastator != null) {
            _txtResultDevastatorLevel = tr_devastator.GetComponent<TextMeshProUGUI>();
        }
        Transform tr_criminal = transform.FindChild("Panel/Result/Body/Star Detail/Action Category/Icons/Criminal/Level");
        if(tr_criminal != null) {
            _txtResultCriminalLevel = tr_criminal.GetComponent<TextMeshProUGUI>();
        }
        Transform tr_actionprogress_income = transform.FindChild("Panel/Result/Body/Star Detail/Action Category/Count");
        if (tr_actionprogress_income != null) {
            _txtResultAPCount = tr_actionprogress_income.GetComponent<TextMeshProUGUI>();
        }
        Transform tr_mapitem_income = transform.FindChild("Panel/Result/Body/Star Detail/Map/Count");
        if(tr_mapitem_income != null) {
            _txtResultMapItemCount = tr_mapitem_income.GetComponent<TextMeshProUGUI>();
        }
        Transform tr_viewer_income = transform.FindChild("Panel/Result/Body/Star Detail/Viewer/Count");
        if(tr_viewer_income != null) {
            _txtResultViewerGiftCount = tr_viewer_income.GetComponent<TextMeshProUGUI>();
        }
        Transform tr_newrecord = transform.FindChild("Panel/Result/Body/Star Detail/New Record/Count");
        if(tr_newrecord != null) {
            _txtResultRecordCount = tr_newrecord.GetComponent<TextMeshProUGUI>();
        }
        Transform tr_skill = transform.FindChild("Panel/Result/Body/Star Detail/Skill/Count");
        if(tr_skill != null) {
            _txtResultSkillCount = tr_skill.GetComponent<TextMeshProUGUI>();
        }
        Transform tr_commission_title = transform.FindChild("Panel/Result/Body/Star Detail/Commission/Title");
        if(tr_commission_title != null) {
            _txtResultCommissionTitle = tr_commission_title.GetComponent<TextMeshProUGUI>();
        }
        Transform tr_commission = transform.FindChild("Panel/Result/Body/Star Detail/Commission/Count");
        if (tr_commission != null) {
            _txtResultCommissionCount = tr_commission.GetComponent<TextMeshProUGUI>();
        }
        Transform tr_basic_like = transform.FindChild("Panel/Result/Body/Like Detail/Basic/Count");
        if (tr_basic_like != null) {
            _txtResultLikeBasicCount = tr_basic_like.GetComponent<TextMeshProUGUI>();
        }
        Transform tr_bonus_like_title = transform.FindChild("Panel/Result/Body/Like Detail/Bonus/Title");
        if(tr_bonus_like_title != null) {
            _txtResultLikeBonusTitle = tr_bonus_like_title.GetComponent<TextMeshProUGUI>();
        }
        Transform tr_bonus_like = transform.FindChild("Panel/Result/Body/Like Detail/Bonus/Count");
        if (tr_bonus_like != null) {
            _txtResultLikeBonusCount = tr_bonus_like.GetComponent<TextMeshProUGUI>();
        }

        Transform tr_next_button = transform.FindChild("Panel/Result/Next Button");
        if (tr_next_button != null) {
            _resultNextButton = tr_next_button.gameObject;
        }
        Transform tr_ad_button = transform.FindChild("Panel/Result/Ad Button");
        if (tr_ad_button != null) {
            _resultAdButton = tr_ad_button.gameObject;
            Button button = tr_ad_button.GetComponent<Button>();
            if(button != null) {
                button.onClick.AddListener(() =>
                {
                    OnClickAdButton();
                    CoreManager.Instance.ShowCommissionFreeRewardAd(HandleNoCommitionAdResult);
                });
            }
        }
    }

    private void InitiateResultPanel() {
        if(_newRecordMark != null) {
            _newRecordMark.SetActive(false);
        }
        if (_txtResultViewerCount != null) {
            _txtResultViewerCount.SetText("0");
        }
        if(_txtResultStarCount != null) {
            _txtResultStarCount.SetText("0");
        }
        if (_txtResultLikeCount != null) {
            _txtResultLikeCount.SetText("0");
        }
        if(_resultStarDetail != null) {
            _resultStarDetail.SetActive(false);
        }
        if (_resultLikeDetail != null) {
            _resultLikeDetail.SetActive(false);
        }
        if(_resultNextButton != null) {
            _resultNextButton.SetActive(false);
        }
        if(_resultAdButton != null) {
            _resultAdButton.SetActive(false);
        }
    }

    private void UpdateStarDetail() {
        StringBuilder sb = ResourceManager.Instance.StringBuilder;
        if (_resultStarDetail != null) {
            _resultStarDetail.SetActive(true);
        }

        // 별에 영향을 준 ActionProgress의 레벨을 기입합니다.
        ActionProgressInfo info;
        if(_txtResultAttentionLevel != null && sb != null && GameManager.Instance.GetActionProgress(ActionCategory.Attention, out info)) {
            sb.Length = 0;
            sb.AppendFormat("<size=-3>Lv.</size>{0}", info.Level);
            _txtResultAttentionLevel.SetText(sb.ToString());
        }
        if (_txtResultDevastatorLevel != null && sb != null && GameManager.Instance.GetActionProgress(ActionCategory.Devastator, out info)) {
            sb.Length = 0;
            sb.AppendFormat("<size=-3>Lv.</size>{0}", info.Level);
            _txtResultDevastatorLevel.SetText(sb.ToString());
        }
        if (_txtResultCriminalLevel != null && sb != null && GameManager.Instance.GetActionProgress(ActionCategory.Criminal, out info)) {
            sb.Length = 0;
            sb.AppendFormat("<size=-3>Lv.</size>{0}", info.Level);
            _txtResultCriminalLevel.SetText(sb.ToString());
        }
        if (_txtResultAPCount != null && sb != null) {
            sb.Length = 0;
            sb.AppendFormat("+{0:N0}", GameManager.Instance.StarIncomeActionProgress);
            _txtResultAPCount.SetText(sb.ToString());
        }
        if (_txtResultMapItemCount != null && sb != null) {
            sb.Length = 0;
            sb.AppendFormat("+{0:N0}", GameManager.Instance.StarIncomeMapItem);
            _txtResultMapItemCount.SetText(sb.ToString());
        }
        if (_txtResultViewerGiftCount != null && sb != null) {
            sb.Length = 0;
            sb.AppendFormat("+{0:N0}", GameManager.Instance.StarIncomeViewer);
            _txtResultViewerGiftCount.SetText(sb.ToString());
        }
        if(_txtResultRecordCount != null && sb != null) {
            int currentViewerCount = GameManager.Instance.CurrentViewerCount;
            int record = _prevPlatformInfo.ViewerRecord;
            int bonus = (currentViewerCount > record) ? Globals.NewRecordReward : 0;
            sb.Length = 0;
            sb.AppendFormat("+{0:N0}", bonus);
            _txtResultRecordCount.SetText(sb.ToString());
        }
        if (_txtResultSkillCount != null && sb != null) {
            sb.Length = 0;
            sb.AppendFormat("+{0:N0}", GameManager.Instance.StarIncomeSkill);
            _txtResultSkillCount.SetText(sb.ToString());
        }
        float commissionPercent = CoreManager.Instance.CalculatePlatformCommission();
        if (_txtResultCommissionTitle != null && sb != null) {
            string text = ScriptLocalization.Get("Common/commission");
            sb.Length = 0;
            sb.AppendFormat("{0} ({1:D2}%)", text, Mathf.RoundToInt(commissionPercent));
            _txtResultCommissionTitle.SetText(sb.ToString());
        }
        if (_txtResultCommissionCount != null && sb != null) {
            sb.Length = 0;
            sb.AppendFormat("-{0:N0}", _starCommission);
            _txtResultCommissionCount.color = new Color(1.0f, 0.102f, 0.0f, 1.0f);
            _txtResultCommissionCount.SetText(sb.ToString());
        }
        
    }

    private void UpdateLikeDetail() {
        StringBuilder sb = ResourceManager.Instance.StringBuilder;

        int originalLikeCount = GameManager.Instance.CurrentLikeCount;
        UserStatusType stype = UserStatusType.Like_Result_Bonus;
        float viewerBonusPercent = CoreManager.Instance.GetUserStatus(stype);

        if (_resultLikeDetail != null) {
            _resultLikeDetail.SetActive(true);
        }
        if (_txtResultLikeBasicCount != null && sb != null) {
            sb.Length = 0;
            sb.AppendFormat("+{0:N0}", originalLikeCount);
            _txtResultLikeBasicCount.SetText(sb.ToString());
        }
        if(_txtResultLikeBonusTitle != null && sb != null) {
            string text = ScriptLocalization.Get("InGame/res_viewer_bonus");
            sb.Length = 0;
            sb.AppendFormat("{0} (<sprite=12>x{1:F1}%)", text, viewerBonusPercent);
            _txtResultLikeBonusTitle.SetText(sb.ToString());
        }
        if (_txtResultLikeBonusCount != null && sb != null) {
            int viewerCount = GameManager.Instance.CurrentViewerCount;
            int bonusLikeCount = Mathf.CeilToInt(viewerCount * (viewerBonusPercent * 0.01f));
            sb.Length = 0;
            sb.AppendFormat("+{0:N0}", bonusLikeCount);
            _txtResultLikeBonusCount.SetText(sb.ToString());
        }
    }

    private IEnumerator ResultPanelProcess() {
        StartCoroutine(RankingProcess());
        StartCoroutine(ResultLikeCountProcess());
        StartCoroutine(ResultStarCountProcess());
        yield return StartCoroutine(ResultViewerCountProcess());
        UpdateStarDetail();
        UpdateLikeDetail();
        yield return StartCoroutine(ResultDetailProcess());
        
        // 전면 광고 처리기.
        CoreManager.Instance.ProcessInterstitialAd();
        
        // 마무리.
        yield return new WaitForSeconds(0.5f);
        if(_resultNextButton != null) {
            _resultNextButton.SetActive(true);
        }
        if(_originalStarCount >= 25 && _resultAdButton != null) {
            _resultAdButton.SetActive(true);
        }
    }

    private IEnumerator ResultViewerCountProcess() {
        MasterAudio.PlaySoundAndForget("GUI_Ingame_Score");

        int count = GameManager.Instance.CurrentViewerCount;
        int current = 0;
        while (current < count) {
            float factor = ((count - current) * 2.5f) + 10.0f;
            int variation = Mathf.RoundToInt(factor * Time.deltaTime);        //  count가 커지면 1초당 더 많이 증가하도록 함.
            current = Mathf.Min(count, (current + variation + 5));
            if (_txtResultViewerCount != null) {
                _txtResultViewerCount.SetText(current.ToString("N0"));
            }
            if (current > _prevPlatformInfo.ViewerRecord && _newRecordMark != null && !_newRecordMark.activeSelf) {     // New Record.
                MasterAudio.PlaySoundAndForget("GUI_Ingame_NewRecord");
                _newRecordMark.SetActive(true);
            }
            yield return null;
        }
        if (_txtResultViewerCount != null) {
            _txtResultViewerCount.SetText(count.ToString("N0"));
        }
        MasterAudio.StopAllOfSound("GUI_Ingame_Score");
    }

    private IEnumerator ResultStarCountProcess() {
        int finalStarCount = Mathf.Max(0, _originalStarCount - _starCommission);
        int current = 0;
        while (current < finalStarCount) {
            float factor = ((finalStarCount - current) * 7.5f) + 10f;
            int variation = Mathf.RoundToInt(factor * Time.deltaTime);
            current = Mathf.Min(finalStarCount, (current + variation + 5));
            if (_txtResultStarCount != null) {
                _txtResultStarCount.SetText(current.ToString("N0"));
            }
            yield return null;
        }
        if (_txtResultStarCount != null) {
            _txtResultStarCount.SetText(finalStarCount.ToString("N0"));
        }
    }

    private IEnumerator ResultLikeCountProcess() {
        int viewerCount = GameManager.Instance.CurrentViewerCount;

        int originalLikeCount = GameManager.Instance.CurrentLikeCount;
        UserStatusType stype = UserStatusType.Like_Result_Bonus;
        float viewerBonusPercent = CoreManager.Instance.GetUserStatus(stype);
        int likeBonus = Mathf.CeilToInt(viewerCount * (viewerBonusPercent * 0.01f));
        int finalLikeCount = originalLikeCount + likeBonus;
        int current = 0;
        while (current < finalLikeCount) {
            float factor = ((finalLikeCount - current) * 7.5f) + 10f;
            int variation = Mathf.RoundToInt(factor * Time.deltaTime);
            current = Mathf.Min(finalLikeCount, (current + variation + 5));
            if (_txtResultLikeCount != null) {
                _txtResultLikeCount.SetText(current.ToString("N0"));
            }
            yield return null;
        }
        if (_txtResultLikeCount != null) {
            _txtResultLikeCount.SetText(finalLikeCount.ToString("N0"));
        }
    }

    private IEnumerator ResultDetailProcess() {
        if (_cgResultStarDetail != null) {
            _cgResultStarDetail.alpha = 0.0f;
        }
        if (_cgResultLikeDetail != null) {
            _cgResultLikeDetail.alpha = 0.0f;
        }

        float alpha = 0.0f;
        while (alpha < 0.98f) {     // 임계점 설정.
            float amount = 1.2f * Time.deltaTime;
            alpha = Mathf.Clamp01(alpha + amount);
            if (_cgResultStarDetail != null) {
                _cgResultStarDetail.alpha = alpha;
            }
            if (_cgResultLikeDetail != null) {
                _cgResultLikeDetail.alpha = alpha;
            }
            yield return null;
        }
        if (_cgResultStarDetail != null) {
            _cgResultStarDetail.alpha = 1.0f;
        }
        if (_cgResultLikeDetail != null) {
            _cgResultLikeDetail.alpha = 1.0f;
        }
    }

    #endregion

    #region Reward Methods

    private void InitializeRewardPanel() {
        _rewardGUI = new Dictionary<int, RewardGUI>(Globals.MaxPlatformRewardCount);
        Transform tr_root = transform.FindChild("Panel/Reward");
        if(tr_root != null) {
            _rewardPanel = tr_root.gameObject;
            _rttrRewardPanel = tr_root as RectTransform;
        }

        Transform tr_gauge = transform.FindChild("Panel/Reward/Body/Progress/Current");
        if (tr_gauge != null) {
            _rttrRewardGauge = tr_gauge as RectTransform;
            if (_rttrRewardGauge != null) {
                _kDefaultRewardGaugeSize = _rttrRewardGauge.sizeDelta;
            }
        }
        Transform tr_slider = transform.FindChild("Panel/Reward/Body/Progress/Slider");
        if (tr_slider != null) {
            _rttrRewardSlider = tr_slider as RectTransform;
        }
        Transform tr_viewer = transform.FindChild("Panel/Reward/Body/Viewer/Count");
        if (tr_viewer != null) {
            _txtRewardViewerCount = tr_viewer.GetComponent<TextMeshProUGUI>();
        }
        Transform tr_slider_count = transform.FindChild("Panel/Reward/Body/Progress/Slider/Count/Count");
        if (tr_slider_count != null) {
            _txtRewardSliderCount = tr_slider_count.GetComponent<TextMeshProUGUI>();
        }
        Transform tr_final_reward = transform.FindChild("Panel/Reward/Body/Progress/Final Reward/");
        if(tr_final_reward != null) {
            _animatorFinalSlot = tr_final_reward.GetComponent<Animator>();
        }
        Transform tr_final_icon = transform.FindChild("Panel/Reward/Body/Progress/Final Reward/Icon");
        if(tr_final_icon != null) {
            _imgRewardFinalIcon = tr_final_icon.GetComponent<Image>();
        }
        Transform tr_final_count = transform.FindChild("Panel/Reward/Body/Progress/Final Reward/Count");
        if(tr_final_count != null) {
            _txtRewardFinalCount = tr_final_count.GetComponent<TextMeshProUGUI>();
        }
        Transform tr_final_check = transform.FindChild("Panel/Reward/Body/Progress/Final Reward/Check");
        if(tr_final_check != null) {
            _rewardFinalCheck = tr_final_check.gameObject;
        }
        Transform tr_final_back = transform.FindChild("Panel/Reward/Body/Progress/Final Reward/Achieved Back");
        if(tr_final_back != null) {
            _rewardFinalAchievedBack = tr_final_back.gameObject;
        }

        StringBuilder sb = ResourceManager.Instance.StringBuilder;
        if (sb == null) {
            return;
        }
        for (int idx = 1; idx <= Globals.MaxPlatformRewardCount; idx++) {
            sb.Length = 0;
            sb.AppendFormat("Panel/Reward/Body/Rewards/Slot {0}", idx);
            Transform tr_root_slot = transform.FindChild(sb.ToString());
            if (tr_root_slot == null) {
                continue;
            }
            RewardGUI gui = new RewardGUI();
            Transform tr_check = tr_root_slot.FindChild("Check");
            if(tr_check != null) {
                gui.Check = tr_check.gameObject;
            }
            Transform tr_active = tr_root_slot.FindChild("Active");
            if(tr_active != null) {
                gui.Active = tr_active.gameObject;
            }
            Transform tr_next = tr_root_slot.FindChild("Next");
            if(tr_next != null) {
                gui.Next = tr_next.gameObject;
            }
            Transform tr_next_underline = tr_root_slot.FindChild("Next Underline");
            if(tr_next_underline != null) {
                gui.NextUnderline = tr_next_underline.gameObject;
            }
            Transform tr_icon = tr_root_slot.FindChild("Icon");
            if (tr_icon != null) {
                gui.ImgIcon = tr_icon.GetComponent<Image>();
            }
            Transform tr_count = tr_root_slot.FindChild("Count");
            if(tr_count != null) {
                gui.Count = tr_count.gameObject;
                gui.TxtCount = tr_count.GetComponent<TextMeshProUGUI>();
            }
            Transform tr_threshold = tr_root_slot.FindChild("Threshold");
            if (tr_threshold != null) {
                gui.TxtThreshold = tr_threshold.GetComponent<TextMeshProUGUI>();
            }
            Transform tr_achieved_effect = tr_root_slot.FindChild("Achieved Effect");
            if(tr_achieved_effect != null) {
                gui.AchievedEffect = tr_achieved_effect.gameObject;
                if(gui.AchievedEffect != null) {
                    gui.AchievedEffect.SetActive(false);
                }
            }
            _rewardGUI.Add(idx, gui);
        }
        Transform tr_return = transform.FindChild("Panel/Reward/Return Button");
        if(tr_return != null) {
            _rewardReturnButton = tr_return.gameObject;
        }
    }

    private void InitiateRewards() {
        if (_rewardGUI == null) {
            return;
        }
        GDEPlatformData data = CoreManager.Instance.GetCurrentPlatformData();
        if (data == null) {
            return;
        }
        StringBuilder sb = ResourceManager.Instance.StringBuilder;

        // 게이지 시청자 수 텍스트 초기화.
        int viewerCount = GameManager.Instance.CurrentViewerCount;
        int totalViewerCount = _prevPlatformInfo.TotalViewer;
        if (_txtRewardViewerCount != null) {
            _txtRewardViewerCount.SetText(viewerCount.ToString("N0"));
        }
        if (data.reward_6_threshold > 0) {
            float ratio = Mathf.Clamp01((float)totalViewerCount / (float)data.reward_6_threshold);
            float width = _kDefaultRewardGaugeSize.x * ratio;
            if (_rttrRewardGauge != null) {
                _rttrRewardGauge.sizeDelta = new Vector2(width, _rttrRewardGauge.sizeDelta.y);
            }
            if (_rttrRewardSlider != null) {
                Vector2 ap = _rttrRewardSlider.anchoredPosition;
                _rttrRewardSlider.anchoredPosition = new Vector2(width, ap.y);
            }
        }
        if (_txtRewardSliderCount != null) {
            _txtRewardSliderCount.SetText(totalViewerCount.ToString("N0"));
        }

        // 최종 보상 아이콘 초기화.
        if (_imgRewardFinalIcon != null) {
            int category = data.reward_6_category;
            string dataKey = data.reward_6_string;
            _imgRewardFinalIcon.sprite = GameLogicUtility.GetRewardItemIcon(category, dataKey);
        }

        // 최종보상 체크 활성화 설정.
        if (_rewardFinalCheck != null) {
            _rewardFinalCheck.SetActive(_prevPlatformInfo.AchieveReward6);
        }
        if (_rewardFinalAchievedBack != null) {
            _rewardFinalAchievedBack.SetActive(_prevPlatformInfo.AchieveReward6);
        }

        // 최종보상 감지 숫자 갱싱.
        if (_txtRewardFinalCount != null && sb != null) {
            sb.Length = 0;
            sb.AppendFormat("<sprite=12> {0:N0}", data.reward_6_threshold);
            _txtRewardFinalCount.SetText(sb.ToString());
        }

        // 일반 보상 슬롯 초기화.
        for (int idx = 1; idx <= Globals.MaxPlatformRewardCount; idx++) {
            UpdateRewardSlot(idx);
        }

        // '게임 종료' 버튼 초기화.
        if (_rewardReturnButton != null) {
            _rewardReturnButton.SetActive(false);
        }
    }

    private void UpdateRewardSlot(int slot_index) {
        RewardGUI reward;
        if (!_rewardGUI.TryGetValue(slot_index, out reward)) {
            return;
        }
        GDEPlatformData data = CoreManager.Instance.GetCurrentPlatformData();
        if (data == null) {
            return;
        }
        StringBuilder sb = ResourceManager.Instance.StringBuilder;

        int nextSlotIndex = GetNextRewardSlotIndex();
        bool isNext = (nextSlotIndex == slot_index);

        int category = 0;
        int threshold = 0;
        int count = 0;
        string dataKey = string.Empty;
        bool achieved = false;
        switch (slot_index) {
            case 1:
                category = data.reward_1_category;
                threshold = data.reward_1_threshold;
                count = data.reward_1_int;
                dataKey = data.reward_1_string;
                achieved = _prevPlatformInfo.AchieveReward1;
                break;
            case 2:
                category = data.reward_2_category;
                threshold = data.reward_2_threshold;
                count = data.reward_2_int;
                dataKey = data.reward_2_string;
                achieved = _prevPlatformInfo.AchieveReward2;
                break;
            case 3:
                category = data.reward_3_category;
                threshold = data.reward_3_threshold;
                count = data.reward_3_int;
                dataKey = data.reward_3_string;
                achieved = _prevPlatformInfo.AchieveReward3;
                break;
            case 4:
                category = data.reward_4_category;
                threshold = data.reward_4_threshold;
                count = data.reward_4_int;
                dataKey = data.reward_4_string;
                achieved = _prevPlatformInfo.AchieveReward4;
                break;
            case 5:
                category = data.reward_5_category;
                threshold = data.reward_5_threshold;
                count = data.reward_5_int;
                dataKey = data.reward_5_string;
                achieved = _prevPlatformInfo.AchieveReward5;
                break;
            case 6:
                category = data.reward_6_category;
                threshold = data.reward_6_threshold;
                count = data.reward_6_int;
                dataKey = data.reward_6_string;
                achieved = _prevPlatformInfo.AchieveReward6;
                break;
            default:
                break;
        }
        if (threshold <= 0) return;

        // 보상 슬롯 아이콘 등록.
        if (reward.Check != null) {
            reward.Check.SetActive(achieved);
        }
        if (reward.Active != null) {
            reward.Active.SetActive(!achieved);
        }
        if (reward.Next != null) {
            reward.Next.SetActive(nextSlotIndex == (slot_index));
        }
        if (reward.NextUnderline != null) {
            reward.NextUnderline.SetActive(nextSlotIndex == (slot_index));
        }
        if (reward.ImgIcon != null) {
            reward.ImgIcon.sprite = GameLogicUtility.GetRewardItemIcon(category, dataKey);
        }
        if (reward.TxtThreshold != null && sb != null) {
            sb.Length = 0;
            sb.AppendFormat("<sprite=12> {0:N0}", threshold);
            Color txtColor = isNext ? _kNextRewardCountColor : _kDefaultRewardCountColor;
            reward.TxtThreshold.SetText(sb.ToString());
            reward.TxtThreshold.color = txtColor;
        }
        if (reward.AchievedEffect != null) {
            reward.AchievedEffect.SetActive(false);
        }

        if (category == (int)RewardCategory.Viewer || category == (int)RewardCategory.Money) {
            if (reward.Count != null) {
                reward.Count.SetActive(true);
            }
            if (reward.TxtCount != null && sb != null) {
                sb.Length = 0;
                sb.AppendFormat("+{0:N0}", count);
                reward.TxtCount.SetText(sb.ToString());
            }
        }
        else {      // Hard-Coding.
            if(reward.Count != null) {
                reward.Count.SetActive(false);
            }
        }
    }

    /// <summary>
    /// 달성 해야 하는 다음 보상 슬롯 인덱스를 반환합니다.
    /// </summary>
    private int GetNextRewardSlotIndex() {
        if (_prevPlatformInfo.AchieveReward6) return 7;     // Hard-Coding.
        if (_prevPlatformInfo.AchieveReward5) return 6;
        if (_prevPlatformInfo.AchieveReward4) return 5;
        if (_prevPlatformInfo.AchieveReward3) return 4;
        if (_prevPlatformInfo.AchieveReward2) return 3;
        if (_prevPlatformInfo.AchieveReward1) return 2;
        return 1;
    }

    /// <summary>
    /// 다음번 보상 슬롯에 도달했는지 판정합니다.
    /// 도달했을 시에는 <see langword="true"/>를,
    /// 도달하지 않았거나 정보를 불러올 수 없을 때에는 <see langword="false"/>를 반환합니다.
    /// </summary>
    private bool CheckExceedProgressThreshold(int next_index, int count) {
        GDEPlatformData data = CoreManager.Instance.GetCurrentPlatformData();
        if(data == null) {
            return false;
        }
        switch (next_index) {
            case 1:
                if(count >= data.reward_1_threshold && data.reward_1_category > 0) {
                    return true;
                }
                break;
            case 2:
                if (count >= data.reward_2_threshold && data.reward_2_category > 0) {
                    return true;
                }
                break;
            case 3:
                if (count >= data.reward_3_threshold && data.reward_3_category > 0) {
                    return true;
                }
                break;
            case 4:
                if (count >= data.reward_4_threshold && data.reward_4_category > 0) {
                    return true;
                }
                break;
            case 5:
                if (count >= data.reward_5_threshold && data.reward_5_category > 0) {
                    return true;
                }
                break;
            case 6:
                if (count >= data.reward_6_threshold && data.reward_6_category > 0) {
                    return true;
                }
                break;
            default:
                break;
        }
        return false;
    }

    private void MarkProgressRewardAchieved(int slot_index) {
        switch (slot_index) {
            case 1:
                _prevPlatformInfo.AchieveReward1 = true;
                break;
            case 2:
                _prevPlatformInfo.AchieveReward2 = true;
                break;
            case 3:
                _prevPlatformInfo.AchieveReward3 = true;
                break;
            case 4:
                _prevPlatformInfo.AchieveReward4 = true;
                break;
            case 5:
                _prevPlatformInfo.AchieveReward5 = true;
                break;
            case 6:
                _prevPlatformInfo.AchieveReward6 = true;
                break;
            default:
                break;
        }
    }

    private IEnumerator RewardPanelProcess() {
        yield return StartCoroutine(RewardGaugeProcess());

        if(_rewardReturnButton != null) {
            _rewardReturnButton.SetActive(true);
        }
    }

    private IEnumerator AchievedNormalRewardProcess(int slot_index) {
        RewardGUI gui;
        if (!_rewardGUI.TryGetValue(slot_index, out gui)) {
            yield break;
        }
        if(gui.AchievedEffect != null) {
            gui.AchievedEffect.SetActive(true);
        }
        MasterAudio.PlaySoundAndForget("GUI_Ingame_Reward_Get");    // Hard-Coding.
        yield return new WaitForSeconds(2f);
        if (gui.AchievedEffect != null) {
            gui.AchievedEffect.SetActive(false);
        }
    }

    private IEnumerator AchievedFinalRewardProcess() {
        if(_animatorFinalSlot != null) {
            _animatorFinalSlot.SetTrigger("Achieved");
        }
        MasterAudio.PlaySoundAndForget("GUI_Ingame_Reward_Get");    // Hard-Coding.
        yield return new WaitForSeconds(1.65f); // Hard-Coding.     // 애니메이션이 재생되는 동안 대기.
        if (_rewardFinalCheck != null) {
            _rewardFinalCheck.SetActive(true);
        }
        if(_rewardFinalAchievedBack != null) {
            _rewardFinalAchievedBack.SetActive(true);
        }
    }

    private IEnumerator RewardGaugeProcess() {
        GDEPlatformData pdata = CoreManager.Instance.GetCurrentPlatformData();
        if (pdata == null) {
            yield break;
        }

        int maxViewerCount = pdata.reward_6_threshold;
        int totalViewerStart = _prevPlatformInfo.TotalViewer;
        if (maxViewerCount <= 0) {
            yield break;
        }

        int viewerCount = GameManager.Instance.CurrentViewerCount;
        int remain = viewerCount;
        int slider = totalViewerStart;
        float acceleration = 0.0f;
        int next = GetNextRewardSlotIndex();

        MasterAudio.PlaySoundAndForget("GUI_Ingame_Score");

        while (remain > 0) {
            acceleration += 1500f * Time.deltaTime;      // Hard-Coding.

            int amount = Mathf.FloorToInt((acceleration + 500f) * Time.deltaTime);
            amount = Mathf.Min(remain, amount);
            remain -= amount;
            slider += amount;

            // 플레이어의 방송 중 획득한 시청자 수 표시 갱신.
            if (_txtRewardViewerCount != null) {
                _txtRewardViewerCount.SetText(remain.ToString("N0"));
            }

            // 슬라이더 크기 설정.

            float ratio = Mathf.Clamp01((float)slider / (float)maxViewerCount);
            float width = _kDefaultRewardGaugeSize.x * ratio;
            if (_rttrRewardGauge != null) {
                _rttrRewardGauge.sizeDelta = new Vector2(width, _rttrRewardGauge.sizeDelta.y);
            }
            if (_rttrRewardSlider != null) {
                Vector2 ap = _rttrRewardSlider.anchoredPosition;
                _rttrRewardSlider.anchoredPosition = new Vector2(width, ap.y);
            }
            if (_txtRewardSliderCount != null) {
                _txtRewardSliderCount.SetText(slider.ToString("N0"));
            }

            // 임계점 도달 시 임계점 보상 획득.
            if (CheckExceedProgressThreshold(next, slider)) {
                int achieve_this_time = next;
                next += 1;
                MarkProgressRewardAchieved(achieve_this_time);
                for (int idx = 1; idx <= Globals.MaxPlatformRewardCount; idx++) {   // 일반 보상.
                    UpdateRewardSlot(idx);
                }
                if (_prevPlatformInfo.AchieveReward6) {     // 최종 보상.
                    ProcessRewardNotification(6);
                    StartCoroutine(AchievedFinalRewardProcess());
                }
                else {
                    ProcessRewardNotification(achieve_this_time);
                    StartCoroutine(AchievedNormalRewardProcess(achieve_this_time));
                }
            }
            yield return null;
        }

        // 플레이어의 방송 중 획득한 시청자 수 표시 갱신.
        if (_txtRewardViewerCount != null) {
            _txtRewardViewerCount.SetText("0");
        }

        // 슬라이더 수치 최종 갱신.
        int ftotal = totalViewerStart + viewerCount;
        float fratio = Mathf.Clamp01((float)ftotal / (float)maxViewerCount);
        float fwidth = _kDefaultRewardGaugeSize.x * fratio;
        if (_rttrRewardGauge != null) {
            _rttrRewardGauge.sizeDelta = new Vector2(fwidth, _rttrRewardGauge.sizeDelta.y);
        }
        if (_rttrRewardSlider != null) {
            Vector2 ap = _rttrRewardSlider.anchoredPosition;
            _rttrRewardSlider.anchoredPosition = new Vector2(fwidth, ap.y);
        }
        if (_txtRewardSliderCount != null) {
            _txtRewardSliderCount.SetText(ftotal.ToString("N0"));
        }

        MasterAudio.StopAllOfSound("GUI_Ingame_Score");
    }

    #endregion

    #region Ranking Methods

    private void InitializeRankingPanel() {
        _wwwContainer = new Dictionary<string, string>();
        Transform tr_root = transform.FindChild("Ranking");
        if(tr_root != null) {
            _rttrRankingPanel = tr_root as RectTransform;
        }
        Transform tr_ranking = transform.FindChild("Ranking/Ranking");
        if(tr_ranking != null) {
            _txtRankingCount = tr_ranking.GetComponent<TextMeshProUGUI>();
        }
        Transform tr_score = transform.FindChild("Ranking/Score");
        if (tr_score != null) {
            _txtRankingScore = tr_score.GetComponent<TextMeshProUGUI>();
        }
    }

    private void SendMyScore() {
        if (_wwwContainer == null) {
            return;
        }

        // 현재 플랫폼 데이터를 불러옵니다.
        PlatformInfo pfi;
        if (!CoreManager.Instance.GetCurrentPlatformInfo(out pfi)) {
            return;
        }
        GDEPlatformData pdata = CoreManager.Instance.GetCurrentPlatformData();
        if (pdata == null) {
            return;
        }

        _rankingResult = null;
        _receiveRanking = false;

        // 내 점수를 전송하고 결과는 처리 작업 안에서 처리하도록 요청합니다.
        int score = pfi.TotalViewer;
        _wwwContainer.Clear();
        _wwwContainer.Add("leaderboard", pdata.lb_name);
        _wwwContainer.Add("userid", CoreManager.Instance.UUID);
        _wwwContainer.Add("score", score.ToString());
        string url = "http://ranking.example:3000/ranking/add";
        CoreManager.Instance.Post(url, _wwwContainer, (string text) =>
        {
            JsonSerializerSettings jsSetting = new JsonSerializerSettings
            {
                TypeNameHandling = TypeNameHandling.None
            };
            _rankingResult = JsonConvert.DeserializeObject<RankingResultInfo>(text, jsSetting);
            _receiveRanking = true;
        });

        // 구글 플레이 게임즈에 점수를 등록합니다. (Auto Login 방식으로 Login Button을 표출하지 않는 방식으로 동작시)
        Social.ReportScore(score, pdata.lb_id_google, (bool success) =>
        {
#if UNITY_EDITOR
            if (success) {
                Debug.LogFormat("[{0}]Google Score Report has been successed.", GetType().ToString());
            }
            else {
                Debug.LogWarningFormat("[{0}]Google Score Report has been failed.", GetType().ToString());
            }
#endif
        });
    }

    private IEnumerator RankingProcess() {
        if(_rttrRankingPanel != null) {
            _rttrRankingPanel.anchoredPosition = _kRankingEnterStartPosition;
        }
        float timeElapsed = 0.0f;
        while (!_receiveRanking && timeElapsed < 2f) {
            timeElapsed += Time.deltaTime;
            yield return null;
        }

        // 수신된 결과가 없을 시에는 연출을 처리하지 않습니다.
        if (_rankingResult == null) {
            yield break;
        }

        // 랭킹 판정을 처리합니다.
        PlatformInfo info;
        if (!CoreManager.Instance.GetCurrentPlatformInfo(out info)) {
            yield break;
        }
        int lastRanking = info.CurrentRanking;
        int currentRanking = _rankingResult.Ranking + 1;
        CoreManager.Instance.UpdateCurrentPlatformRanking(currentRanking);
        
        // 처리 결과를 표시합니다.
        StringBuilder sb = ResourceManager.Instance.StringBuilder;
        if (_txtRankingCount != null && sb != null) {
            int variation = (lastRanking > 0) ? lastRanking - currentRanking : 0;
            sb.Length = 0;
            if (variation > 0) {
                sb.AppendFormat("#{0:N0} <#3ade03>(<sprite=14>{1:N0})</color>", currentRanking, variation);
            }
            else {
                sb.AppendFormat("#{0:N0}", currentRanking);
            }
            _txtRankingCount.SetText(sb.ToString());
        }
        if (_txtRankingScore != null && sb != null) {
            sb.Length = 0;
            sb.AppendFormat("<sprite=12> {0:N0}", info.TotalViewer);
            _txtRankingScore.SetText(sb.ToString());
        }

        MasterAudio.PlaySoundAndForget("GUI_Ingame_Rank_Enter");

        // 표시된 순위가 일정 시간 동안 유지됨.
        if (_rttrRankingPanel == null) {
            yield break;
        }
        Vector2 ap = _rttrRankingPanel.anchoredPosition;
        float acceleration = 0.0f;
        while (Mathf.Abs(ap.x - _kRankingEnterDestPosition.x) > 1f) {
            acceleration += 1200f * Time.deltaTime;
            float amount = (acceleration + 800f) * Time.deltaTime;
            ap.x = Mathf.Max(ap.x - amount, _kRankingEnterDestPosition.x);
            _rttrRankingPanel.anchoredPosition = ap;
            yield return null;
        }
        _rttrRankingPanel.anchoredPosition = _kRankingEnterDestPosition;
        
        yield return new WaitForSeconds(8f);

        // 종료.
        ap = _rttrRankingPanel.anchoredPosition;
        acceleration = 0.0f;
        while (Mathf.Abs(ap.x - _kRankingEnterStartPosition.x) > 1f) {
            acceleration += 1200f * Time.deltaTime;
            float amount = (acceleration + 800f) * Time.deltaTime;
            ap.x = Mathf.Min(ap.x + amount, _kRankingEnterStartPosition.x);
            _rttrRankingPanel.anchoredPosition = ap;
            yield return null;
        }
        _rttrRankingPanel.anchoredPosition = _kRankingEnterStartPosition;
    }

    #endregion

    #region Notification Methods

    private void InitializeNotification() {
        _notificationQueue = new List<NotificationInfo>();

        Transform tr_root = transform.FindChild("Panel/Notification");
        if(tr_root != null) {
            _rttrNotification = tr_root as RectTransform;
        }
        Transform tr_icon = transform.FindChild("Panel/Notification/Icon");
        if (tr_icon != null) {
            _imgNotificationIcon = tr_icon.GetComponent<Image>();
        }
        Transform tr_description = transform.FindChild("Panel/Notification/Description");
        if (tr_description != null) {
            _txtNotificationDescription = tr_description.GetComponent<TextMeshProUGUI>();
        }
    }

    private void UpdateNotification() {
        // 큐 안에 처리할 항목이 있고, 아직 처리가 끝나지 않았을 시에만 처리합니다. (다음 항목의 정보를 구성하지 않음)
        if (_notificationQueue == null) {
            return;
        }
        if (_notificationQueue.Count <= 0) {
            return;
        }
        if (_onNotification) {
            return;
        }

        // 다음 항목의 데이터를 추출하여 반영합니다.
        NotificationInfo info = _notificationQueue[0];
        _notificationQueue.RemoveAt(0);     // Queue를 Dequeue합니다.
        if (_imgNotificationIcon != null) {
            Sprite sprite = GameLogicUtility.GetRewardItemIcon(info.Category, info.DataKey);
            _imgNotificationIcon.sprite = sprite;
        }
        UpdateNotificationText(info);

        // 이전에 요청된 Sliding 연출이 종료되었으며, 아직 처리 대기중인 항목이 있음으로 새로운 Sliding 연출을 요청합니다.
        StopCoroutine("SlideNotificationProcess");
        StartCoroutine("SlideNotificationProcess");
    }

    private void ProcessRewardNotification(int slot_index) {
        // 획득한 슬롯의 데이터를 불러 옵니다.
        GDEPlatformData data = CoreManager.Instance.GetCurrentPlatformData();
        if (data == null) {
            return;
        }
        NotificationInfo info = new NotificationInfo();
        switch (slot_index) {
            case 1:
                info.Category = data.reward_1_category;
                info.DataKey = data.reward_1_string;
                break;
            case 2:
                info.Category = data.reward_2_category;
                info.DataKey = data.reward_2_string;
                break;
            case 3:
                info.Category = data.reward_3_category;
                info.DataKey = data.reward_3_string;
                break;
            case 4:
                info.Category = data.reward_4_category;
                info.DataKey = data.reward_4_string;
                break;
            case 5:
                info.Category = data.reward_5_category;
                info.DataKey = data.reward_5_string;
                break;
            case 6:
                info.Category = data.reward_6_category;
                info.DataKey = data.reward_6_string;
                break;
            default:
                break;
        }
        if(info.Category == (int)RewardCategory.Viewer || info.Category == (int)RewardCategory.Money) {
            return;
        }

        // 슬라이딩 연출 큐에 추가합니다.
        AddToNotificationQueue(info);
    }

    private void AddToNotificationQueue(NotificationInfo info) {
        if (_notificationQueue != null) {
            _notificationQueue.Add(info);
        }
    }

    private int CalculateNotiQueueCount() {
        if(_notificationQueue == null) {
            return 0;
        }
        return _notificationQueue.Count;
    }

    private void UpdateNotificationText(NotificationInfo info) {
        if(_txtNotificationDescription == null) {
            return;
        }
        StringBuilder sb = ResourceManager.Instance.StringBuilder;
        if(sb == null) {
            return;
        }

        string description = string.Empty;
        switch(info.Category) {
            case (int)RewardCategory.Vehicle: {
                GDEVehicleData data;
                if(CoreManager.Instance.GetVehicleData(info.DataKey, out data)) {
                    if(data == null) {
                        break;
                    }
                    sb.Length = 0;
                    sb.AppendFormat("{0}", data.name);
                    if(data.ability_1_key > 0) {
                        UserStatusType stype = GameLogicUtility.ConvertToUserStatus(data.ability_1_key);
                        float value = data.ability_1_value;
                        sb.AppendFormat(" ({0})", GameLogicUtility.AssembleAbilityString(stype, value));
                    }
                    string postfix = ScriptLocalization.Get("InGame/res_reward_desc_item");
                    description = postfix.Replace("{VALUE}", sb.ToString());
                }
            }
                break;
            case (int)RewardCategory.Platform: {
                GDEPlatformData data = CoreManager.Instance.GetPlatformData(info.DataKey);
                if(data == null) {
                    break;
                }
                sb.Length = 0;
                sb.AppendFormat("{0}", data.name);
                string posfix = ScriptLocalization.Get("InGame/res_reward_desc_platform");
                description = posfix.Replace("{VALUE}", sb.ToString());
            }
                break;
            case (int)RewardCategory.StudioEquipment: {
                GDEStudioEquipmentData data = CoreManager.Instance.GetSEQData(info.DataKey);
                if (data == null) {
                    return;
                }
                sb.Length = 0;
                sb.AppendFormat("{0}", ScriptLocalization.Get(data.name));
                if(data.ability_1_key > 0) {
                    UserStatusType stype = GameLogicUtility.ConvertToUserStatus(data.ability_1_key);
                    float value = data.ability_1_value;
                    sb.AppendFormat(" ({0}", GameLogicUtility.AssembleAbilityString(stype, value));
                }
                if(data.ability_2_key > 0) {
                    UserStatusType stype = GameLogicUtility.ConvertToUserStatus(data.ability_2_key);
                    float value = data.ability_2_value;
                    sb.AppendFormat(", {0})", GameLogicUtility.AssembleAbilityString(stype, value));
                }
                else {
                    sb.Append(")");
                }
                string postfix = ScriptLocalization.Get("InGame/res_reward_desc_item");
                description = postfix.Replace("{VALUE}", sb.ToString());
            }
                break;
            default:
                break;
        }
        if (!string.IsNullOrEmpty(description)) {
            _txtNotificationDescription.SetText(description);
        }
    }

    private IEnumerator SlideNotificationProcess() {
        if (_rttrNotification == null) {
            yield break;
        }
        if (_onNotification) {
            yield break;
        }

        _onNotification = true;

        Vector2 ap = _rttrNotification.anchoredPosition;

        // 시작 지점이 파괴에 영향을 줄 수 있으므로 초기화 합니다.
        float acceleration = 0.0f;
        _rttrNotification.anchoredPosition = _kNotiEnterStartPosition;

        // Notification을 화면에 보이도록 연출합니다.
        while (Mathf.Abs(ap.y - _kNotiEnterDestPosition.y) > 1f) {
            acceleration += 600f * Time.deltaTime;
            float amount = (acceleration + 300f) * Time.deltaTime;
            ap.y = Mathf.Min(ap.y + amount, _kNotiEnterDestPosition.y);
            _rttrNotification.anchoredPosition = ap;
            yield return null;
        }
        _rttrNotification.anchoredPosition = _kNotiEnterDestPosition;

        // 화면에 표시된 Notification을 일정 시간 동안 유지합니다.
        float freezeTimeElapsed = 0.0f;
        while (freezeTimeElapsed < 2.5f || (freezeTimeElapsed < 5.0f && CalculateNotiQueueCount() <= 0)) {
            freezeTimeElapsed += Time.deltaTime;
            yield return null;
        }

        // Notification을 화면 밖으로 숨기도록 연출합니다.
        ap = _rttrNotification.anchoredPosition;
        acceleration = 0.0f;
        while (Mathf.Abs(ap.y - _kNotiEnterStartPosition.y) > 1f) {
            acceleration += 600f * Time.deltaTime;
            float amount = (acceleration + 400f) * Time.deltaTime;
            ap.y = Mathf.Max(ap.y - amount, _kNotiEnterStartPosition.y);
            _rttrNotification.anchoredPosition = ap;
            yield return null;
        }
        _rttrNotification.anchoredPosition = _kNotiEnterStartPosition;

        _onNotification = false;
    }
    #endregion

    #region Event Methods
    private void HandleNoCommitionAdResult(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                StringBuilder sb = ResourceManager.Instance.StringBuilder;
                if(_txtResultCommissionCount != null && sb != null) {
                    sb.Length = 0;
                    sb.AppendFormat("+{0:N0}", _starCommission);
                    _txtResultCommissionCount.color = new Color(0.071f, 0.757f, 0.043f, 1f);
                    _txtResultCommissionCount.SetText(sb.ToString());
                }
                if(_txtResultStarCount != null) {
                    int finalStarCount = _originalStarCount + _starCommission;
                    _txtResultStarCount.SetText(finalStarCount.ToString("N0"));
                }
                CoreManager.Instance.UpdateStar(_starCommission + _starCommission, true);
                break;
            case ShowResult.Skipped:
                Debug.Log("The ad was skipped before reaching the end.");
                break;
            case ShowResult.Failed:
                Debug.LogError("The ad failed to be shown.");
                break;
        }
    }
    #endregion
}
