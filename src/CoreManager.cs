/*
 * Scene-wide singleton that owns the player's save model and the lookup tables built from the game
 * data, and runs the cycle from title to lobby to game and back. Awake builds hash-keyed
 * containers from the data schemas and caches cameras and managers. Start sets up ads and event
 * listeners, then starts InitialLoadingProcess, which reads or creates the BSON save file and
 * computes user status. Currency, vehicles, studio equipment, platforms, regions, delivery boxes,
 * the vehicle shop and daily missions all live in _save, and most members return a default when it
 * or a needed collection is null. Game over and lobby choices arrive as events, and results go out
 * as queued or triggered events.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Bson;
using DarkTonic.MasterAudio;
using Common;
using Common.ObjectModel;
using GameDataEditor;
using EventManager = Common.EventManager;
/// <summary>
/// 게임 전반의 핵심적인 역할 담당 (캐릭터 선택 / 게임 볼륨 조절 등)
/// </summary>
public class CoreManager : MonoBehaviour
{
    /// <summary>
    /// Finds the singleton lazily with FindObjectOfType on first access and caches it in _instance.
    /// Nothing in this class assigns _instance in Awake, so the first caller pays for the scene
    /// search, and a scene without a CoreManager searches again on every access and returns null.
    /// </summary>
    public static CoreManager Instance
    {
        get
        {
            if (CoreManager._instance == null)
                CoreManager._instance = FindObjectOfType(typeof(CoreManager)) as CoreManager;
            return CoreManager._instance;
        }
    }

    /// <summary>
    /// 기기의 UUID. 게임 고유값. (없을 시 "unknown-identifier-99001122" 리턴)
    /// </summary>
    public string UUID { get { return this._save != null ? this._save.UUID : "unknown-identifier-99001122"; } }

    /// <summary>
    /// 사용자 닉네임. (없을 시 빈 문자열 리턴)
    /// </summary>
    public string UserName { get { return this._save != null ? this._save.Username : string.Empty; } }

    /// <summary>
    /// 사용자 닉네임 등록 여부
    /// </summary>
    public bool RegisteredUserName { get { return this._save != null ? this._save.RegisteredUserName : false; } }

    /// <summary>
    /// 게임 로딩 완료 여부
    /// </summary>
    public bool IsLoading { get { return this._loading; } }

    /// <summary>
    /// 현재 게임 진행 단계
    /// </summary>
    public GamePhaseType Phase { get { return this._phase; } }

    /// <summary>
    /// 좋아요 (로비 게임 화폐)
    /// </summary>
    public int CurrentLike { get { return this._save != null ? this._save.Like : 0; } }

    /// <summary>
    /// 별 (로비 게임 화폐)
    /// </summary>
    public int CurrentStar { get { return this._save != null ? this._save.Star : 0; } }

    /// <summary>
    /// 게임 카메라 오브젝트 (OrthoFollowCamera 컴포넌트)
    /// </summary>
    public GameObject GameCameraObject { get { return this._gameCameraObject; } }

    /// <summary>
    /// 게임 카메라 촬영 오브젝트 (영상 촬영 / 포스터 촬영 용도)
    /// </summary>
    public GameObject PhotoCameraObject { get { return this._photoCameraObject; } }

    /// <summary>
    /// 게임 카메라 오브젝트에 할당된 카메라 유니티 컴포넌트 (Camera 컴포넌트)
    /// </summary>
    public Camera GameCamera { get { return this._gameCamera; } }

    /// <summary>
    /// 게임 카메라 오브젝트에 할당된 Ortho Controller 컴포넌트
    /// </summary>
    public OrthoFollowCamera GameCameraController { get { return this._ctrlGameCamera; } }

    /// <summary>
    /// 로비 카메라 오브젝트에 할당된 카메라 유니티 컴포넌트 (Camera 컴포넌트)
    /// </summary>
    public Camera LobbyCamera { get { return this._lobbyCamera; } }

    /// <summary>
    /// 로비 카메라 오브젝트에 할당된 Lobby Controller 컴포넌트
    /// </summary>
    public LobbyCameraController LobbyCameraController { get { return this._ctrlLobbyCamera; } }

    /// <summary>
    /// 게임이 속한 지역 이름 (없을 시 빈 문자열 리턴)
    /// </summary>
    public string CurrentRegionKey { get { return this._save != null ? this._save.CurrentRegionKey : string.Empty; } }

    /// <summary>
    /// 게임이 속한 플랫폼 이름 (없을 시 빈 문자열 리턴)
    /// </summary>
    public string CurrentPlatformKey { get { return this._save != null ? this._save.CurrentPlatformKey : string.Empty; } }

    /// <summary>
    /// 현재 설정된 차량에 대한 정보 (없을 시 null 리턴)
    /// </summary>
    public GDEVehicleData CurrentVehicleData { get { return this._vehicleData; } }

    /// <summary>
    /// Vehicle Shop 메뉴에서 뽑힌 Vehicle 데이터 (없을 시 null 리턴)
    /// </summary>
    public GDEVehicleData PickedVehicleData { get { return this._pickedVehicleData; } }

    /// <summary>
    /// 메모리 해제 작업 진행 여부
    /// </summary>
    public bool IsRedeemProgress { get { return this._onRedeemProgress; } }

    /// <summary>
    /// 메모리 해제 작업 진행도
    /// </summary>
    public int RedeemProgress { get { return this._redeemProgress; } }

    /// <summary>
    /// 자동차 제조사 configuration data list (읽기 전용, 인덱스 순으로 정렬)
    /// </summary>
    public List<GDEBrandData> Brands { get { return this._brands; } }

    /// <summary>
    /// Rental Shop에서 선택한 slot의 인덱스 (없을 시 -1 리턴)
    /// </summary>
    public int RentedSlotIndex { get { return this._save != null ? this._save.RentedSlotIndex : -1; } }

    /// <summary>
    /// NoAds IAP를 구매했을 경우 여부
    /// </summary>
    public bool NoAds { get { return this._save != null ? this._save.NoAds : false; } }

    /// <summary>
    /// 누적된 일일 미션 성공 횟수
    /// </summary>
    public int DailyMissionSuccessCount { get { return this._save != null ? this._save.DailyMissionSuccessCount : 0; } }

    /// <summary>
    /// 누적된 일일 미션 시도 횟수
    /// </summary>
    public int DailyMissionTryCount { get { return this._save != null ? this._save.DailyMissionTryCount : 0; } }
#region Base Process
    /// <summary>
    /// Initialization order matters here. GDEDataManager.Init must come first because every
    /// Initialize* method reads schemas through it. All containers must exist before Start launches
    /// InitialLoadingProcess, whose LoadData and CalculateUserStatus read them.
    /// </summary>
    void Awake()
    {
        GameDataEditor.GDEDataManager.Init("gde_data", false);

        // Scratch collections are reused rather than reallocated: _weightCache for weighted draws,
        // _wwwContainer for server form fields, _analyticsCache for analytics payloads.
        this._weightCache = new List<int>();
        this._wwwContainer = new Dictionary<string, string>();
        this._analyticsCache = new Dictionary<string, object>();

        // LoadData later either replaces this model with the deserialized file or, when no file
        // exists, fills this same instance through InitializeLoadingData. Until then every
        // save-backed property reads from this fresh model.
        this._save = new SaveDataModel();
        this._phase = GamePhaseType.Title;

        // InitializeSocial only builds the achievement table and activates the Play Games
        // platform. Sign-in waits until the end of InitialLoadingProcess.
        this.InitializeSocial();
        this.InitializeCameras();
        this.InitializeManagers();
        this.InitializeUserStatus();
        this.InitializePlatform();
        // InitializeBrands must run before InitializeVehicles. InitializeVehicles files each
        // vehicle key into the per-brand lists created here and reads _vehicleKeysByBrand without
        // a null check.
        this.InitializeBrands();
        this.InitializeVehicles();
        this.InitializeStudioEquipments();
        // InitializeRegion must run before loading because SelectPlatform,
        // SaveRegionInfoIfNotExist and CreatePlatformInfoOfRegion all look regions up in
        // _regionDataContainer.
        this.InitializeRegion();
        this.InitializeDailyMission();
        this.InitializeActionCategoryCondition();
    }
    void Start()
    {
        // Reset so that a delivery box restored from the save counts as hidden until an
        // EvntLobbyDeliveryPhase Unveil arrives.
        this._unveiledDeliveryRewards = false;

        // At this point _save is still the model created in Awake, because LoadData runs later
        // inside InitialLoadingProcess. ShowBannerAd checks NoAds again before it shows anything.
        if (this._save != null && !this._save.NoAds)
            this.RequestBannerAd();
        // The interstitial is requested whatever NoAds says. ProcessInterstitialAd is where NoAds
        // stops it from being shown.
        this.RequestInterstitialAd();

        // 이벤트 리스너 추가
        EventManager.Instance.AddListener<EvntGameOver>(this.OnEvent);
        // Each registration binds the OnEvent overload for that event type. Handling a new lobby
        // event needs both a listener here and a matching overload in the Event region.
        EventManager.Instance.AddListener<EvntLobbyDeliveryPhase>(this.OnEvent);
        EventManager.Instance.AddListener<EvntLobbyPlatformActivate>(this.OnEvent);
        EventManager.Instance.AddListener<EvntLobbyRegionActivationRequest>(this.OnEvent);
        EventManager.Instance.AddListener<EvntLobbySelectRentalSlot>(this.OnEvent);
        EventManager.Instance.AddListener<EvntLobbySelectVehicle>(this.OnEvent);
        EventManager.Instance.AddListener<EvntLobbyStudioActivateSEQ>(this.OnEvent);
        EventManager.Instance.AddListener<EvntLobbyVehicleShopFinalize>(this.OnEvent);

        // Loading runs as a coroutine so that object pooling can spread across frames and raise
        // progress events. _loading stays true until the last step, which keeps OnApplicationPause
        // from saving a half-loaded model.
        this.StartCoroutine(this.InitialLoadingProcess());
    }
    void Update()
    {
        // Unity also reports the Android back button as KeyCode.Escape. Each phase first closes
        // whatever is open and sets flag for the exit prompt only when nothing is left to close.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            bool flag = false;
            switch (this._phase)
            {
                // Title and any other phase do nothing, so back is ignored during the title and
                // initial loading.
                default: break;
                case GamePhaseType.Lobby:
                    // In the lobby an open dialogue closes first. The exit prompt appears only
                    // when HideLobbyPanel returns false.
                    if (UIManager.Instance.IsOpendDialogue())
                        UIManager.Instance.CloseDialogue();
                    else if (UIManager.Instance.HideLobbyPanel() == false)
                        flag = true;
                    break;
                case GamePhaseType.Result:
                    if (UIManager.Instance.IsOpendDialogue())
                        UIManager.Instance.CloseDialogue();
                    else
                        flag = true;
                    break;
                case GamePhaseType.InGame:
                    // While a run is playing, back opens the pause UI instead of quitting. Once
                    // the run has stopped but the phase is still InGame, it behaves like the
                    // result screen.
                    if (GameManager.Instance.IsPlaying)
                        UIManager.Instance.PauseGame();
                    else
                    {
                        if (UIManager.Instance.IsOpendDialogue())
                            UIManager.Instance.CloseDialogue();
                        else
                            flag = true;
                    }
                    break;
            }

            if (flag == true)
            {
                // OK saves before quitting, so anything changed since the last SaveData is kept.
                // Cancel has an empty handler and only dismisses the modal.
                string msg = I2.Loc.ScriptLocalization.Get("Common/game_exit_message");
                UnityEngine.Events.UnityAction on_ok_clicked = () =>
                {
                    this.SaveData();
                    Application.Quit();
                };
                UnityEngine.Events.UnityAction on_cancel_clicked = () =>
                {

                };
                UIManager.Instance.ShowModalPanel(msg, on_ok_clicked, on_cancel_clicked);
            }
        }
    }
    void OnApplicationPause(bool pause_status)
    {
        // Going to the background is treated as a point where the app may be killed, so the save
        // is written.
        if (pause_status == true)
        {
            // Skipped while initial loading runs, because _save may still be the blank model from
            // Awake, and writing it would replace the file on disk with empty data.
            if (this._loading == false)
                this.SaveData();

            // An in-game run is switched to the pause UI so the player comes back to a paused
            // game.
            if (this._phase.Equals(GamePhaseType.InGame))
                UIManager.Instance.PauseGame();
        }
    }
    /// <summary>
    /// 게임 시작
    /// </summary>
    public void PlayGame()
    {
        // Rejects repeated requests. PlayGameProcess sets this flag before its first yield, so a
        // second call in the same frame is already turned away here.
        if (this._onGameStartProgress)
            return;

        this.StartCoroutine(this.PlayGameProcess());
    }
    /// <summary>
    /// 로비로 복귀
    /// </summary>
    public void ReturnToLobby()
    {
        // Same re-entry guard as PlayGame. ReturnToLobbyProcess sets the flag before its first
        // yield.
        if (this._onReturnToLobbyProgress)
            return;

        this.StartCoroutine(this.ReturnToLobbyProcess());
    }
    /// <summary>
    /// 로비 진입 완료 시 호출
    /// </summary>
    public void OnEnterLobby()
    {
        // Only sets the phase. Cameras, music and save data are left as they are.
        this._phase = GamePhaseType.Lobby;
    }
    /// <summary>
    /// 주어진 게임 통계 타입에 count_to_add를 더함 (int형 멤버)
    /// </summary>
    /// <param name="statistic_type"></param>
    /// <param name="count_to_add"></param>
    public void AddGameStatistics(GameStatisticType statistic_type, int count_to_add)
    {
        // Without a save or a statistics map the call is dropped. A type not seen yet gets a new
        // GameStatisticInfo built from count_to_add.
        if (this._save == null || this._save.GameStatistics == null)
            return;

        GameStatisticInfo info;
        if (this._save.GameStatistics.TryGetValue(statistic_type, out info) == true)
        {
            // The entry read by TryGetValue is changed and then stored again under the same key,
            // so the dictionary holds the new total. Example: Int1 is 4, adding 3 stores 7.
            info.Int1 += count_to_add;
            this._save.GameStatistics[statistic_type] = info;
        }
        else
        {
            this._save.GameStatistics.Add(statistic_type, new GameStatisticInfo(count_to_add));
        }
    }
    /// <summary>
    /// 주어진 게임 통계 타입에 count_to_add를 더함 (float형 멤버)
    /// </summary>
    /// <param name="statistic_type"></param>
    /// <param name="count_to_add"></param>
    public void AddGameStatistics(GameStatisticType statistic_type, float count_to_add)
    {
        // Float counterpart of the int overload. It adds to Float1 and writes the entry back under
        // the same key.
        if (this._save == null || this._save.GameStatistics == null)
            return;

        GameStatisticInfo info;
        if (this._save.GameStatistics.TryGetValue(statistic_type, out info) == true)
        {
            info.Float1 += count_to_add;
            this._save.GameStatistics[statistic_type] = info;
        }
        else
        {
            this._save.GameStatistics.Add(statistic_type, new GameStatisticInfo(count_to_add));
        }
    }
    /// <summary>
    /// 현재 누적된 전체 게임 횟수 출력
    /// </summary>
    public int GetTotalGameCount()
    {
        // Reads the Int1 field of the TotalGameCount entry, so it reflects what the int overload
        // of AddGameStatistics has added. It is 0 without a save, a map or an entry.
        if (this._save == null || this._save.GameStatistics == null)
            return 0;

        GameStatisticInfo info;
        if (this._save.GameStatistics.TryGetValue(GameStatisticType.TotalGameCount, out info) == false)
            return 0;

        return info.Int1;
    }
    /// <summary>
    /// Stores the device identifier as UUID and the name locally before any reply, posts both, and
    /// marks RegisterUserName as done straight away. RegisteredUserName is not set here, only in
    /// whatever callback the caller passes. A missing save or an empty name returns before anything
    /// changes.
    /// </summary>
    public void RegisterInitialUserName(string user_name, System.Action<string> callback)
    {
        if (this._save == null)
            return;
        if (string.IsNullOrEmpty(user_name) == true)
            return;

        this._save.UUID = SystemInfo.deviceUniqueIdentifier;
        this._save.Username = user_name;

        // Post copies the entries into a WWWForm at once. That is why one shared dictionary can be
        // cleared and refilled for the next request without affecting this one.
        if (this._wwwContainer != null)
        {
            this._wwwContainer.Clear();
            this._wwwContainer.Add("uuid", this._save.UUID);
            this._wwwContainer.Add("username", user_name);
            string url = "http://api.game-server.example:3000/users/register";
            this.Post(url, this._wwwContainer, callback);
        }

        // Marked as done whether or not the request was sent, and before any reply, because the
        // mark does not wait for the server.
        this.MarkDoneUserBehaviour(UserBehaviourCheckType.RegisterUserName);
    }
    /// <summary>
    /// Resends the stored name under the stored UUID. Any reply without a transport error then sets
    /// RegisteredUserName through ReregisterUserNameCallback. Without a container, a save or a
    /// stored name, nothing is sent or marked.
    /// </summary>
    public void ReregisterUserName()
    {
        if (this._wwwContainer == null)
            return;
        if (this._save == null || string.IsNullOrEmpty(this._save.Username))
            return;

        this._wwwContainer.Clear();
        this._wwwContainer.Add("uuid", this._save.UUID);
        this._wwwContainer.Add("username", this._save.Username);
        string url = "http://api.game-server.example:3000/users/register";
        this.Post(url, this._wwwContainer, this.ReregisterUserNameCallback);

        this.MarkDoneUserBehaviour(UserBehaviourCheckType.RegisterUserName);
    }
    public void MarkRegisteredUserName()
    {
        if (this._save != null)
            this._save.RegisteredUserName = true;
    }
    /// <summary>
    /// The response body is ignored. Any reply that reaches this callback counts as a successful
    /// registration.
    /// </summary>
    private void ReregisterUserNameCallback(string text)
    {
        this.MarkRegisteredUserName();
    }
    /// <summary>
    /// Sends without a callback, so the reply is discarded.
    /// </summary>
    public void Post(string url, Dictionary<string, string> post)
    {
        this.Post(url, post, null);
    }
    public void Post(string url, Dictionary<string, string> post, Action<string> callback)
    {
        // Each dictionary entry becomes a form field. A WWW built with a form sends the request as
        // POST.
        WWWForm form = new WWWForm();
        foreach (KeyValuePair<string, string> p in post)
        {
             form.AddField(p.Key, p.Value);
        }
        WWW www = new WWW(url, form);
        this.StartCoroutine(this.WaitForPostRequest(www, callback));
    }
    /// <summary>
    /// Yielding the WWW suspends the coroutine until the request completes. The callback gets the
    /// body only when error is null, and the request is disposed either way, so callers hear
    /// nothing on failure.
    /// </summary>
    private IEnumerator WaitForPostRequest(WWW www, Action<string> callback)
    {
        yield return www;
        if (www.error == null && callback != null)
            callback(www.text);
        www.Dispose();
    }
    /// <summary>
    /// 전면 광고 처리
    /// </summary>
    public void ProcessInterstitialAd()
    {
        // With NoAds or no save nothing is counted. Otherwise every eligible call increments
        // AdCount in the save.
        if (this._save == null || this._save.NoAds)
            return;

        this._save.AdCount++;

        // Shows on every second eligible call: AdCount goes 1, then 2, at which point the ad is
        // shown and the count resets to 0. If the ad is missing or not loaded, the count is kept,
        // so the very next call tries again instead of waiting another two.
        if (this._save.AdCount >= 2)
        {
            if (this._interstitialAd == null)
                return;
            if (this._interstitialAd.IsLoaded() == false)
                return;

            this._save.AdCount = 0;
            this._interstitialAd.Show();
        }
    }
    public void ShowIAPStarRewardAd()
    {
        // Shows only when the Unity Ads rewardedVideo placement is ready. The Star reward is
        // granted in IAPStarRewardAdCallback, and when the placement is not ready nothing happens
        // and no callback fires.
        if (UnityEngine.Advertisements.Advertisement.IsReady("rewardedVideo") == true)
        {
            UnityEngine.Advertisements.ShowOptions options = new UnityEngine.Advertisements.ShowOptions();
            options.resultCallback = this.IAPStarRewardAdCallback;
            UnityEngine.Advertisements.Advertisement.Show("rewardedVideo", options);
        }
    }
    public void ShowIAPLikeRewardAd()
    {
        // Like counterpart of ShowIAPStarRewardAd. The payment happens in IAPLikeRewardAdCallback.
        if (UnityEngine.Advertisements.Advertisement.IsReady("rewardedVideo") == true)
        {
            UnityEngine.Advertisements.ShowOptions options = new UnityEngine.Advertisements.ShowOptions();
            options.resultCallback = this.IAPLikeRewardAdCallback;
            UnityEngine.Advertisements.Advertisement.Show("rewardedVideo", options);
        }
    }
    public void ShowCommissionFreeRewardAd(System.Action<UnityEngine.Advertisements.ShowResult> callback)
    {
        // The caller owns the outcome: the ShowResult goes straight to callback. A null callback
        // or a placement that is not ready returns without showing anything or notifying the
        // caller.
        if (callback == null)
            return;

        if (UnityEngine.Advertisements.Advertisement.IsReady("rewardedVideo") == false)
            return;

        UnityEngine.Advertisements.ShowOptions options = new UnityEngine.Advertisements.ShowOptions();
        options.resultCallback = callback;
        UnityEngine.Advertisements.Advertisement.Show("rewardedVideo", options);
    }
    /// <summary>
    /// NoAds IAP 구매 시 광고 노출을 제거함
    /// </summary>
    public void RequestMarkNoAds()
    {
        // Only sets the flag. A banner that is already visible stays until HideBannerAd, and the
        // flag reaches disk only with the next SaveData.
        if (this._save == null || this._save.NoAds)
            return;

        this._save.NoAds = true;
    }
#endregion
#region Ad Callbacks
    private void IAPStarRewardAdCallback(UnityEngine.Advertisements.ShowResult result)
    {
        switch (result)
        {
            // Only a finished view pays Globals.ShopADStarReward, through UpdateStar without
            // platform totals. Skipped and failed views just log.
            case UnityEngine.Advertisements.ShowResult.Finished:
                this.UpdateStar(Globals.ShopADStarReward);
                break;
            case UnityEngine.Advertisements.ShowResult.Skipped:
                Debug.Log("The ad was skipped before reaching the end.");
                break;
            case UnityEngine.Advertisements.ShowResult.Failed:
                Debug.LogError("The ad failed to be shown.");
                break;
            default: break;
        }
    }
    private void IAPLikeRewardAdCallback(UnityEngine.Advertisements.ShowResult result)
    {
        switch (result)
        {
            // Only a finished view pays Globals.ShopADLikeReward. Skipped and failed views just
            // log.
            case UnityEngine.Advertisements.ShowResult.Finished:
                this.UpdateLike(Globals.ShopADLikeReward);
                break;
            case UnityEngine.Advertisements.ShowResult.Skipped:
                Debug.Log("The ad was skipped before reaching the end.");
                break;
            case UnityEngine.Advertisements.ShowResult.Failed:
                Debug.LogError("The ad failed to be shown.");
                break;
            default: break;
        }
    }
    private void OnClosedInterstitialAd(object sender, System.EventArgs args)
    {
        // Each close rebuilds and reloads the interstitial, so a loaded one is ready for the next
        // ProcessInterstitialAd. RequestInterstitialAd destroys the closed instance first.
        if (this._interstitialAd != null)
            this.RequestInterstitialAd();
    }
#endregion
#region AdMob
    /// <summary>
    /// Loads the banner at the bottom and hides it at once, so it stays invisible until
    /// ShowBannerAd is called.
    /// </summary>
    private void RequestBannerAd()
    {
        string adUnitId = "YOUR_BANNER_AD_UNIT_ID";
        this._bannerAd = new GoogleMobileAds.Api.BannerView(adUnitId, GoogleMobileAds.Api.AdSize.Banner, GoogleMobileAds.Api.AdPosition.Bottom);
        this._bannerAdRequest = new GoogleMobileAds.Api.AdRequest.Builder().Build();

        this._bannerAd.LoadAd(this._bannerAdRequest);
        this._bannerAd.Hide();
    }
    public void ShowBannerAd()
    {
        // NoAds overrides any request to show. A null banner, never created because NoAds was
        // already set when Start ran, is skipped.
        if (this._save != null && this._save.NoAds)
            return;

        if (this._bannerAd != null)
            this._bannerAd.Show();
    }
    public void HideBannerAd()
    {
        if (this._bannerAd != null)
            this._bannerAd.Hide();
    }
    /// <summary>
    /// Called from Start and from OnClosedInterstitialAd. Each call replaces the previous instance,
    /// so only one interstitial exists at a time.
    /// </summary>
    private void RequestInterstitialAd()
    {
        string adUnitId = "YOUR_INTERSTITIAL_AD_UNIT_ID";

        // Clean up interstitial ad before creating a new one.
        if (this._interstitialAd != null)
        {
            this._interstitialAd.Destroy();
            this._interstitialAd = null;
        }

        // Create an interstitial.
        this._interstitialAd = new GoogleMobileAds.Api.InterstitialAd(adUnitId);

        // Create an empty ad request.
        this._interstitialAdRequest = new GoogleMobileAds.Api.AdRequest.Builder().Build();

        // Register for ad events.
        this._interstitialAd.OnAdClosed += OnClosedInterstitialAd;

        // Load the interstitial with the request.
        this._interstitialAd.LoadAd(this._interstitialAdRequest);
    }
#endregion
#region Social
    /// <summary>
    /// 해당 ID를 가진 추적 미션을 즉시 완료 처리함
    /// </summary>
    public void CompleteAchievement(string data_key)
    {
        // Maps the data key to its Google Play id through the achievement table. Unknown keys, and
        // achievements already completed in the last loaded list, are skipped.
        GDEAchievementData ach_data = this.GetAchievementData(data_key);
        if (ach_data == null)
            return;

        string ach_id = ach_data.id_google;

        if (this.IsCompletedAchievement(ach_id) == true)
            return;

        // Progress 100 completes the achievement. The list is reloaded whatever the success value,
        // so IsCompletedAchievement reflects the platform's state on later calls.
        Social.ReportProgress(ach_id, 100.0d, (bool success) =>
        {
            this.LoadAchievements();
        });
    }
    /// <summary>
    /// 해당 ID를 가진 추적 미션을 주어진 스텝만큼 진행함. (추적 미션 해제 확인은 LoadAchievements 메서드를 통해 확인할 수 있음)
    /// </summary>
    public void ProgressAchievement(string data_key, int steps)
    {
        // Uses the same lookup and skip rules as CompleteAchievement, but adds steps to an
        // incremental achievement. That goes through the Play Games API directly, because the
        // generic Social interface has no increment call.
        GDEAchievementData ach_data = this.GetAchievementData(data_key);
        if (ach_data == null)
            return;

        string ach_id = ach_data.id_google;

        if (this.IsCompletedAchievement(ach_id) == true)
            return;

        GooglePlayGames.PlayGamesPlatform.Instance.IncrementAchievement(ach_id, steps, (bool success) =>
        {
            this.LoadAchievements();
        });
    }
    /// <summary>
    /// Fills _achievementDataContainer keyed by the hash of each data key, skipping empty keys and
    /// ach_none, then configures and activates Play Games. Authentication happens later, at the end
    /// of InitialLoadingProcess.
    /// </summary>
    private void InitializeSocial()
    {
        // 추적미션 초기화
        this._achievementDataContainer = new Dictionary<int, GDEAchievementData>();
        List<string> data_list;
        if (GDEDataManager.GetAllDataKeysBySchema("Achievement", out data_list) == true)
        {
            for (int i = 0; i < data_list.Count; i++)
            {
                string data_key = data_list[i];
                if (string.IsNullOrEmpty(data_key) == true || data_key.Equals("ach_none") == true)
                    continue;

                int hashcode = data_key.GetHashCode();
                GDEAchievementData ach_data = new GDEAchievementData(data_key);
                // Data keys must be distinct: a repeated key makes Add throw during Awake.
                this._achievementDataContainer.Add(hashcode, ach_data);
            }
        }

        // 추적미션 초기화
        GooglePlayGames.BasicApi.PlayGamesClientConfiguration config = new GooglePlayGames.BasicApi.PlayGamesClientConfiguration.Builder()
                                                                          .EnableSavedGames()
                                                                          .Build();
        // EnableSavedGames asks the client for the saved-games scope. Activate makes
        // PlayGamesPlatform the target of the Social calls used in this region.
        GooglePlayGames.PlayGamesPlatform.InitializeInstance(config);
        GooglePlayGames.PlayGamesPlatform.DebugLogEnabled = false;
        GooglePlayGames.PlayGamesPlatform.Activate();
    }
    /// <summary>
    /// Returns null before InitializeSocial has run and for any key the table did not contain.
    /// </summary>
    private GDEAchievementData GetAchievementData(string data_key)
    {
        if (this._achievementDataContainer == null)
            return null;

        GDEAchievementData data;
        if (this._achievementDataContainer.TryGetValue(data_key.GetHashCode(), out data) == false)
            return null;

        return data;
    }
    private void LoadAchievements()
    {
        // The cache is replaced only when the platform returns a non-empty array. A failed or
        // empty load keeps the previous cache instead of clearing it.
        Social.LoadAchievements((UnityEngine.SocialPlatforms.IAchievement[] achievements) =>
        {
            if (achievements != null && achievements.Length > 0)
            {
                this._achievements = achievements;
            }
        });
    }
    /// <summary>
    /// Linear search by platform id that skips null entries. Returns null until LoadAchievements
    /// has succeeded at least once.
    /// </summary>
    private UnityEngine.SocialPlatforms.IAchievement GetAchievement(string achivement_id)
    {
        if (this._achievements == null)
            return null;

        for (int i = 0; i < this._achievements.Length; i++)
        {
            UnityEngine.SocialPlatforms.IAchievement a = this._achievements[i];
            if (a == null) continue;

            if (a.id.Equals(achivement_id))
                return a;
        }

        return null;
    }
    private bool IsCompletedAchievement(string achivement_id)
    {
        // An achievement missing from the cache counts as incomplete, so before the first
        // successful load every report is sent.
        UnityEngine.SocialPlatforms.IAchievement a = this.GetAchievement(achivement_id);
        if (a == null)
            return false;

        return a.completed;
    }
    private void ProcessVehicleAchievement(string vehicle_key)
    {
        // Each listed vehicle key completes one fixed achievement key, and other keys do nothing.
        // In this class it is reached only from the vehicle case of ProcessItemReward.
        if (string.IsNullOrEmpty(vehicle_key))
            return;

        if (vehicle_key.Equals("vhc_DesertVan_01"))
            this.CompleteAchievement("ach_desert_van_01");
        else if (vehicle_key.Equals("vhc_Coconut_01"))
            this.CompleteAchievement("ach_coconut_01");
        else if (vehicle_key.Equals("vhc_Safari_01"))
            this.CompleteAchievement("ach_safari_01");
        else if (vehicle_key.Equals("vhc_SpaceRunner_01"))
            this.CompleteAchievement("ach_space_runner_01");
        else if (vehicle_key.Equals("vhc_TrooperS_01"))
            this.CompleteAchievement("ach_trooper_s_01");
        else if (vehicle_key.Equals("vhc_VaderV8_01"))
            this.CompleteAchievement("ach_vader_v8_01");
        else if (vehicle_key.Equals("vhc_8Bit_01"))
            this.CompleteAchievement("ach_8_bit_01");
        else if (vehicle_key.Equals("vhc_16Bit_01"))
            this.CompleteAchievement("ach_16_bit_01");
        else if (vehicle_key.Equals("vhc_TariPack_01"))
            this.CompleteAchievement("ach_tari_pack_01");
    }
#endregion
#region Options
    /// <summary>
    /// 그래픽 품질 설정
    /// </summary>
    /// <param name="quality_level">0 (나쁨) 이상 2 (좋음) 이하</param>
    public void SaveGraphicOption(int quality_level)
    {
        if (this._save != null)
        {
            // The level is clamped to 0..2, so 5 is stored as 2 and -1 as 0. Lobby antialiasing is
            // toggled at once for level 2, but QualitySettings is applied only by
            // ApplyOptionFromSaveData during loading.
            this._save.GraphicQuality = Mathf.Clamp(quality_level, 0, 2);

            if (this._antiLobbyCamera != null)
                this._antiLobbyCamera.enabled = (this._save.GraphicQuality >= 2);
        }
    }
    /// <summary>
    /// BGM 음소거 설정
    /// </summary>
    /// <param name="mute">음소거 여부</param>
    public void SaveBGMOption(bool mute)
    {
        // Only stores the flag. This class applies it to MasterAudio only in
        // ApplyOptionFromSaveData during initial loading.
        if (this._save != null)
            this._save.MuteBGM = mute;
    }
    /// <summary>
    /// SFX 음소거 설정
    /// </summary>
    /// <param name="mute">음소거 여부</param>
    public void SaveSFXOption(bool mute)
    {
        // Only stores the flag. MasterAudio.MixerMuted is set from it during initial loading.
        if (this._save != null)
            this._save.MuteSFX = mute;
    }
    /// <summary>
    /// 언어 설정
    /// </summary>
    /// <param name="language">언어 코드</param>
    public void SaveLanguageOption(string language)
    {
        // Only stores the language code. It is pushed into I2 Localization during initial loading.
        if (this._save != null)
            this._save.Language = language;
    }
    /// <summary>
    /// Pushes the stored options into MasterAudio, QualitySettings and I2 Localization. It runs
    /// once, right after LoadData, so it applies either the file's values or the defaults from
    /// InitializeLoadingData.
    /// </summary>
    private void ApplyOptionFromSaveData()
    {
        if (this._save == null)
            return;

        MasterAudio.PlaylistsMuted = this._save.MuteBGM;
        MasterAudio.MixerMuted = this._save.MuteSFX;
        QualitySettings.SetQualityLevel(this._save.GraphicQuality);
        I2.Loc.LocalizationManager.CurrentLanguage = this._save.Language;
    }
#endregion
#region Budget Process
    public void UpdateLike(int variation)
    {
        // Convenience overload that leaves the current platform's totals untouched.
        this.UpdateLike(variation, false);
    }
    public void UpdateLike(int variation, bool update_platform_info)
    {
        if (this._save == null)
            return;

        // variation may be negative, and the wallet is clamped to 0..99999999. Spending 300 from
        // 200 therefore leaves 0 instead of failing, so callers that must refuse a spend compare
        // the balance first, as BuySEQ and RequestRentalVehicle do.
        this._save.Like = Mathf.Clamp(this._save.Like + variation, 0, 99999999);

        // The platform total receives the raw variation, not the clamped change. A spend clamped
        // at 0 still subtracts the full amount there.
        if (update_platform_info == true)
            this.UpdateCurrentPlatformLike(variation);
    }
    public void UpdateStar(int variation)
    {
        // Convenience overload that leaves the current platform's totals untouched.
        this.UpdateStar(variation, false);
    }
    public void UpdateStar(int variation, bool update_platform_info)
    {
        if (this._save == null)
            return;

        // Same clamp as Like, 0..99999999. Callers such as BuyCurrentVehicle and
        // RequestBuyDeliveryBox check the balance themselves before subtracting.
        this._save.Star = Mathf.Clamp(this._save.Star + variation, 0, 99999999);

        if (update_platform_info == true)
            this.UpdateCurrentPlatformStar(variation);
    }
    /// <summary>
    /// 주어진 지역 내 누적된 획득한 좋아요의 총합
    /// </summary>
    public int CalculateRegionAccumulatedLikeCount(string region_key)
    {
        // Sums TotalLikeCount over the region's five platform slots. Empty or "none" ids add
        // nothing, and so do platforms without a saved PlatformInfo (region not activated yet).
        // Example: slots 1 and 2 hold 120 and 30 and the rest are none, giving 150.
        GDERegionData regionData = this.GetRegionData(region_key);
        if (regionData == null)
            return 0;

        int sum = 0;
        PlatformInfo pfInfo;
        if (string.IsNullOrEmpty(regionData.platform_id_1) == false && regionData.platform_id_1.Equals("none") == false &&
            this.GetPlatformInfo(regionData.platform_id_1, out pfInfo) == true)
            sum += pfInfo.TotalLikeCount;
        if (string.IsNullOrEmpty(regionData.platform_id_2) == false && regionData.platform_id_2.Equals("none") == false &&
            this.GetPlatformInfo(regionData.platform_id_2, out pfInfo) == true)
            sum += pfInfo.TotalLikeCount;
        if (string.IsNullOrEmpty(regionData.platform_id_3) == false && regionData.platform_id_3.Equals("none") == false &&
            this.GetPlatformInfo(regionData.platform_id_3, out pfInfo) == true)
            sum += pfInfo.TotalLikeCount;
        if (string.IsNullOrEmpty(regionData.platform_id_4) == false && regionData.platform_id_4.Equals("none") == false &&
            this.GetPlatformInfo(regionData.platform_id_4, out pfInfo) == true)
            sum += pfInfo.TotalLikeCount;
        if (string.IsNullOrEmpty(regionData.platform_id_5) == false && regionData.platform_id_5.Equals("none") == false &&
            this.GetPlatformInfo(regionData.platform_id_5, out pfInfo) == true)
            sum += pfInfo.TotalLikeCount;
        return sum;
    }
    /// <summary>
    /// 주어진 지역 내 누적된 획득한 별의 총합
    /// </summary>
    public int CalculateRegionAccumulatedStarCount(string region_key)
    {
        // Same five-slot sum as the like count, over TotalStarCount. A region key not in the table
        // gives 0.
        GDERegionData regionData = this.GetRegionData(region_key);
        if (regionData == null)
            return 0;

        int sum = 0;
        PlatformInfo pfInfo;
        if (string.IsNullOrEmpty(regionData.platform_id_1) == false && regionData.platform_id_1.Equals("none") == false &&
            this.GetPlatformInfo(regionData.platform_id_1, out pfInfo) == true)
            sum += pfInfo.TotalStarCount;
        if (string.IsNullOrEmpty(regionData.platform_id_2) == false && regionData.platform_id_2.Equals("none") == false &&
            this.GetPlatformInfo(regionData.platform_id_2, out pfInfo) == true)
            sum += pfInfo.TotalStarCount;
        if (string.IsNullOrEmpty(regionData.platform_id_3) == false && regionData.platform_id_3.Equals("none") == false &&
            this.GetPlatformInfo(regionData.platform_id_3, out pfInfo) == true)
            sum += pfInfo.TotalStarCount;
        if (string.IsNullOrEmpty(regionData.platform_id_4) == false && regionData.platform_id_4.Equals("none") == false &&
            this.GetPlatformInfo(regionData.platform_id_4, out pfInfo) == true)
            sum += pfInfo.TotalStarCount;
        if (string.IsNullOrEmpty(regionData.platform_id_5) == false && regionData.platform_id_5.Equals("none") == false &&
            this.GetPlatformInfo(regionData.platform_id_5, out pfInfo) == true)
            sum += pfInfo.TotalStarCount;
        return sum;
    }
    public bool IsDoneUserBehaviour(UserBehaviourCheckType behaviour_type)
    {
        // A missing checker, a missing entry and an entry set to false all read as not done.
        if (this._save == null || this._save.UserBehaviourChecker == null)
            return false;

        bool done = false;
        return (this._save.UserBehaviourChecker.TryGetValue(behaviour_type, out done) && done);
    }
    public void MarkDoneUserBehaviour(UserBehaviourCheckType behaviour_type)
    {
        // Upserts true. No member of this class sets a behaviour back to false.
        if (this._save == null || this._save.UserBehaviourChecker == null)
            return;

        if (this._save.UserBehaviourChecker.ContainsKey(behaviour_type) == false)
            this._save.UserBehaviourChecker.Add(behaviour_type, true);
        else
            this._save.UserBehaviourChecker[behaviour_type] = true;
    }
#endregion
#region Save / Load
    /// <summary>
    /// 세이브 파일을 로컬에 저장함
    /// </summary>
    public void SaveData()
    {
        // Serializes the whole SaveDataModel as BSON with a default JsonSerializer.
        // FileMode.Create replaces any earlier file, and IO errors are not caught, so they
        // propagate to the caller.
        if (this._save == null)
            return;

        // The same file name appears in SaveData, RemoveSaveData and LoadData and has to stay
        // identical in all three.
        const string kFileName = "/20121013.dat";
        // GameLogicUtility.PathForDocumentsFile resolves the folder, and the leading slash is part
        // of the name it receives.
        string path = GameLogicUtility.PathForDocumentsFile(kFileName);

        using (FileStream file = File.Open(path, FileMode.Create))
        {
            using (BsonWriter writer = new BsonWriter(file))
            {
                JsonSerializer serializer = new JsonSerializer();
                serializer.Serialize(writer, this._save);
            }
        }
    }
    /// <summary>
    /// 세이브 파일을 로컬에서 삭제함
    /// </summary>
    public void RemoveSaveData()
    {
        // Deletes only the file. The in-memory _save is untouched, so the next SaveData writes it
        // back unless the model is replaced first.
        const string kFileName = "/20121013.dat";
        string path = GameLogicUtility.PathForDocumentsFile(kFileName);

        if (File.Exists(path) == false)
            return;

        // Delete errors are logged, not thrown.
        try { File.Delete(path); }
        catch (Exception ex) { Debug.LogException(ex); }
    }
    /// <summary>
    /// 세이브 파일을 로컬로부터 가져옴
    /// </summary>
    private void LoadData()
    {
        const string kFileName = "/20121013.dat";
        string path = GameLogicUtility.PathForDocumentsFile(kFileName);

        // With no file, the blank model from Awake gets first-run defaults from
        // InitializeLoadingData. Nothing is written to disk until a later SaveData.
        if (File.Exists(path) == false)
        {
            this.InitializeLoadingData();
            return;
        }

        using (FileStream file = File.OpenRead(path))
        {
            using (BsonReader reader = new BsonReader(file))
            {
                JsonSerializer serializer = new JsonSerializer();
                // The file replaces the whole model. Deserialization errors are not caught here,
                // and a file that yields null leaves _save null, which makes most members fall
                // back to their defaults.
                this._save = serializer.Deserialize<SaveDataModel>(reader);
            }
        }

        if (this._save == null)
            return;

        // 저장된 데이터 무결성을 위해 테이블의 Key를 기준으로 없는 항목은 저장되지 않은 것으로 간주하고 초기화를 진행함
        List<string> data_keys;
        // (1) Region 전처리
        if (this._save.Regions != null && GDEDataManager.GetAllDataKeysBySchema("Region", out data_keys) == true)
        {
            for (int i = 0; i < data_keys.Count; i++)
            {
                string data_key = data_keys[i];
                if (string.IsNullOrEmpty(data_key) || data_key.Equals("rgn_none"))
                    continue;

                // Only regions missing from the file are added, so existing entries keep their
                // unlock and condition flags.
                this.SaveRegionInfoIfNotExist(data_key);
            }
        }
        // (2) SEQ Set 전처리
        if (this._save.SeqSetProperties != null && GDEDataManager.GetAllDataKeysBySchema("SEQSet", out data_keys) == true)
        {
            for (int i = 0; i < data_keys.Count; i++)
            {
                string data_key = data_keys[i];
                if (string.IsNullOrEmpty(data_key) || data_key.Equals("seqset_none"))
                    continue;

                // Only sets marked initial are added, and only when the file has no entry for
                // them.
                this.SaveInitialSeqSetInfoIfNotExist(data_key);
            }
        }

        // The selected vehicle lives on CoreManager, not in the save, so it is looked up again
        // from CurrentVehicleKey. A key missing from _vehiclesDataContainer leaves _vehicleData
        // null.
        this.GetVehicleData(this._save.CurrentVehicleKey, out this._vehicleData);
        // Action conditions are not stored in the save. They are rolled again on every load, for
        // the platforms the save holds.
        this.CalculateActionCategoryCondition();

        // A box with at least one picked slot is emptied on load, so a partly opened delivery does
        // not survive a restart. A box with no picks is kept.
        if (this.IsPickedDeliveryReward() == true)
            this.ClearDeliveryRewards();
    }
    /// <summary>
    /// 초기 로드된 데이터 초기화
    /// </summary>
    private void InitializeLoadingData()
    {
        // Builds the first-run profile in the blank model. Each section skips itself when its
        // collection is null, and the Add calls require the collections to start empty, since a
        // repeated key throws.
        if (this._save == null)
        {
            Debug.LogError("Save data is null.");
            return;
        }

// 행동 체크 등록 =====================================================================
        if (this._save.UserBehaviourChecker != null)
        {
            // The cast (UserBehaviourCheckType)i relies on the enum's real values running from 0
            // to count-2, so that each of them gets a false entry.
            int nums_of_type = Enum.GetNames(typeof(UserBehaviourCheckType)).Length - 1;  // -1: ~USER_TYPE
            for (int i = 0; i < nums_of_type; i++)
                this._save.UserBehaviourChecker.Add((UserBehaviourCheckType)i, false);
        }

// 초기 세팅 기본값 ==================================================================
        this._save.GraphicQuality = 1;
        this._save.MuteBGM = false;
        this._save.MuteSFX = false;
        // Language defaults to whatever I2 has already selected. UUID comes from the device, and
        // the name stays empty until RegisterInitialUserName.
        this._save.Language = I2.Loc.LocalizationManager.CurrentLanguage;
        this._save.Username = string.Empty;
        this._save.UUID = SystemInfo.deviceUniqueIdentifier;

// 지갑 초기화 =======================================================================
        this._save.Star = 0;
        // Both wallets start at 0. First currency comes from rewards.
        this._save.Like = 0;

// 소지 차량 목록 초기화 =============================================================
        List<string> vehicles;
        // Only vehicles marked initial are added, owned and without the new badge. Vehicles
        // outside _vehiclesDataContainer (not type 1) are skipped by GetVehicleData.
        if (this._save.Vehicles != null && GDEDataManager.GetAllDataKeysBySchema("Vehicle", out vehicles) == true)
        {
            bool is_first = false;
            for (int i = 0; i < vehicles.Count; i++)
            {
                string data_key = vehicles[i];
                if (data_key.Equals("vhc_none") || string.IsNullOrEmpty(data_key))
                    continue;

                GDEVehicleData vdata;
                if (this.GetVehicleData(data_key, out vdata) == false || vdata == null)
                    continue;
                if (vdata.initial == false)
                    continue;

                VehicleInfo info = new VehicleInfo();
                info.DataKey = data_key;
                info.BrandNew = false;
                info.Owned = vdata.initial;
                this._save.Vehicles.Add(data_key.GetHashCode(), info);

                // The first initial vehicle in table order becomes the current vehicle, both as a
                // key in the save and as _vehicleData.
                if (is_first == false)
                {
                    is_first = true;

                    this._save.CurrentVehicleKey = vdata.Key;
                    this._vehicleData = vdata;
                }

            }
        }

// 단일 선택 스튜디오 장비 초기화 =====================================================
        List<string> seqs;
        // Every initial equipment item is owned without the badge and activated in its category.
        // When several initial items share a category, the last one in table order ends up active,
        // because ActivateSingleSEQ overwrites.
        if (this._save.ActivatedSingleSEQ != null && GDEDataManager.GetAllDataKeysBySchema("StudioEquipment", out seqs) == true)
        {
            for (int i = 0; i < seqs.Count; i++)
            {
                string data_key = seqs[i];
                if (data_key.Equals("seq_none") || string.IsNullOrEmpty(data_key))
                    continue;

                GDEStudioEquipmentData seq_data = new GDEStudioEquipmentData(data_key);
                if (seq_data == null)
                    continue;
                if (seq_data.initial == false)
                    continue;

                StudioEquipmentType seq_type = GameLogicUtility.ConvertToSEQType(seq_data.category);
                this.MarkOwnedSEQ(seq_type, seq_data.Key, false);
                this.ActivateSingleSEQ(seq_type, seq_data.Key);
            }
        }

// 스튜디오 장비 Set 초기화 ===========================================================
        List<string> seqset;
        // Initial sets are recorded with the table's default_own as their ownership, which decides
        // whether their items count as available.
        if (this._save.SeqSetProperties != null && GDEDataManager.GetAllDataKeysBySchema("SEQSet", out seqset) == true)
        {
            for (int i = 0; i < seqset.Count; i++)
            {
                string data_key = seqset[i];
                if (data_key.Equals("seqset_none") || string.IsNullOrEmpty(data_key))
                    continue;

                GDESEQSetData seq_set_data = new GDESEQSetData(data_key);
                if (seq_set_data == null)
                    continue;
                if (seq_set_data.initial == false)
                    continue;

                SEQSetInfo info = new SEQSetInfo(seq_set_data.Key, seq_set_data.id, seq_set_data.default_own);
                this._save.SeqSetProperties.Add(data_key.GetHashCode(), info);
            }
        }

// 게임 플랫폼 초기화 =================================================================
        this.SelectPlatform("plf_desert_local_tv");

// 지역 활성화 초기화 =================================================================
        List<string> region_list;
        // Runs after the starting platform has been selected. Every region gets a RegionInfo with
        // its table unlock state and all conditions false.
        if (this._save.Regions != null && GDEDataManager.GetAllDataKeysBySchema("Region", out region_list) == true)
        {
            for (int i = 0; i < region_list.Count; i++)
            {
                string data_key = region_list[i];
                if (data_key.Equals("rgn_none") || string.IsNullOrEmpty(data_key))
                    continue;

                GDERegionData data = new GDERegionData(data_key);
                if (data == null)
                    continue;

                RegionInfo info = new RegionInfo();
                info.Unlocked = data.initial;
                info.AchieveCondition1 = false;
                info.AchieveCondition2 = false;
                info.AchieveCondition3 = false;
                this._save.Regions.Add(data_key.GetHashCode(), info);

                // Only initially unlocked regions get PlatformInfo entries. Their first platform
                // is unlocked without a badge, and platforms of locked regions stay absent until
                // the region is activated.
                if (data.initial == true)
                {
                    this.CreatePlatformInfoOfRegion(data_key);
                    this.UnlockPlatform(data.platform_id_1, false);
                }
            }
        }

// Moving Mart 초기화 ================================================================
        this._save.OpenMovingMart = false;
        // The moving mart starts closed. ProgressDelivery packs a new box when DeliveryProgress
        // reaches Globals.MaxDeliveryProgress.
        this._save.DeliveryProgress = 4;

// Vehicle Shop 확률 초기화 ==========================================================
        if (this._save.VehicleShopWeights != null)
        {
            // Shop weights start at the class defaults. CalculateVehicleShopRarity changes them
            // after each paid or free draw.
            this._save.VehicleShopWeights.Add(Rarity.Common, this._kVSDefaultWeightCommon);
            this._save.VehicleShopWeights.Add(Rarity.Rare, this._kVSDefaultWeightRare);
            this._save.VehicleShopWeights.Add(Rarity.Epic, this._kVSDefaultWeightEpic);
            this._save.VehicleShopWeights.Add(Rarity.Legendary, this._kVSDefaultWeightLegendary);
            this._save.VehicleShopWeights.Add(Rarity.Myth, this._kVSDefaultWeightMyth);
        }

// Rental Shop 초기화 ================================================================
        this.RandomizeRentalShopVehicles();        

// Daily Mission 초기화 ================================================================
        this.PickDailyMission(true);
    }
    /// <summary>
    /// 세이브 데이터를 초기화할 때 저장된 Region Key와 지역 정보가 맞지 않을 경우 
    /// 다시 동기화를 하기 위해 저장된 Region Key 정보를 다시 저장함
    /// </summary>
    private void SaveRegionInfoIfNotExist(string region_key)
    {
        // Adds a RegionInfo with the table's initial unlock state for a region the loaded file
        // lacks, and never overwrites an existing entry. Unlike the first-run path, it creates no
        // PlatformInfo for an initially unlocked region.
        if (string.IsNullOrEmpty(region_key))
            return;

        if (this._save == null || this._save.Regions == null)
            return;

        if (this._save.Regions.ContainsKey(region_key.GetHashCode()))
            return;

        GDERegionData data = this.GetRegionData(region_key);
        if (data == null)
            return;

        RegionInfo info = new RegionInfo();
        info.Unlocked = data.initial;
        info.AchieveCondition1 = false;
        info.AchieveCondition2 = false;
        info.AchieveCondition3 = false;
        this._save.Regions.Add(region_key.GetHashCode(), info);
    }
    /// <summary>
    /// 세이브 데이터를 초기화할 때 저장된 Seq Set Key와 셋 정보가 맞지 않을 경우 
    /// 다시 동기화를 하기 위해 저장된 셋 정보를 다시 저장함
    /// </summary>
    private void SaveInitialSeqSetInfoIfNotExist(string seqset_key)
    {
        // Adds an entry only for sets that are initial and missing from the file, using
        // default_own as ownership, as the first-run path does.
        if (string.IsNullOrEmpty(seqset_key))
            return;

        if (this._save == null || this._save.SeqSetProperties == null)
            return;

        if (this._save.SeqSetProperties.ContainsKey(seqset_key.GetHashCode()))
            return;

        GDESEQSetData data = this.GetSEQSetData(seqset_key);
        if (data == null || data.initial == false)
            return;

        SEQSetInfo info = new SEQSetInfo(data.Key, data.id, data.default_own);
        this._save.SeqSetProperties.Add(seqset_key.GetHashCode(), info);
    }
#endregion
#region Managers Initializer
    /// <summary>
    /// Caches GameManager and WorldManager under the root Managers object. Toggling each on and
    /// then off makes Unity run its Awake once, while leaving it inactive until PlayGameProcess
    /// activates it.
    /// </summary>
    private void InitializeManagers()
    {
        GameObject mgrs = GameObject.Find("/Managers");
        if (mgrs == null)
            return;

        Transform gm_trans = mgrs.transform.FindChild("Game Manager");
        if (gm_trans != null)
        {
            this._gameManager = gm_trans.gameObject;
            if (this._gameManager != null)
            {
                this._gameManager.SetActive(true);
                this._gameManager.SetActive(false);
            }
        }

        Transform wm_trans = mgrs.transform.FindChild("World Manager");
        if (wm_trans != null)
        {
            this._worldManager = wm_trans.gameObject;
            if (this._worldManager != null)
            {
                this._worldManager.SetActive(true);
                this._worldManager.SetActive(false);
            }
        }
    }
#endregion
#region Cameras Initializer
    /// <summary>
    /// Caches the lobby, game and photo cameras under the root Cameras object with their Camera,
    /// controller and Antialiasing components. A missing child leaves its fields null, and later
    /// code checks them before use.
    /// </summary>
    private void InitializeCameras()
    {
        GameObject cams = GameObject.Find("/Cameras");
        if (cams == null)
            return;

        // 로비 카메라
        Transform lcam_trans = cams.transform.FindChild("Lobby Camera");
        if (lcam_trans != null)
        {
            this._lobbyCameraObject = lcam_trans.gameObject;
            this._lobbyCamera = lcam_trans.GetComponent<Camera>();
            this._ctrlLobbyCamera = lcam_trans.GetComponent<LobbyCameraController>();
            this._antiLobbyCamera = lcam_trans.GetComponent<UnityStandardAssets.ImageEffects.Antialiasing>();

            // The lobby camera starts active, since loading begins in the lobby.
            if (this._lobbyCameraObject != null)
                this._lobbyCameraObject.SetActive(true);
        }

        // 게임 카메라
        Transform gcam_trans = cams.transform.FindChild("Game Camera");
        if (gcam_trans != null)
        {
            this._gameCameraObject = gcam_trans.gameObject;
            this._gameCamera = gcam_trans.GetComponent<Camera>();
            this._ctrlGameCamera = gcam_trans.GetComponent<OrthoFollowCamera>();
            this._antiGameCamera = gcam_trans.GetComponent<UnityStandardAssets.ImageEffects.Antialiasing>();

            if (this._gameCameraObject != null)
            {
                // Same on-then-off toggle as the managers: the game camera's components wake once
                // and then wait inactive until PlayGameProcess.
                this._gameCameraObject.SetActive(true);
                this._gameCameraObject.SetActive(false);
            }
        }

        // 게임 카메라 촬영
        Transform pcam_trans = cams.transform.FindChild("Game Camera - Photo");
        if (pcam_trans != null)
            this._photoCameraObject = pcam_trans.gameObject;
    }
#endregion
#region User Status Process
    /// <summary>
    /// 해당 유저 스테이터스의 최종 값을 출력 (읽기전용, DefValue + AddValue)
    /// </summary>
    /// <returns></returns>
    public float GetUserStatus(UserStatusType status_type)
    {
        // The final value is DefaultValue plus AdditionalValue. Example: after a reset
        // Like_Result_Bonus has DefaultValue 1 from its env, and with a +10 buff it returns 11.
        // Unknown types, and any call before InitializeUserStatus, return 0.
        if (this._userStatus == null)
            return 0.0f;

        UserStatus container;
        if (this._userStatus.TryGetValue(status_type, out container) == false)
            return 0.0f;

        return container.DefaultValue + container.AdditionalValue;
    }
    /// <summary>
    /// 해당 유저 스테이터스의 기본 값을 출력 (읽기전용, Only DefValue)
    /// </summary>
    public float GetUserDefaultStatus(UserStatusType status_type)
    {
        // Only the reset default from _userStatusEnv, without buffs from equipment or the vehicle.
        if (this._userStatus == null)
            return 0.0f;

        UserStatus container;
        if (this._userStatus.TryGetValue(status_type, out container) == false)
            return 0.0f;

        return container.DefaultValue;
    }
    /// <summary>
    /// 해당 유저 스테이터스의 추가 값을 출력 (읽기전용, Only AddValue)
    /// </summary>
    public float GetUserAdditionalStatus(UserStatusType status_type)
    {
        // Only the buff part accumulated by AddUserStatus since the last reset.
        if (this._userStatus == null)
            return 0.0f;

        UserStatus container;
        if (this._userStatus.TryGetValue(status_type, out container) == false)
            return 0.0f;

        return container.AdditionalValue;
    }
    /// <summary>
    /// Entries start zeroed. The initial values in _userStatusEnv take effect only after
    /// ClearUserStatus, which CalculateUserStatus runs first. Only these seventeen types can hold a
    /// value, and AddUserStatus ignores any other.
    /// </summary>
    private void InitializeUserStatus()
    {
        this._userStatus = new Dictionary<UserStatusType, UserStatus>
        {
            { UserStatusType.Commission_Decrement,              new UserStatus() },
            { UserStatusType.Viewer_Initial_Count,              new UserStatus() },
            { UserStatusType.Viewer_Max_Count,                  new UserStatus() },
            { UserStatusType.Viewer_Initial_Increment,          new UserStatus() },
            { UserStatusType.Viewer_Base_Increment,             new UserStatus() },
            { UserStatusType.Vehicle_Hit_Damage_Decrement,      new UserStatus() },
            { UserStatusType.Vehicle_Attack_Damage_Increment,   new UserStatus() },
            { UserStatusType.Vehicle_HP_Max_Increment,          new UserStatus() },
            { UserStatusType.Vehicle_HP_Regeneration,           new UserStatus() },
            { UserStatusType.Vehicle_Skill_Max_Count,           new UserStatus() },
            { UserStatusType.Vehicle_Skill_Duration_Increment,  new UserStatus() },
            { UserStatusType.Vehicle_Skill_Regeneration,        new UserStatus() },
            { UserStatusType.Like_Income_Base_Increment,        new UserStatus() },
            { UserStatusType.Like_Result_Bonus,                 new UserStatus() },
            { UserStatusType.AP_Positive_Increment,             new UserStatus() },
            { UserStatusType.AP_LevelUp_Reward_Increment,       new UserStatus() },
            { UserStatusType.AP_Condition_Increment,            new UserStatus() }
        };

        // Each env pairs the DefaultValue used on reset with the cap on AdditionalValue. The cap
        // does not include the default, so Like_Result_Bonus can reach 1 + 35 = 36.
        this._userStatusEnv = new Dictionary<UserStatusType, UserStatusEnv>
        {
            { UserStatusType.Commission_Decrement,              new UserStatusEnv(0.0f, 40.0f) },
            { UserStatusType.Viewer_Initial_Count,              new UserStatusEnv(0.0f, 3000.0f) },
            { UserStatusType.Viewer_Max_Count,                  new UserStatusEnv(0.0f, 9999.0f) },
            { UserStatusType.Viewer_Initial_Increment,          new UserStatusEnv(1.0f, 20.0f) },
            { UserStatusType.Viewer_Base_Increment,             new UserStatusEnv(0.0f, 10.0f) },
            { UserStatusType.Vehicle_Hit_Damage_Decrement,      new UserStatusEnv(0.0f, 50.0f) },
            { UserStatusType.Vehicle_Attack_Damage_Increment,   new UserStatusEnv(0.0f, 300.0f) },
            { UserStatusType.Vehicle_HP_Max_Increment,          new UserStatusEnv(0.0f, 100.0f) },
            { UserStatusType.Vehicle_HP_Regeneration,           new UserStatusEnv(0.0f, 20.0f) },
            { UserStatusType.Vehicle_Skill_Max_Count,           new UserStatusEnv(0.0f, 5.0f) },
            { UserStatusType.Vehicle_Skill_Duration_Increment,  new UserStatusEnv(0.0f, 10.0f) },
            { UserStatusType.Vehicle_Skill_Regeneration,        new UserStatusEnv(0.0f, 2.0f) },
            { UserStatusType.Like_Income_Base_Increment,        new UserStatusEnv(0.0f, 200.0f) },
            { UserStatusType.Like_Result_Bonus,                 new UserStatusEnv(1.0f, 35.0f) },
            { UserStatusType.AP_Positive_Increment,             new UserStatusEnv(0.0f, 100.0f) },
            { UserStatusType.AP_LevelUp_Reward_Increment,       new UserStatusEnv(0.0f, 150.0f) },
            { UserStatusType.AP_Condition_Increment,            new UserStatusEnv(0.0f, 10.0f) }
        };
    }
    private void AddUserStatus(UserStatusType status_type, float value)
    {
        if (this._userStatus == null)
            return;

        UserStatus container;
        if (this._userStatus.TryGetValue(status_type, out container) == false)
            return;

        // A type without an env entry gets cap 0, so no buff can raise it.
        float max_value = this.GetUserStatusMaxValue(status_type);

        // Only the upper bound is enforced. Example: Commission_Decrement at 30 plus 15 gives
        // min(40, 45) = 40, while a negative value can push it below zero.
        container.AdditionalValue = Mathf.Min(max_value, container.AdditionalValue + value);
        this._userStatus[status_type] = container;
    }
    private void ClearUserStatus()
    {
        if (this._userStatus == null)
            return;

        // The keys are copied to a list first, because assigning through the indexer while
        // enumerating Keys would invalidate the enumerator.
        List<UserStatusType> types = this._userStatus.Keys.ToList();
        for (int i = 0; i < types.Count; i++)
            this._userStatus[types[i]] = new UserStatus(this.GetUserStatusInitialValue(types[i]));
    }
    private float GetUserStatusInitialValue(UserStatusType status_type)
    {
        // 0 for a type without an env entry.
        if (this._userStatusEnv == null)
            return 0.0f;

        UserStatusEnv data;
        if (this._userStatusEnv.TryGetValue(status_type, out data) == false)
            return 0.0f;

        return data.InitialValue;
    }
    private float GetUserStatusMaxValue(UserStatusType status_type)
    {
        // 0 for a type without an env entry, which in AddUserStatus blocks any buff for it.
        if (this._userStatusEnv == null)
            return 0.0f;

        UserStatusEnv data;
        if (this._userStatusEnv.TryGetValue(status_type, out data) == false)
            return 0.0f;

        return data.MaxValue;
    }
    /// <summary>
    /// 유저 스테이터스를 장착된 SEQ 목록과 차량의 능력치를 통해 재설정 및 계산함
    /// </summary>
    private void CalculateUserStatus()
    {
        if (this._userStatus == null)
            return;

        if (this._save == null || this._save.ActivatedSingleSEQ == null)
            return;

        // Recomputed from scratch on every call, so repeated calls after selections or purchases
        // do not stack buffs.
        this.ClearUserStatus();
        
        // SEQ 버프 계산
        Dictionary<StudioEquipmentType, string>.Enumerator it = this._save.ActivatedSingleSEQ.GetEnumerator();
        while (it.MoveNext())
        {
            KeyValuePair<StudioEquipmentType, string> pair = it.Current;

            // Built from the table by key rather than taken from _seqLookup. An entry with an
            // empty Key is skipped.
            GDEStudioEquipmentData seq_data = new GDEStudioEquipmentData(pair.Value);
            if (seq_data == null || string.IsNullOrEmpty(seq_data.Key))
                continue;

            // An ability key of 0 or less means the slot is empty. Each equipment item can add up
            // to two buffs.
            if (seq_data.ability_1_key > 0)
            {
                UserStatusType type = GameLogicUtility.ConvertToUserStatus(seq_data.ability_1_key);
                this.AddUserStatus(type, seq_data.ability_1_value);
            }
            if (seq_data.ability_2_key > 0)
            {
                UserStatusType type = GameLogicUtility.ConvertToUserStatus(seq_data.ability_2_key);
                this.AddUserStatus(type, seq_data.ability_2_value);
            }
        }

        // 차량 능력치 버프 계산
        if (this._vehicleData != null)
        {
            // The vehicle adds only its first ability, and its key is passed on without the > 0
            // test used for equipment.
            UserStatusType type = GameLogicUtility.ConvertToUserStatus(_vehicleData.ability_1_key);
            this.AddUserStatus(type, _vehicleData.ability_1_value);
        }
    }
#endregion
#region Brand Process
    public GDEBrandData GetBrandDataByIndex(int index)
    {
        // Bounds-checked index into the brand list, which keeps table order. Out-of-range indices
        // return null.
        if (this._brands == null)
            return null;

        if (index < 0)
            return null;
        if (index >= this._brands.Count)
            return null;

        return this._brands[index];
    }
    public GDEBrandData GetBrandData(string brand_key)
    {
        // Linear match on Key, skipping null entries. Returns null for unknown keys.
        if (this._brands == null)
            return null;

        for (int i = 0; i < this._brands.Count; i++)
        {
            GDEBrandData bd = this._brands[i];
            if (bd == null) continue;

            if (bd.Key.Equals(brand_key))
                return bd;
        }

        return null;
    }
    /// <summary>
    /// brand_key에 해당되는 제조사의 Brand New 차량이 있는지 확인함
    /// </summary>
    public bool IsExistBrandNewVehicle(string brand_key)
    {
        // True when any vehicle of the brand has a save entry with BrandNew set. Vehicles never
        // acquired have no entry and are skipped.
        if (string.IsNullOrEmpty(brand_key))
            return false;
        if (this._vehicleKeysByBrand == null)
            return false;
        if (this._save == null || this._save.Vehicles == null)
            return false;

        List<string> vkeys;
        if (this._vehicleKeysByBrand.TryGetValue(brand_key.GetHashCode(), out vkeys) == false)
            return false;

        for (int i = 0; i < vkeys.Count; ++i)
        {
            int hash = vkeys[i].GetHashCode();

            VehicleInfo info;
            if (this._save.Vehicles.TryGetValue(hash, out info) == false)
                continue;

            if (info.BrandNew == true)
                return true;
        }
        return false;
    }
    /// <summary>
    /// 해당 자동차가 처음 획득된 차량인지 확인
    /// </summary>
    public bool IsBrandNewVehicle(string vehicle_key)
    {
        // A vehicle without a save entry was never acquired and reads as not new.
        if (this._save == null || this._save.Vehicles == null)
            return false;

        VehicleInfo info;
        if (this._save.Vehicles.TryGetValue(vehicle_key.GetHashCode(), out info) == false)
            return false;

        return info.BrandNew;
    }
    /// <summary>
    /// 새롭게 획득한 차량의 총 개수를 계산
    /// </summary>
    public int CalculateTotalBrandNewVehicleCount()
    {
        // Counts saved vehicles whose BrandNew is set. RequestMarkVehicleTouched lowers it by one
        // per vehicle.
        if (this._save == null || this._save.Vehicles == null)
            return 0;

        int newly_get = 0;
        Dictionary<int, VehicleInfo>.Enumerator it = this._save.Vehicles.GetEnumerator();                             
        while (it.MoveNext())
        {
            KeyValuePair<int, VehicleInfo> pair = it.Current;
            if (pair.Value.BrandNew == true)
                newly_get++;
        }

        return newly_get;
    }
    /// <summary>
    /// 해당 자동차가 현재 선택된 Rental Shop에 속해있는지 확인함
    /// </summary>
    public bool IsExistRentalVehicleInBrand(string brand_key)
    {
        // Looks up the vehicle in the rented slot and reports whether it belongs to this brand's
        // list. It stays false until RequestRentalVehicle sets RentedSlotIndex.
        if (string.IsNullOrEmpty(brand_key))
            return false;
        if (this._vehicleKeysByBrand == null)
            return false;
        if (this._save == null || this._save.RentedSlotIndex < 0)
            return false;

        string vkey = this.GetRentalShopVehicleKey(this._save.RentedSlotIndex);
        if (string.IsNullOrEmpty(vkey))
            return false;

        List<string> vlist;
        if (this._vehicleKeysByBrand.TryGetValue(brand_key.GetHashCode(), out vlist) == false)
            return false;

        for (int i = 0; i < vlist.Count; i++)
        {
            if (vkey.Equals(vlist[i]))
                return true;
        }

        return false;
    }
    public void RequestMarkVehicleTouched(string vehicle_key)
    {
        // Clears the new badge only on vehicles already in the save, and ownership is kept. The
        // change reaches disk with the next SaveData.
        if (this._save == null || this._save.Vehicles == null)
            return;

        int hash = vehicle_key.GetHashCode();

        VehicleInfo info;
        if (this._save.Vehicles.TryGetValue(hash, out info) == false)
            return;

        info.BrandNew = false;
        this._save.Vehicles[hash] = info;
    }
#endregion
#region Vehicle Process
    /// <summary>
    /// vehicle_key에 해당하는 차량 정보를 vehicle_data에 산출함
    /// </summary>
    public bool GetVehicleData(string vehicle_key, out GDEVehicleData vehicle_data)
    {
        // vehicle_data is null on every false return. Only type-1 rows were loaded, so other table
        // rows are not found here.
        vehicle_data = null;
        if (this._vehiclesDataContainer == null)
            return false;

        if (this._vehiclesDataContainer.TryGetValue(vehicle_key.GetHashCode(), out vehicle_data) == false)
            return false;

        return true;
    }
    public bool GetVehiclesOfBrand(string brand_key, ref List<string> vehicles)
    {
        // Fills the caller's list with a copy of the brand's keys, so the internal list cannot be
        // changed through it. A null list or an unknown brand returns false and leaves the list as
        // it was.
        if (this._vehicleKeysByBrand == null)
            return false;
        if (vehicles == null)
            return false;

        List<string> vdata;
        if (this._vehicleKeysByBrand.TryGetValue(brand_key.GetHashCode(), out vdata) == false)
            return false;

        vehicles.Clear();
        vehicles.AddRange(vdata);
        return true;
    }

    public bool BuyCurrentVehicle()
    {
        // Spends Star on the currently selected vehicle, marks it owned without a badge, rebuilds
        // status, saves, and queues an acquisition event with BuyImmediately true. Example: price
        // 150 with Star 200 leaves 50. Price above balance returns false with nothing changed.
        if (this._save == null)
            return false;

        if (this._save.Vehicles == null)
            return false;

        if (this._vehicleData == null)
            return false;

        if (this._vehicleData.price > this._save.Star)
            return false;

        this._save.Star -= this._vehicleData.price;

        this.MarkVehicleOwned(this._vehicleData.Key, false);
        this.CalculateUserStatus();

        this.SaveData();

        this.SendAcquiredVehicleEvent(true, _vehicleData.brand, this._vehicleData.Key);
        return true;
    }
    /// <summary>
    /// 현재 선택된 차량의 소유 여부를 파악함. 최조 한번 구매한 차량인지 파악하기 용도로 사용함.
    /// </summary>
    public bool IsOwnedVehicle(string vehicle_key)
    {
        // Reads Owned from the save. A vehicle without an entry is not owned.
        if (this._save == null || this._save.Vehicles == null)
            return false;

        VehicleInfo info;
        if (this._save.Vehicles.TryGetValue(vehicle_key.GetHashCode(), out info) == false)
            return false;

        return info.Owned;
    }
    public bool IsOwnedCurrentVehicle()
    {
        // False when no vehicle is selected.
        if (this._vehicleData == null)
            return false;

        return this.IsOwnedVehicle(this._vehicleData.Key);
    }
    /// <summary>
    /// 현재 브랜드에 속한 전체 자동차 수 대비 보유하고 있는 차량 수에 대한 값을 반환함
    /// </summary>
    public bool GetBrandProgress(string brand_key, out int current, out int total)
    {
        // total is the brand's count of type-1 vehicles and current the number of them marked
        // Owned. Example: a brand with 6 vehicles, 2 owned, gives 2/6. Unknown brands return false
        // with 0/0.
        current = 0;
        total = 0;

        if (this._vehicleKeysByBrand == null)
            return false;

        if (this._save == null || this._save.Vehicles == null)
            return false;

        List<string> vkeys;
        if (this._vehicleKeysByBrand.TryGetValue(brand_key.GetHashCode(), out vkeys) == false)
            return false;

        total = vkeys.Count;
        for (int i = 0; i < vkeys.Count; ++i)
        {
            int hash = vkeys[i].GetHashCode();

            VehicleInfo info;
            if (this._save.Vehicles.TryGetValue(hash, out info) == false)
                continue;

            if (info.Owned == true)
                current += 1;
        }
        return true;
    }
#endregion
#region Brand Initializer
    /// <summary>
    /// Collects brands in table order, skipping brand_none, and gives each an empty list of vehicle
    /// keys. InitializeVehicles fills those lists.
    /// </summary>
    private void InitializeBrands()
    {
        this._brands = new List<GDEBrandData>();
        this._vehicleKeysByBrand = new Dictionary<int, List<string>>();    // 제조사 내 차량키 리스트 초기화

        List<string> bk;
        if (GDEDataManager.GetAllDataKeysBySchema("Brand", out bk) == false)
            return;

        for (int i = 0; i < bk.Count; i++)
        {
            if (bk[i].Equals("brand_none") || string.IsNullOrEmpty(bk[i]))
                continue;

            this._brands.Add(new GDEBrandData(bk[i]));

            // 제조사 내 차량키 리스트 초기화
            if (this._vehicleKeysByBrand.ContainsKey(bk[i].GetHashCode()) == false)
            {
                List<string> vlist = new List<string>();
                this._vehicleKeysByBrand.Add(bk[i].GetHashCode(), vlist);
            }
        }
    }
#endregion
#region Vehicle Initializer
    /// <summary>
    /// Keeps only rows of type 1, both in the lookup and in the brand lists. Every vehicle search
    /// in this class, for rental, shop and delivery, therefore draws from type-1 vehicles.
    /// </summary>
    private void InitializeVehicles()
    {
        this._vehiclesDataContainer = new Dictionary<int, GDEVehicleData>(); // 모든 차량 정보 초기화

        List<string> vk;
        if (GDEDataManager.GetAllDataKeysBySchema("Vehicle", out vk) == false)
            return;

        for (int i = 0; i < vk.Count; i++)
        {
            if (vk[i].Equals("vhc_none") || string.IsNullOrEmpty(vk[i]))
                continue;

            GDEVehicleData vehicleData = new GDEVehicleData(vk[i]);
            if (vehicleData == null)
                continue;

            // 테이블 타입이 rental인 경우 패스
            if (vehicleData.type != 1)
                continue;

            // 제조사-차량 매칭
            int brand_hash = vehicleData.brand.GetHashCode();
            // A vehicle whose brand has no list is still added to the lookup, but random
            // brand-based picks never reach it.
            List<string> keys;
            if (this._vehicleKeysByBrand.TryGetValue(brand_hash, out keys))
                keys.Add(vk[i]);

            // 차량 정보 리스트 매칭
            this._vehiclesDataContainer.Add(vk[i].GetHashCode(), vehicleData);
        }
    }
    /// <summary>
    /// Upsert: an existing entry gets Owned and the given BrandNew, and a new one is created with
    /// the key. Granting an owned vehicle again with brand_new true shows the badge again.
    /// </summary>
    private void MarkVehicleOwned(string vehicle_key, bool brand_new)
    {
        if (this._save == null || this._save.Vehicles == null)
            return;

        int hash = vehicle_key.GetHashCode();

        VehicleInfo info;
        if (this._save.Vehicles.TryGetValue(hash, out info))
        {
            info.Owned = true;
            info.BrandNew = brand_new;
            this._save.Vehicles[hash] = info;
        }
        else
        {
            info = new VehicleInfo();
            info.DataKey = vehicle_key;
            info.Owned = true;
            info.BrandNew = brand_new;
            this._save.Vehicles.Add(hash, info);
        }
    }
#endregion
#region Region Process
    /// <summary>
    /// 주어진 region key에 해당하는 지역의 진행 정보를 region_info에 산출함
    /// </summary>
    public bool GetRegionInfo(string region_key, out RegionInfo region_info)
    {
        // region_info is a default RegionInfo on every false return.
        region_info = new RegionInfo();
        if (string.IsNullOrEmpty(region_key))
            return false;

        if (this._save == null || this._save.Regions == null)
            return false;

        if (this._save.Regions.TryGetValue(region_key.GetHashCode(), out region_info) == false)
            return false;

        return true;
    }
    /// <summary>
    /// 현재 지역의 진행 정보를 산출함
    /// </summary>
    public bool GetCurrentRegionInfo(out RegionInfo region_info)
    {
        // False when no region is current, for example when the selected platform belongs to no
        // region.
        region_info = new RegionInfo();
        if (this._save == null || string.IsNullOrEmpty(this._save.CurrentRegionKey))
            return false;

        return this.GetRegionInfo(this._save.CurrentRegionKey, out region_info);
    }
    /// <summary>
    /// 지역의 진행 정보를 갱신함
    /// </summary>
    public void UpdateRegionInfo(string region_key, RegionInfo region_info)
    {
        // Only overwrites regions that already have an entry. Unknown keys are ignored rather than
        // added.
        if (this._save == null || this._save.Regions == null)
            return;

        int hash = region_key.GetHashCode();
        if (this._save.Regions.ContainsKey(hash))
            this._save.Regions[hash] = region_info;
    }
    /// <summary>
    /// 지역에 대한 설정 정보를 산출함
    /// </summary>
    public GDERegionData GetRegionData(string region_key)
    {
        // Only rows loaded by InitializeRegion, which excludes rgn_none. Unknown keys return null.
        if (this._regionDataContainer == null)
            return null;

        GDERegionData data;
        if (this._regionDataContainer.TryGetValue(region_key.GetHashCode(), out data) == false)
            return null;

        return data;
    }
    /// <summary>
    /// 주어진 지역 내 누적된 획득한 시청자의 총합을 산출함
    /// </summary>
    public int CalculateRegionAccumulatedViewerCount(string region_key)
    {
        // Same five-slot sum as the like count, over TotalViewer.
        GDERegionData regionData = this.GetRegionData(region_key);
        if (regionData == null)
            return 0;

        int sum = 0;
        PlatformInfo pfInfo;
        if (string.IsNullOrEmpty(regionData.platform_id_1) == false && regionData.platform_id_1.Equals("none") == false &&
            this.GetPlatformInfo(regionData.platform_id_1, out pfInfo) == true)
            sum += pfInfo.TotalViewer;
        if (string.IsNullOrEmpty(regionData.platform_id_2) == false && regionData.platform_id_2.Equals("none") == false &&
            this.GetPlatformInfo(regionData.platform_id_2, out pfInfo) == true)
            sum += pfInfo.TotalViewer;
        if (string.IsNullOrEmpty(regionData.platform_id_3) == false && regionData.platform_id_3.Equals("none") == false &&
            this.GetPlatformInfo(regionData.platform_id_3, out pfInfo) == true)
            sum += pfInfo.TotalViewer;
        if (string.IsNullOrEmpty(regionData.platform_id_4) == false && regionData.platform_id_4.Equals("none") == false &&
            this.GetPlatformInfo(regionData.platform_id_4, out pfInfo) == true)
            sum += pfInfo.TotalViewer;
        if (string.IsNullOrEmpty(regionData.platform_id_5) == false && regionData.platform_id_5.Equals("none") == false &&
            this.GetPlatformInfo(regionData.platform_id_5, out pfInfo) == true)
            sum += pfInfo.TotalViewer;
        return sum;
    }
    public string GetRegionKey(string platform_key)
    {
        // Returns the first region whose platform slots include platform_key. If a platform
        // appears in several regions, dictionary order decides. Each slot must be non-null, since
        // Equals is called on it.
        if (string.IsNullOrEmpty(platform_key))
            return string.Empty;
        if (this._regionDataContainer == null)
            return string.Empty;

        // key가 platform일 수도 있음으로 Value값을 기준으로 체크함
        Dictionary<int, GDERegionData>.Enumerator it = this._regionDataContainer.GetEnumerator();
        while(it.MoveNext())
        {
            KeyValuePair<int, GDERegionData> pair = it.Current;
            if (pair.Value.platform_id_1.Equals(platform_key) == true)
                return pair.Value.Key;
            if (pair.Value.platform_id_2.Equals(platform_key) == true)
                return pair.Value.Key;
            if (pair.Value.platform_id_3.Equals(platform_key) == true)
                return pair.Value.Key;
            if (pair.Value.platform_id_4.Equals(platform_key) == true)
                return pair.Value.Key;
            if (pair.Value.platform_id_5.Equals(platform_key) == true)
                return pair.Value.Key;
        }

        return string.Empty;
    }
#endregion
#region Region Initializer
    /// <summary>
    /// Every table row except rgn_none, keyed by the hash of its data key.
    /// </summary>
    private void InitializeRegion()
    {
        this._regionDataContainer = new Dictionary<int, GDERegionData>();

        List<string> data_key_list;
        if (GDEDataManager.GetAllDataKeysBySchema("Region", out data_key_list) == false)
            return;

        for (int i = 0; i < data_key_list.Count; i++)
        {
            string data_key = data_key_list[i];
            GDERegionData data = new GDERegionData(data_key);

            if (data.Key.Equals("rgn_none"))
                continue;

            this._regionDataContainer.Add(data_key.GetHashCode(), data);
        }
    }
    /// <summary>
    /// 현재 선택된 플랫폼 정보를 통해 현재 진행중인 지역을 판단함.
    /// 만약 지역 정보가 없다면 빈 문자열을 리턴함.
    /// </summary>
    private string SearchCurrentRegion()
    {
        // Same scan as GetRegionKey, applied to the saved platform key. SelectPlatform stores the
        // result as CurrentRegionKey.
        if (this._save == null)
            return string.Empty;
        if (string.IsNullOrEmpty(this._save.CurrentPlatformKey))
            return string.Empty;
        if (this._regionDataContainer == null)
            return string.Empty;

        Dictionary<int, GDERegionData>.Enumerator it = this._regionDataContainer.GetEnumerator();
        while (it.MoveNext())
        {
            KeyValuePair<int, GDERegionData> pair = it.Current;
            if (pair.Value.platform_id_1.Equals(this._save.CurrentPlatformKey) == true)
                return pair.Value.Key;
            if (pair.Value.platform_id_2.Equals(this._save.CurrentPlatformKey) == true)
                return pair.Value.Key;
            if (pair.Value.platform_id_3.Equals(this._save.CurrentPlatformKey) == true)
                return pair.Value.Key;
            if (pair.Value.platform_id_4.Equals(this._save.CurrentPlatformKey) == true)
                return pair.Value.Key;
            if (pair.Value.platform_id_5.Equals(this._save.CurrentPlatformKey) == true)
                return pair.Value.Key;
        }

        return string.Empty;
    }
#endregion
#region Action Category Condition
    /// <summary>
    /// 특정 플랫폼(platform_key)에서 특정 행동(ActionCategory) 발생 시 조건을 산출함
    /// (반환값 -> 0: Off, 1: Soft Positive, 2: for Caption Variation, 3: for Original Caption)
    /// </summary>
    public int GetActionCategoryCondition(string platform_key, ActionCategory action_category)
    {
        // Reads the rolled level, 0..3, for the category from that platform's array. Unknown
        // platforms, and categories at or past the array length of 5, give 0.
        if (this._actionCategoryConditions == null)
            return 0;

        int[] container;
        if (this._actionCategoryConditions.TryGetValue(platform_key.GetHashCode(), out container) == false)
            return 0;

        int category = (int)action_category;
        if (container.Length <= category)
            return 0;

        return container[category];
    }
#endregion
#region ActionFeedback Process
    /// <summary>
    /// ActionCategory에 대응하는 ActionFeedback 정보
    /// </summary>
    public GDEActionFeedbackData GetActionFeedbackData(ActionFeedbackType category)
    {
        // Null for categories without a feedback row.
        if (this._afDataContainer == null)
            return null;

        GDEActionFeedbackData data;
        if (this._afDataContainer.TryGetValue(category, out data) == false)
            return null;

        return data;
    }
#endregion
#region ActionFeedbackData Initializer
    /// <summary>
    /// Creates an empty condition map, which CalculateActionCategoryCondition fills later, and
    /// indexes feedback rows by their category cast to ActionFeedbackType. Two rows with the same
    /// category make Add throw.
    /// </summary>
    private void InitializeActionCategoryCondition()
    {
        this._actionCategoryConditions = new Dictionary<int, int[]>();

        this._afDataContainer = new Dictionary<ActionFeedbackType, GDEActionFeedbackData>();

        List<string> data_list;
        if (GDEDataManager.GetAllDataKeysBySchema("ActionFeedback", out data_list) == false)
            return;

        for (int i = 0; i < data_list.Count; i++)
        {
            string data_key = data_list[i];
            GDEActionFeedbackData data = new GDEActionFeedbackData(data_key);

            if (data.Key.Equals("af_none"))
                continue;

            this._afDataContainer.Add((ActionFeedbackType)data.category, data);
        }
    }
    /// <summary>
    /// 게임 진행중 플랫폼에서 발생된 행동 조건에 대한 설정 값
    /// </summary>
    private void ResetActionCategoryCondition()
    {
        // Rebuilds one zeroed five-slot array per saved platform. Only platforms with a
        // PlatformInfo, meaning those of activated regions, receive conditions.
        if (this._platformDataContainer == null)
            return;
        if (this._actionCategoryConditions == null)
            return;
        if (this._save == null || this._save.Platforms == null)
            return;

        // 기존 정보 초기화 -> 플랫폼 정보로 인스턴스화 함
        this._actionCategoryConditions.Clear();

        Dictionary<int, PlatformInfo>.Enumerator it = this._save.Platforms.GetEnumerator();
        while(it.MoveNext())
        {
            KeyValuePair<int, PlatformInfo> pair = it.Current;
            this._actionCategoryConditions.Add(pair.Key, new int[5]);
        }
    }
    /// <summary>
    /// 게임 시작 시 CTA )를 활성화하기 위해 필요한 각 조건 간 값을 결정하는 조건
    /// </summary>
    private void CalculateActionCategoryCondition()
    {
        // Runs at load and on every return to the lobby, so conditions change between runs.
        if (this._actionCategoryConditions == null)
            return;

        this.ResetActionCategoryCondition();

        int max_count = Enum.GetNames(typeof(ActionCategory)).Length - 1;   // -1 => ~_END_
        // The AP_Condition_Increment status, floored, adds that many extra rolls per platform.
        int condition_increment = Mathf.FloorToInt(this.GetUserStatus(UserStatusType.AP_Condition_Increment));

        Dictionary<int, int[]>.Enumerator it = this._actionCategoryConditions.GetEnumerator();
        while (it.MoveNext())
        {
            KeyValuePair<int, int[]> pair = it.Current;

            int[] values = pair.Value;
            if (values == null)
                continue;

            // Each platform gets a Gaussian draw with center 3 and width 5, rounded and clamped to
            // 0..5, plus the increment, as its number of tries. Example: a draw of 3.6 rounds to
            // 4, and with an increment of 2 that makes 6 tries.
            float random = MathUtility.RandomGaussian(3f, 5f);
            int total_on_count = Mathf.Clamp(Mathf.RoundToInt(random), 0, 5) + condition_increment;
            for (int i = 0; i < total_on_count; i++)
            {
                // Each try picks a category in 0..max_count-1 and raises it by one with 45 percent
                // odds, capped at 3, so three hits on the same category take it from 0 to 3.
                int plus = UnityEngine.Random.Range(0, 100) < 45 ? 1 : 0; // 45% 확률로 상승
                int target = UnityEngine.Random.Range(0, max_count);      // 조건 변경을 시도할 대상 Element를 Randomly하게 선정

                if (values.Length <= target)
                    continue;

                int current_value = values[target];
                values[target] = Mathf.Clamp(current_value + plus, 0, 3); // 0 ~ 3 범위
            }
        }
    }
#endregion
#region Rental Slot Initializer
    /// <summary>
    /// slot_index에 대응하는 Rental Shop 자동차 키 리턴
    /// </summary>
    public string GetRentalShopVehicleKey(int slot_index)
    {
        // Returns an empty string when the list is missing or empty, or when the index is at or
        // past the current slot count.
        if (this._save == null || this._save.RentalShopVehicleKeys == null)
            return string.Empty;
        if (this._save.RentalShopVehicleKeys.Count <= 0)
            return string.Empty;
        if (this._save.RentalShopVehicleKeys.Count <= slot_index)
            return string.Empty;

        return this._save.RentalShopVehicleKeys[slot_index];
    }
    /// <summary>
    /// slot_index에 해당하는 Rental Shop 슬롯에 있는 차를 대여함 (돈 소모)
    /// </summary>
    public void RequestRentalVehicle(int slot_index)
    {
        // Only one rental at a time. A set RentedSlotIndex blocks further rentals until
        // RandomizeRentalShopVehicles or PlayGameProcess puts it back to -1.
        if (this._save == null)
            return;
        if (this._save.RentedSlotIndex >= 0)
            return;

        string vehicle_key = this.GetRentalShopVehicleKey(slot_index);
        if (string.IsNullOrEmpty(vehicle_key))
            return;

        GDEVehicleData data;
        if (this.GetVehicleData(vehicle_key, out data) == false || data == null)
            return;

        // Charged in Like from the vehicle's retal_price. A short balance returns with nothing
        // changed.
        if (this._save.Like < data.retal_price)
            return;
        this._save.Like -= data.retal_price;

        // Records the slot, rebuilds status and queues the result event. CurrentVehicleKey is not
        // changed here; the EvntLobbySelectRentalSlot handler does that.
        this._save.RentedSlotIndex = slot_index;

        this.CalculateUserStatus();
        this.SendRentResultEvent();
    }
    /// <summary>
    /// Rental Shop 슬롯 무작위 갱신
    /// </summary>
    private void RandomizeRentalShopVehicles()
    {
        // Clears the rental and refills up to Globals.RentalShopCapacity slots with distinct
        // vehicles. Runs for new profiles and on every return to the lobby.
        if (this._save == null || this._save.RentalShopVehicleKeys == null)
            return;
        if (this._brands == null)
            return;
        if (this._vehicleKeysByBrand == null)
            return;

        // The rental ends whenever the shop is rerolled, so any RentedSlotIndex from the previous
        // list is dropped with it.
        this._save.RentedSlotIndex = -1;
        this._save.RentalShopVehicleKeys.Clear();

        // 중복되지 않는 렌트타입 자동차 슬롯 초기화
        for (int i = 0; i < Common.Globals.RentalShopCapacity; i++)
        {
            // Each slot gets up to 100 random brand-then-vehicle picks. If every pick repeats a
            // key already listed, the slot is left out, so the list can end up shorter than
            // capacity.
            for (int k = 0; k < 100; k++)
            {
                GDEBrandData brand_data = this._brands[UnityEngine.Random.Range(0, this._brands.Count)];
                if (brand_data == null)
                    continue;

                // 하위 자동차에서 무작위 선택
                List<string> vehicles;
                if (this._vehicleKeysByBrand.TryGetValue(brand_data.Key.GetHashCode(), out vehicles) == false)
                    continue;

                string vehicle_key = vehicles[UnityEngine.Random.Range(0, vehicles.Count)];

                // 우리에 이미 자동차가 있다면 다시 선정함
                if (this.IsExistInRentalShop(vehicle_key))
                    continue;

                this._save.RentalShopVehicleKeys.Add(vehicle_key);
                break;
            }
        }
    }
    /// <summary>
    /// 해당 자동차 이름이 Rental Shop에 이미 있는지 확인함
    /// </summary>
    private bool IsExistInRentalShop(string vehicle_key)
    {
        // Exact key match against the current slots. Empty keys never match.
        if (string.IsNullOrEmpty(vehicle_key))
            return false;
        if (this._save == null || this._save.RentalShopVehicleKeys == null)
            return false;

        for (int i = 0; i < this._save.RentalShopVehicleKeys.Count; i++)
        {
            string key = this._save.RentalShopVehicleKeys[i];

            if (key.Equals(vehicle_key))
            {
                return true;
            }
        }

        return false;
    }
#endregion
#region Delivery Rewards Process
    public ReadOnlyCollection<DeliveryRewardInfo> DeliveryRewards
    {
        // Read-only wrapper over the save's list. Later changes to the list show through it, and
        // it is null without a save.
        get
        {
            if (this._save == null || this._save.DeliveryRewards == null)
                return null;

            return this._save.DeliveryRewards.AsReadOnly();
        }
    }
    /// <summary>
    /// Set when PackDeliveryRewards fills a box and cleared by the first successful pick.
    /// </summary>
    public bool IsOpenMovingMart { get { return this._save != null ? this._save.OpenMovingMart : false; } }
    public bool UnveiledDeliveryRewards { get { return this._unveiledDeliveryRewards; } }
    public int DeliveryProgress { get { return this._save != null ? this._save.DeliveryProgress : 0; } }
    /// <summary>
    /// slot_index에 해당하는 Delivery Reward 리워드 정보
    /// </summary>
    public bool GetDeliveryRewardInfo(int slot_index, out DeliveryRewardInfo info)
    {
        // info is a default value on every false return.
        info = new DeliveryRewardInfo();
        if (this._save == null || this._save.DeliveryRewards == null)
            return false;

        if (this._save.DeliveryRewards.Count <= 0 || this._save.DeliveryRewards.Count <= slot_index)
            return false;

        info = this._save.DeliveryRewards[slot_index];
        return true;
    }
    /// <summary>
    /// Delivery Reward 슬롯에 있는 무작위 아이템을 선택함
    /// </summary>
    /// <returns>선택된 인덱스 슬롯 반환 (없을 시 -1)</returns>
    public int PickDeliveryReward()
    {
        // Draws one unpicked slot by rarity weight, grants its reward, marks it picked, closes the
        // moving mart, saves, and logs analytics. Returns -1 when nothing is left to pick.
        if (this._weightCache == null)
            return -1;
        if (this._save == null || this._save.DeliveryRewards == null)
            return -1;

        while (this.HasAvailableDeliveryReward())
        {
            // Picked slots weigh 0 and unpicked ones use GetDeliveryRewardPickWeight. Example:
            // unpicked Common, picked Rare, unpicked Epic give [100, 0, 80].
            this._weightCache.Clear();
            for (int i = 0; i < this._save.DeliveryRewards.Count; i++)
            {
                DeliveryRewardInfo info = this._save.DeliveryRewards[i];
                if (info.Picked == false)
                    this._weightCache.Add(this.GetDeliveryRewardPickWeight(info.Rarity));
                else
                    this._weightCache.Add(0);
            }

            // 슬롯 선정
            int winner_index = MathUtility.RandomWeighted(this._weightCache);
            // While unpicked slots remain, an out-of-range draw is simply drawn again.
            if (winner_index < 0 || this._save.DeliveryRewards.Count <= winner_index)
                continue;

            // 현재 무작위 초이스 된 요소
            DeliveryRewardInfo info_;
            info_ = this._save.DeliveryRewards[winner_index];
            // Extra guard in case RandomWeighted returns a zero-weight index. Such a draw is
            // repeated.
            if (info_.Picked == true) // 이미 초이스 된 요소면 패스
                continue;

            info_.Picked = true;

            string reward_name = "Unknown";
            switch (info_.RewardType)
            {
                // A vehicle that is already owned is neither granted again nor re-badged, but the
                // slot still counts as picked and keeps the vehicle's name.
                case DeliveryRewardType.Vehicle:
                    GDEVehicleData d_vehicle = new GDEVehicleData(info_.RewardDataKey);
                    if (d_vehicle != null && string.IsNullOrEmpty(d_vehicle.Key) == false)
                    {
                        if (this.IsOwnedVehicle(d_vehicle.Key) == false)
                        {
                            this.MarkVehicleOwned(d_vehicle.Key, true);
                            this.SendAcquiredVehicleEvent(false, d_vehicle.brand, d_vehicle.Key);
                        }
                        reward_name = d_vehicle.name;
                    }
                    break;
                // Equipment is marked owned with the badge, and MarkOwnedSEQ ignores items already
                // owned. It is not activated.
                case DeliveryRewardType.StudioEquipment:
                    GDEStudioEquipmentData d_seq = new GDEStudioEquipmentData(info_.RewardDataKey);
                    if (d_seq != null && string.IsNullOrEmpty(d_seq.Key) == false)
                    {
                        StudioEquipmentType seq_type = GameLogicUtility.ConvertToSEQType(d_seq.category);
                        this.MarkOwnedSEQ(seq_type, d_seq.Key, true);
                        reward_name = d_seq.name;
                    }
                    break;
                // Star and Like rewards go through the plain overloads, so platform totals are not
                // changed.
                case DeliveryRewardType.Star:
                    this.UpdateStar(info_.Count);
                    reward_name = "Star";
                    break;
                case DeliveryRewardType.Like:
                    this.UpdateLike(info_.Count);
                    reward_name = "Like";
                    break;
            }

            // The changed entry is stored back at winner_index so that Picked is kept. The mart
            // closes on this first pick even though more picks may remain.
            this._save.DeliveryRewards[winner_index] = info_;
            this._save.OpenMovingMart = false;
            this.SaveData();

            this.SendDeliveryPickAnalytics(info_, reward_name);
            return winner_index;
        }

        return -1;
    }
    /// <summary>
    /// 남은 Delivery Reward Slot -1 수 계산 (3회 -> 2회 -> 1회 -> 0회)
    /// </summary>
    public int CalculateDeliveryRewardRemainCount()
    {
        // Starts from 3 and subtracts one per picked slot, with a floor of 0. One pick leaves 2,
        // and three or more leave 0. An empty list also gives 3.
        if (this._save == null || this._save.DeliveryRewards == null)
            return 0;

        int result = 3;
        for (int i = 0; i < this._save.DeliveryRewards.Count; i++)
        {
           if (this._save.DeliveryRewards[i].Picked == true)
               result -= 1;
        }
        return Mathf.Max(0, result);
    }
    /// <summary>
    /// Delivery Reward 선택 기록 여부 확인
    /// </summary>
    public bool IsPickedDeliveryReward()
    {
        // A missing save or list counts as picked, so it is treated like a used box. An empty list
        // counts as not picked.
        if (this._save == null || this._save.DeliveryRewards == null)
            return true;

        for (int i = 0; i < this._save.DeliveryRewards.Count; i++)
        {
            if (this._save.DeliveryRewards[i].Picked)
                return true;
        }

        return false;
    }
    /// <summary>
    /// Delivery Reward Slot 초기화: 이미 선택한 보상 기록인 경우 실행됨
    /// </summary>
    public void ClearDeliveryRewards()
    {
        // Also resets the unveil flag, so the next box starts hidden.
        if (this._save != null && this._save.DeliveryRewards != null)
            this._save.DeliveryRewards.Clear();

        this._unveiledDeliveryRewards = false;
    }
    /// <summary>
    /// Picks a brand uniformly, then a vehicle uniformly within it. Vehicles of brands with few
    /// models therefore come up more often than those of brands with many.
    /// </summary>
    private string PickVehicleKeyByRandom()
    {
        if (this._brands == null)
            return string.Empty;
        if (this._vehicleKeysByBrand == null)
            return string.Empty;

        GDEBrandData brand_data = this._brands[UnityEngine.Random.Range(0, this._brands.Count)];

        List<string> vehicles;
        if (this._vehicleKeysByBrand.TryGetValue(brand_data.Key.GetHashCode(), out vehicles) == false)
            return string.Empty;

        return vehicles[UnityEngine.Random.Range(0, vehicles.Count)];
    }
    /// <summary>
    /// Builds a box of up to five slots: an optional vehicle slot, zero to two equipment slots,
    /// currency for the rest, then a shuffle. Opens the mart and resets the unveil flag.
    /// </summary>
    private void PackDeliveryRewards()
    {
        if (this._save == null || this._save.DeliveryRewards == null)
            return;

        const int delivery_capacity = 5;

        this._save.DeliveryRewards.Clear();

        // 차량 보상 슬롯
        int vehicle_slot_count = UnityEngine.Random.Range(1, 100) < 50 ? 1 : 0;     // 50% 확률로 배정됨
        // Range(1,100) yields 1..99, so values 1..49 add the vehicle slot. Range(1,3) yields 1 or
        // 2, which gives 0 or 1 equipment slots with a vehicle and 1 or 2 without.
        int sequips_slot_count = UnityEngine.Random.Range(1, 3) - vehicle_slot_count; // 이전 보상 수에 따른 추가 스튜디오 장비(도구) 보상 슬롯
        for (; vehicle_slot_count > 0; vehicle_slot_count--)
        {
            DeliveryRewardType rt = DeliveryRewardType.Vehicle;
            Rarity rarity = this.PickDeliveryRewardRarity(rt);

            // Rarity에 대응하는 무작위 항목 선택
            for (int i = 0; i < 100; i++)
            {
                // Up to 100 random vehicles are tried for one that has the wanted rarity, is
                // can_pick and is not already in the box. If none matches, the slot is dropped and
                // currency fills it later.
                string vehicle_key = this.PickVehicleKeyByRandom();
                if (string.IsNullOrEmpty(vehicle_key))
                    continue;

                GDEVehicleData vehicle_data;
                if (this.GetVehicleData(vehicle_key, out vehicle_data) == false)
                    continue;
                if (vehicle_data.can_pick == false)
                    continue;

                Rarity v_rarity = GameLogicUtility.ConvertToRarity(vehicle_data.rarity);
                if (v_rarity.Equals(rarity) && this.IsExistInDeliveryRewards(rt, vehicle_data.Key) == false)
                {
                    DeliveryRewardInfo reward_info = new DeliveryRewardInfo(rt);
                    reward_info.Rarity = rarity;
                    reward_info.RewardDataKey = vehicle_data.Key;
                    reward_info.Count = 1;
                    this._save.DeliveryRewards.Add(reward_info);
                    break;
                }
            }
        }
        for (; sequips_slot_count > 0; sequips_slot_count--)
        {
            DeliveryRewardType rt = DeliveryRewardType.StudioEquipment;
            Rarity rarity = this.PickDeliveryRewardRarity(rt);

            // Counts every name of the equipment enum and uses that count as the upper end of the
            // category draw.
            int types_of_sequip = Enum.GetNames(typeof(Common.StudioEquipmentType)).Length;

            for (int i = 0; i < 100; i++)
            {
                // Range's upper bound is exclusive, so the draw covers 2..types_of_sequip. Values
                // with no key list in _seqKeysByType are simply retried.
                StudioEquipmentType st = GameLogicUtility.ConvertToSEQType(UnityEngine.Random.Range(2 /*<-1: Uninituialized*/, types_of_sequip + 1));

                // 하위 장비에서 무작위 선정
                List<string> seqs;
                if (this._seqKeysByType.TryGetValue(st, out seqs) == false)
                    continue;

                string seq_key = seqs[UnityEngine.Random.Range(0, seqs.Count)];

                GDEStudioEquipmentData seqData = this.GetSEQData(seq_key);
                if (seqData == null || string.IsNullOrEmpty(seqData.Key))
                    continue;
                // Initial equipment, and items whose set the player does not own, are never
                // offered.
                if (seqData.initial == true || this.IsOwnedSEQSet(seqData.set_id) == false)
                    continue;

                if (seqData.rarity == (int)rarity && this.IsExistInDeliveryRewards(rt, seq_key) == false)
                {
                    DeliveryRewardInfo reward_info = new DeliveryRewardInfo(DeliveryRewardType.StudioEquipment);
                    reward_info.Rarity = rarity;
                    reward_info.RewardDataKey = seq_key;
                    reward_info.Count = 1;
                    this._save.DeliveryRewards.Add(reward_info);
                    break;
                }
            }
        }

        // 좋아요 / 별 리워드
        int like_star_slot_count = delivery_capacity - this._save.DeliveryRewards.Count;
        // Currency slots fill whatever capacity remains, so dropped vehicle or equipment slots
        // become currency. They are added after every IsExistInDeliveryRewards check, because
        // their RewardDataKey stays null.
        int like_weight = 100, star_weight = 300;
        for (; like_star_slot_count > 0; like_star_slot_count--)
        {
            DeliveryRewardType rt;
            // Index 0 of the draw yields a Star slot and adds 100 to star_weight. Index 1 yields a
            // Like slot and adds 100 to like_weight.
            int index = MathUtility.RandomWeighted(like_weight, star_weight);
            if (index == 0)
            {
                rt = DeliveryRewardType.Star;
                star_weight += 100;
            }
            else
            {
                rt = DeliveryRewardType.Like;
                like_weight += 100;
            }
            Rarity rarity = this.PickDeliveryRewardRarity(rt);

            // The amount comes from GetDeliveryMoneyCount for the rarity just drawn.
            int delivery_money_count = this.GetDeliveryMoneyCount(rt, rarity);
            
            DeliveryRewardInfo reward_info = new DeliveryRewardInfo(rt);
            reward_info.Rarity = rarity;
            reward_info.RewardDataKey = null;
            reward_info.Count = delivery_money_count;
            this._save.DeliveryRewards.Add(reward_info);
        }

        // 슬롯 시퀀스 섞기
        for (int i = 0; i < this._save.DeliveryRewards.Count; i++)
        {
            // Fisher–Yates shuffle: position i swaps with a random index in i..Count-1, so every
            // order is equally likely and the currency slots do not stay at the end.
            DeliveryRewardInfo temp;
            temp = this._save.DeliveryRewards[i];

            int random_index = UnityEngine.Random.Range(i, this._save.DeliveryRewards.Count);
            this._save.DeliveryRewards[i] = this._save.DeliveryRewards[random_index];
            this._save.DeliveryRewards[random_index] = temp;
        }

        if (this._save != null)
            this._save.OpenMovingMart = true;

        this._unveiledDeliveryRewards = false;
    }
    /// <summary>
    /// 해당 타입(Rarity)과 데이터 키가 이미 Delivery Rewards 슬롯에 포함되어 있는지 확인함.
    /// </summary>
    private bool IsExistInDeliveryRewards(DeliveryRewardType type, string key)
    {
        // Matches on reward type and data key together. The same key under another type does not
        // count.
        if (this._save == null || this._save.DeliveryRewards == null)
            return false;

        for (int i = 0; i < this._save.DeliveryRewards.Count; i++)
        {
            DeliveryRewardInfo info = this._save.DeliveryRewards[i];

            if (info.RewardType.Equals(type) && info.RewardDataKey.Equals(key))
                return true;
        }

        return false;
    }
    /// <summary>
    /// 현재 선택 가능한 Delivery Reward Slot이 남아있으면 true를 리턴함
    /// </summary>
    private bool HasAvailableDeliveryReward()
    {
        // True while any slot is unpicked. PickDeliveryReward loops on this.
        if (this._save == null || this._save.DeliveryRewards == null)
            return false;

        for (int i = 0; i < this._save.DeliveryRewards.Count; i++)
        {
            if (this._save.DeliveryRewards[i].Picked == false)
                return true;
        }

        return false;
    }
    /// <summary>
    /// Delivery Rewards 슬롯을 선정하기 위한 가중치 값
    /// </summary>
    private int GetDeliveryRewardPickWeight(Rarity rarity)
    {
        // Rarer slots are less likely to be drawn first. An unlisted rarity weighs 0 and cannot be
        // drawn.
        switch (rarity)
        {
            case Rarity.Common:
                return 100;
            case Rarity.Rare:
                return 90;
            case Rarity.Epic:
                return 80;
            case Rarity.Legendary:
                return 60;
            case Rarity.Myth:
                return 50;
        }

        return 0;
    }
    /// <summary>
    /// Delivery 리워드 종류에 따른 Rarity 확률
    /// </summary>
    private Rarity PickDeliveryRewardRarity(DeliveryRewardType reward_type)
    {
        // The leading 0 weight keeps index 0 from being drawn, and the clamp maps any other result
        // into Common..Myth. The weights match rarities only while Common through Myth are the
        // consecutive values 1 to 5. Myth comes up 5 times in 245.
        int none = 0, common = 80, rare = 80, epic = 50, legendary = 30, myth = 5;

        int index = MathUtility.RandomWeighted(none, common, rare, epic, legendary, myth);
        const int index_min = (int)Rarity.Common;
        const int index_max = (int)Rarity.Myth;
        index = Mathf.Clamp(index, index_min, index_max);

        return (Rarity)index;
    }
    /// <summary>
    /// Delivery Rewards 금액 타입과 희소성에 따른 금액 값을 무작위 추천함
    /// </summary>
    private int GetDeliveryMoneyCount(DeliveryRewardType reward_type, Rarity rarity)
    {
        // Draws a Gaussian amount around the rarity's center and clamps it to that rarity's band.
        // Example: a Rare Star draw of 52.4 rounds to 52 and is clamped to 50.
        int min = 0, max = 0;
        float gs_center = 0.0f, gs_width = 0.0f;

        if (reward_type == DeliveryRewardType.Star)
        {
            switch (rarity)
            {
                case Rarity.Common:
                    min = 10; max = 30; gs_center = 15f; gs_width = 5f;
                    break;
                case Rarity.Rare:
                    min = 20; max = 50; gs_center = 35f; gs_width = 10f;
                    break;
                case Rarity.Epic:
                    min = 50; max = 85; gs_center = 65f; gs_width = 10f;
                    break;
                case Rarity.Legendary:
                    min = 85; max = 120; gs_center = 100f; gs_width = 10f;
                    break;
                case Rarity.Myth:
                    min = 120; max = 200; gs_center = 165f; gs_width = 15f;
                    break;
            }
        }
        else
        {
            // Every type other than Star uses the Like bands. An unlisted rarity leaves all values
            // at 0, which yields 0.
            switch (rarity)
            {
                case Rarity.Common:
                    min = 500; max = 1000; gs_center = 750f; gs_width = 100f;
                    break;
                case Rarity.Rare:
                    min = 1000; max = 2000; gs_center = 1500f; gs_width = 300f;
                    break;
                case Rarity.Epic:
                    min = 2500; max = 5000; gs_center = 3500f; gs_width = 500f;
                    break;
                case Rarity.Legendary:
                    min = 5000; max = 7000; gs_center = 6000f; gs_width = 500f;
                    break;
                case Rarity.Myth:
                    min = 7000; max = 10000; gs_center = 8500f; gs_width = 500f;
                    break;
            }
        } 

        float random_result = MathUtility.RandomGaussian(gs_center, gs_width);
        return Mathf.Clamp(Mathf.RoundToInt(random_result), min, max);
    }
    /// <summary>
    /// Delivery 버튼으로 Delivery Box 구매 요청 (돈 소모)
    /// </summary>
    public bool RequestBuyDeliveryBox()
    {
        // Charges GetDeliveryRewardPrice in Star and restarts DeliveryProgress at 0. No rewards
        // are cleared or packed here, so the next box appears only when ProgressDelivery reaches
        // the maximum again.
        if (this._save == null)
            return false;

        int price = this.GetDeliveryRewardPrice();
        if (price < 0)
            return false;
        if (this._save.Star < price)
            return false;

        this._save.Star -= price;
        this._save.DeliveryProgress = 0;
        return true;
    }
    /// <summary>
    /// 트럭 미니어처를 클릭 할 시 가격 출력
    /// </summary>
    public int GetDeliveryRewardPrice()
    {
        // Free while nothing in the box is picked. After that the price depends on picks left: 2
        // left costs 50, 1 left costs 150, none left costs 300.
        bool picked = this.IsPickedDeliveryReward();
        if (picked == false)
            return 0;

        int remain_count = this.CalculateDeliveryRewardRemainCount();
        switch (remain_count)
        {
            case 2:
                return  50;
            case 1:
                return 150;
        }

        return 300;
    }
    /// <summary>
    /// 진행도 업데이트
    /// </summary>
    public void ProgressDelivery()
    {
        // Advances by one per game over and sends a progress event every time. Reaching
        // Globals.MaxDeliveryProgress packs a box. A call made at or above the max wraps to 0
        // instead, so at M-1 one call packs and the next resets.
        if (this._save == null)
            return;

        if (this._save.DeliveryProgress < Globals.MaxDeliveryProgress)
        {
            this._save.DeliveryProgress += 1;
            if (this._save.DeliveryProgress == Globals.MaxDeliveryProgress)
            {
                // Delivery Box 배송 완료 -> 보상 목록 생성
                this.PackDeliveryRewards();
            }      
        }
        else
        {
            this._save.DeliveryProgress = 0;
        }

        this.SendDeliveryProgressEvent();
    }
#endregion
#region Vehicle Shop
    /// <summary>
    /// Vehicle Shop For Free / For Star에서 무작위 차량 리턴
    /// </summary>
    public GDEVehicleData RandomPickForVehicleShop(bool free)
    {
        // Free draws are fixed to Epic, and paid draws use the saved weights.
        Rarity select_rarity = free ? Rarity.Epic : PickVehicleShopRarity(); // 무료인 경우에는 무조건 Epic 등급으로 나옴

        // Up to 100 random vehicles are tried for a can_pick one of the chosen rarity. With no
        // match it returns null, and the weights and save stay as they were.
        for (int i = 0; i < 100; i++)
        {
            // 하위 자동차에서 무작위 선택
            string vehicle_key = this.PickVehicleKeyByRandom();
            if (string.IsNullOrEmpty(vehicle_key))
                continue;

            GDEVehicleData vehicle_data;
            if (this.GetVehicleData(vehicle_key, out vehicle_data) == false)
                continue;
            if (vehicle_data.can_pick == false)
                continue;

            Rarity rarity = GameLogicUtility.ConvertToRarity(vehicle_data.rarity);
            if (rarity.Equals(select_rarity) == false)
                continue;

            // A vehicle already owned is not granted again or re-badged, but it is still returned
            // as the draw.
            if (this.IsOwnedVehicle(vehicle_data.Key) == false)
            {
                this.MarkVehicleOwned(vehicle_data.Key, true);
                this.SendAcquiredVehicleEvent(false, vehicle_data.brand, vehicle_data.Key);
            }

            this._pickedVehicleData = vehicle_data;
            // The weights are updated with the requested rarity, which on this path equals the
            // vehicle's rarity.
            this.CalculateVehicleShopRarity(select_rarity);
            this.SaveData();

            this.SendVehiclePickAnalytics(vehicle_data.name);
            return vehicle_data;
        }

        return null;
    }
    public int CalculateVehicleShopTotalWeight()
    {
        // Sum of all saved weights. The defaults give 420+550+200+30+5 = 1205.
        if (this._save == null || this._save.VehicleShopWeights == null)
            return 0;

        int result = 0;
        Dictionary<Rarity, int>.Enumerator it = this._save.VehicleShopWeights.GetEnumerator();
        while(it.MoveNext())
        {
            KeyValuePair<Rarity, int> pair = it.Current;

            result += pair.Value;
        }

        return result;
    }
    public int GetVehicleShopWeight(Rarity rarity)
    {
        // 0 for a rarity without a saved weight or without a save.
        if (this._save == null || this._save.VehicleShopWeights == null)
            return 0;

        int weight = 0;
        if (this._save.VehicleShopWeights.TryGetValue(rarity, out weight) == false)
            return weight;

        return weight;
    }
    /// <summary>
    /// VehicleShop 조회 요청 (돈 소모)
    /// </summary>
    public bool RequestBuyVehicleBox()
    {
        // The first request ever is free and only marks VehicleShop_FreeDraw as done. Later
        // requests cost Globals.VehicleShopPrice Star. This method does not draw;
        // RandomPickForVehicleShop does.
        if (this._save == null)
            return false;

        // 최초 시도인 경우 무료로 사용함
        UserBehaviourCheckType ubct_vehicle_shop_first_try = UserBehaviourCheckType.VehicleShop_FreeDraw;
        if (!Instance.IsDoneUserBehaviour(ubct_vehicle_shop_first_try))
        {
            Instance.MarkDoneUserBehaviour(ubct_vehicle_shop_first_try); // (최초 구매 = 튜토리얼 무료)
            return true;
        }

        int price = Common.Globals.VehicleShopPrice;
        if (price < 0)
            return false;
        if (this._save.Star < price)
            return false;

        this._save.Star -= price;
        return true;
    }
    /// <summary>
    /// A zero weight sits at index 0, and the saved weights follow at 1..5 in Common-to-Myth order.
    /// The drawn index goes straight to ConvertToRarity, and a missing rarity weighs 0. With the
    /// defaults, Rare gets 550 of 1205.
    /// </summary>
    private Rarity PickVehicleShopRarity()
    {
        if (this._weightCache == null)
            return Rarity.Common;
        if (this._save == null || this._save.VehicleShopWeights == null)
            return Rarity.Common;

        this._weightCache.Clear();
        this._weightCache.Add(0);       // Uninitialized

        int weight = 0;
        this._save.VehicleShopWeights.TryGetValue(Rarity.Common, out weight);
        this._weightCache.Add(weight);      // Common
        this._save.VehicleShopWeights.TryGetValue(Rarity.Rare, out weight);
        this._weightCache.Add(weight);      // Rare
        this._save.VehicleShopWeights.TryGetValue(Rarity.Epic, out weight);
        this._weightCache.Add(weight);      // Epic
        this._save.VehicleShopWeights.TryGetValue(Rarity.Legendary, out weight);
        this._weightCache.Add(weight);      // Legendary
        this._save.VehicleShopWeights.TryGetValue(Rarity.Myth, out weight);
        this._weightCache.Add(weight);      // Myth

        int rcount = MathUtility.RandomWeighted(this._weightCache);

        return GameLogicUtility.ConvertToRarity(rcount);
    }
    /// <summary>
    /// 차량 Rarity 변경 시 하위 Rarity에 대한 등장 확률 재정렬
    /// </summary>
    private void CalculateVehicleShopRarity(Rarity base_rarity)
    {
        // After a draw of base_rarity, that rarity and every lower one return to their defaults,
        // and each higher one gains by distance. Example: a Rare draw resets Common and Rare, Epic
        // goes 200 to 250, Legendary 30 to 70, Myth 5 to 35.
        if (this._save == null || this._save.VehicleShopWeights == null)
            return;

        int min = (int)Rarity.Common;
        int max = (int)Rarity.Myth;
        int base_index = Mathf.Clamp((int)base_rarity, min, max);

        for (int i = min; i <= max; i++)
        {
            Rarity rarity = GameLogicUtility.ConvertToRarity(i);

            int weight = 0;
            if (this._save.VehicleShopWeights.TryGetValue(rarity, out weight) == false)
                continue;

            if (i <= base_index)
            {
                switch (rarity)
                {
                    case Rarity.Common:
                        this._save.VehicleShopWeights[rarity] = this._kVSDefaultWeightCommon;
                        break;
                    case Rarity.Rare:
                        this._save.VehicleShopWeights[rarity] = this._kVSDefaultWeightRare;
                        break;
                    case Rarity.Epic:
                        this._save.VehicleShopWeights[rarity] = this._kVSDefaultWeightEpic;
                        break;
                    case Rarity.Legendary:
                        this._save.VehicleShopWeights[rarity] = this._kVSDefaultWeightLegendary;
                        break;
                    case Rarity.Myth:
                        this._save.VehicleShopWeights[rarity] = this._kVSDefaultWeightMyth;
                        break;
                }
            } 
            else
            {
                // The gain is 50, 40, 30 or 10 for one to four steps above the draw. A later Epic
                // draw resets Epic while Legendary and Myth keep growing, and a Myth draw resets
                // all five.
                int diff = i - base_index;

                int add = 0;
                switch (diff)
                {
                    case 1:
                        add = 50;
                        break;
                    case 2:
                        add = 40;
                        break;
                    case 3:
                        add = 30;
                        break;
                    case 4:
                        add = 10;
                        break;
                }

                this._save.VehicleShopWeights[rarity] = weight + add;
            }
        }
    }
#endregion
#region Platform Process
    /// <summary>
    /// Adds a run's viewers to the current platform's total, updates the record, and grants each of
    /// six milestone rewards once, when the total reaches its threshold.
    /// </summary>
    public void ProcessPlatformProgress(int viewer_count)
    {
        if (this._save == null || this._save.Platforms == null)
            return;
        if (string.IsNullOrEmpty(this._save.CurrentPlatformKey))
            return;

        PlatformInfo info;
        if (this._save.Platforms.TryGetValue(this._save.CurrentPlatformKey.GetHashCode(), out info) == false)
            return;

        GDEPlatformData data = this.GetPlatformData(this._save.CurrentPlatformKey);
        if (data == null)
            return;

        // Several milestones can fire in one call. Example: thresholds 1000 and 3000 with total
        // 800 plus 2500 gives 3300, which grants rewards 1 and 2 together.
        info.TotalViewer += viewer_count;
        if (viewer_count > info.ViewerRecord)
            info.ViewerRecord = viewer_count;

        // Reward I-1
        if (info.AchieveReward1 == false && data.reward_1_category > 0 && info.TotalViewer >= data.reward_1_threshold)
        {
            // Reward 1 also requires a positive category, so with category 0 it stays unclaimed.
            // Rewards 2 to 6 set their flag on the threshold alone, and ProcessItemReward ignores
            // a category of 0 or less.
            info.AchieveReward1 = true;
            int category = data.reward_1_category;
            int reward_int     = data.reward_1_int;
            string reward_str  = data.reward_1_string;
            this.ProcessItemReward(category, reward_int, reward_str);
        }

        // Reward I-2
        if (info.AchieveReward2 == false && info.TotalViewer >= data.reward_2_threshold)
        {
            info.AchieveReward2 = true;
            int category        = data.reward_2_category;
            int reward_int      = data.reward_2_int;
            string reward_str   = data.reward_2_string;
            this.ProcessItemReward(category, reward_int, reward_str);
        }

        // Reward I-3
        if (info.AchieveReward3 == false && info.TotalViewer >= data.reward_3_threshold)
        {
            info.AchieveReward3 = true;
            int category        = data.reward_3_category;
            int reward_int      = data.reward_3_int;
            string reward_str   = data.reward_3_string;
            this.ProcessItemReward(category, reward_int, reward_str);
        }

        // Reward I-4
        if (info.AchieveReward4 == false && info.TotalViewer >= data.reward_4_threshold)
        {
            info.AchieveReward4 = true;
            int category        = data.reward_4_category;
            int reward_int      = data.reward_4_int;
            string reward_str   = data.reward_4_string;
            this.ProcessItemReward(category, reward_int, reward_str);
        }

        // Reward I-5
        if (info.AchieveReward5 == false && info.TotalViewer >= data.reward_5_threshold)
        {
            info.AchieveReward5 = true;
            int category        = data.reward_5_category;
            int reward_int      = data.reward_5_int;
            string reward_str   = data.reward_5_string;
            this.ProcessItemReward(category, reward_int, reward_str);
        }  

        // Reward I-6
        if (info.AchieveReward6 == false && info.TotalViewer >= data.reward_6_threshold)
        {
            info.AchieveReward6 = true;
            int category        = data.reward_6_category;
            int reward_int      = data.reward_6_int;
            string reward_str   = data.reward_6_string;
            this.ProcessItemReward(category, reward_int, reward_str);
        }  

        // The changed entry is written back once at the end, so totals, record and flags are
        // stored together. The early returns above leave the save unchanged.
        this._save.Platforms[this._save.CurrentPlatformKey.GetHashCode()] = info;
    }
    public GDEPlatformData GetPlatformData(string platform_key)
    {
        // Null for empty keys, plf_none and keys not in the table.
        if (string.IsNullOrEmpty(platform_key))
            return null;
        if (this._platformDataContainer == null)
            return null;

        GDEPlatformData data;
        if (this._platformDataContainer.TryGetValue(platform_key.GetHashCode(), out data) == false)
            return null;

        return data;
    }
    public GDEPlatformData GetCurrentPlatformData()
    {
        if (this._save == null || string.IsNullOrEmpty(this._save.CurrentPlatformKey))
            return null;

        return this.GetPlatformData(this._save.CurrentPlatformKey);
    }
    /// <summary>
    /// Only platforms whose region has had PlatformInfo created exist here. info is a default value
    /// on every false return.
    /// </summary>
    public bool GetPlatformInfo(string platform_key, out PlatformInfo info)
    {
        info = new PlatformInfo();
        if (this._save == null || this._save.Platforms == null)
            return false;

        if (this._save.Platforms.TryGetValue(platform_key.GetHashCode(), out info) == false)
            return false;

        return true;
    }
    public bool GetCurrentPlatformInfo(out PlatformInfo info)
    {
        info = new PlatformInfo();
        if (this._save == null || string.IsNullOrEmpty(this._save.CurrentPlatformKey))
            return false;

        return this.GetPlatformInfo(this._save.CurrentPlatformKey, out info);
    }
    /// <summary>
    /// 해당 플랫폼이 처음으로 획득된 것인지 확인함
    /// </summary>
    public bool IsBrandNewPlatform(string platform_key)
    {
        // False for platforms without a save entry.
        if (string.IsNullOrEmpty(platform_key))
            return false;

        PlatformInfo info;
        if (this.GetPlatformInfo(platform_key, out info) == false)
            return false;

        return info.BrandNew;
    }
    public bool IsExistBrandNewPlatform()
    {
        // True when any saved platform still carries the new badge.
        if (this._save == null || this._save.Platforms == null)
            return false;

        Dictionary<int, PlatformInfo>.Enumerator it = this._save.Platforms.GetEnumerator();
        while (it.MoveNext())
        {
            KeyValuePair<int, PlatformInfo> pair = it.Current;

            if (pair.Value.BrandNew)
                return true;
        }

        return false;
    }
    /// <summary>
    /// 해당 플랫폼의 Brand New를 취소함
    /// </summary>
    public void RequestMarkPlatformTouched(string platform_key)
    {
        // Clears the badge only, and Unlocked is kept.
        if (string.IsNullOrEmpty(platform_key))
            return;

        if (this._save == null || this._save.Platforms == null)
            return;

        int hash = platform_key.GetHashCode();

        PlatformInfo info;
        if (this._save.Platforms.TryGetValue(hash, out info) == false)
            return;

        info.BrandNew = false;
        this._save.Platforms[hash] = info;
    }
    /// <summary>
    /// Overwrites the ranking on the current platform without comparing it to an earlier value.
    /// </summary>
    public void UpdateCurrentPlatformRanking(int ranking)
    {
        if (this._save == null || this._save.Platforms == null)
            return;
        if (string.IsNullOrEmpty(this._save.CurrentPlatformKey))
            return;

        int hash = this._save.CurrentPlatformKey.GetHashCode();

        PlatformInfo info;
        if (this._save.Platforms.TryGetValue(hash, out info) == false)
            return;

        info.CurrentRanking = ranking;
        this._save.Platforms[hash] = info;
    }
    /// <summary>
    /// 현재 플랫폼에 대한 시청자 증가 값을 산출함
    /// </summary>
    public float CalculatePlatformViewerIncrement()
    {
        // Table viewer_increment plus the Viewer_Base_Increment status, for example 2.0 + 1.5 =
        // 3.5. 0 without a current platform.
        GDEPlatformData data = this.GetCurrentPlatformData();
        if (data == null)
            return 0.0f;

        float default_inc = data.viewer_increment;
        float usrstat_inc = this.GetUserStatus(UserStatusType.Viewer_Base_Increment);
        return (default_inc + usrstat_inc);
    }
    /// <summary>
    /// 현재 플랫폼에 대한 수수료를 산출함
    /// </summary>
    public float CalculatePlatformCommission()
    {
        // Table commission minus Commission_Decrement, with a floor of 0, so 30 - 40 gives 0.
        GDEPlatformData data = this.GetCurrentPlatformData();
        if (data == null)
            return 0.0f;

        float usrstat_com = this.GetUserStatus(UserStatusType.Commission_Decrement);
        return Mathf.Max(0.0f, data.commission - usrstat_com);
    }
    /// <summary>
    /// 현재 플랫폼에 대한 최대 시청자 수를 리턴
    /// </summary>
    public int CalculatePlatformMaxViewerCount()
    {
        // Table max_viewer plus Viewer_Max_Count, rounded, so 5000 + 1250.4 gives 6250.
        GDEPlatformData data = this.GetCurrentPlatformData();
        if (data == null)
            return 0;

        float default_max = data.max_viewer;
        float usrstat_max = this.GetUserStatus(UserStatusType.Viewer_Max_Count);
        return Mathf.RoundToInt(default_max + usrstat_max);
    }
#endregion
#region Platform Initializer
    /// <summary>
    /// Every row except plf_none, keyed by the hash of its data key.
    /// </summary>
    private void InitializePlatform()
    {
        this._platformDataContainer = new Dictionary<int, GDEPlatformData>();

        List<string> platforms;
        if (GDEDataManager.GetAllDataKeysBySchema("Platform", out platforms) == false)
            return;

        for (int i = 0; i < platforms.Count; i++)
        {
            var data_key = platforms[i];
            var data = new GDEPlatformData(data_key);
            if (data == null || data.Key.Equals("plf_none"))
                continue;

            this._platformDataContainer.Add(data_key.GetHashCode(), data);
        }
    }
    /// <summary>
    /// 주어진 지역에 대응되는 플랫폼 정보를 생성함
    /// </summary>
    private void CreatePlatformInfoOfRegion(string region_key)
    {
        // Adds a locked, unbadged PlatformInfo for each real platform slot of the region that has
        // no entry yet. Existing entries keep their progress. UnlockPlatform ignores platforms
        // without an entry, so this must run first.
        if (this._save == null || this._save.Platforms == null)
            return;
        if (string.IsNullOrEmpty(region_key))
            return;

        GDERegionData region_data = this.GetRegionData(region_key);
        if (region_data == null)
            return;

        if (string.IsNullOrEmpty(region_data.platform_id_1) == false && region_data.platform_id_1.Equals("none") == false)
        {
            int hash = region_data.platform_id_1.GetHashCode();
            if (this._save.Platforms.ContainsKey(hash) == false)
            {
                PlatformInfo p1_info = new PlatformInfo();
                p1_info.Unlocked = false;
                p1_info.BrandNew = false;
                this._save.Platforms.Add(hash, p1_info); // Init
            }
        }
        if (string.IsNullOrEmpty(region_data.platform_id_2) == false && region_data.platform_id_2.Equals("none") == false)
        {
            int hash = region_data.platform_id_2.GetHashCode();
            if (this._save.Platforms.ContainsKey(hash) == false)
            {
                PlatformInfo p2_info = new PlatformInfo();
                p2_info.Unlocked = false;
                p2_info.BrandNew = false;
                this._save.Platforms.Add(hash, p2_info); // Init
            }
        }
        if (string.IsNullOrEmpty(region_data.platform_id_3) == false && region_data.platform_id_3.Equals("none") == false)
        {
            int hash = region_data.platform_id_3.GetHashCode();
            if (this._save.Platforms.ContainsKey(hash) == false)
            {
                PlatformInfo p3_info = new PlatformInfo();
                p3_info.Unlocked = false;
                p3_info.BrandNew = false;
                this._save.Platforms.Add(hash, p3_info); // Init
            }
        }
        if (string.IsNullOrEmpty(region_data.platform_id_4) == false && region_data.platform_id_4.Equals("none") == false)
        {
            int hash = region_data.platform_id_4.GetHashCode();
            if (this._save.Platforms.ContainsKey(hash) == false)
            {
                PlatformInfo p4_info = new PlatformInfo();
                p4_info.Unlocked = false;
                p4_info.BrandNew = false;
                this._save.Platforms.Add(hash, p4_info); // Init
            }
        }
        if (string.IsNullOrEmpty(region_data.platform_id_5) == false && region_data.platform_id_5.Equals("none") == false)
        {
            int hash = region_data.platform_id_5.GetHashCode();
            if (this._save.Platforms.ContainsKey(hash) == false)
            {
                PlatformInfo p5_info = new PlatformInfo();
                p5_info.Unlocked = false;
                p5_info.BrandNew = false;
                this._save.Platforms.Add(hash, p5_info); // Init
            }
        }
    }
    /// <summary>
    /// 주어진 플랫폼을 사용 상태로 활성화함. 
    /// 해당 플랫폼이 지역의 도입부(최초)에 속한 플랫폼 일 경우 brand_new 값으로 처음 획득된 것인지 판단함
    /// </summary>
    private void UnlockPlatform(string platform_key, bool brand_new)
    {
        // Requires an existing PlatformInfo. It sets Unlocked and the given badge, then completes
        // the achievement tied to any of six listed platform keys.
        if (this._save == null || this._save.Platforms == null)
            return;

        if (string.IsNullOrEmpty(platform_key))
            return;

        int hash = platform_key.GetHashCode();

        PlatformInfo info;
        if (this._save.Platforms.TryGetValue(hash, out info) == false)
            return;

        info.Unlocked = true;
        info.BrandNew = brand_new;
        this._save.Platforms[hash] = info;
        
        // 추적 미션(Google Play Game Service) 달성 체크
        if (platform_key.Equals("plf_oasis_live"))
            this.CompleteAchievement("ach_oasis_live");
        else if (platform_key.Equals("plf_zoofreeca_tv"))
            this.CompleteAchievement("ach_zoofreeca_tv");
        else if (platform_key.Equals("plf_trooper_live"))
            this.CompleteAchievement("ach_trooper_live");
        else if (platform_key.Equals("plf_vader_stream"))
            this.CompleteAchievement("ach_vader_stream");
        else if (platform_key.Equals("plf_16bitube"))
            this.CompleteAchievement("ach_16_bitube");
        else if (platform_key.Equals("plf_atarrii_tv"))
            this.CompleteAchievement("ach_atarrii_tv");
    }
    /// <summary>
    /// 특정 게임 플랫폼을 선택하고 핵심 변수(지역 포함)에 적용함
    /// </summary>
    private void SelectPlatform(string platform_key)
    {
        // Stores the platform and derives the region from it. A platform that belongs to no region
        // sets CurrentRegionKey to an empty string.
        if (this._save == null)
            return;
        if (string.IsNullOrEmpty(platform_key))
            return;

        this._save.CurrentPlatformKey = platform_key;
        this._save.CurrentRegionKey = this.SearchCurrentRegion();
    }
    /// <summary>
    /// 현재 플랫폼에서 누적된 별 획득량을 갱신함
    /// </summary>
    private void UpdateCurrentPlatformStar(int variation)
    {
        // Adds the raw variation to the current platform's TotalStarCount. Without a saved
        // PlatformInfo nothing is recorded.
        if (this._save == null || this._save.Platforms == null)
            return;
        if (string.IsNullOrEmpty(this._save.CurrentPlatformKey))
            return;

        int hash = this._save.CurrentPlatformKey.GetHashCode();

        PlatformInfo info;
        if (this._save.Platforms.TryGetValue(hash, out info) == false)
            return;

        info.TotalStarCount += variation;
        this._save.Platforms[hash] = info;
    }
    /// <summary>
    /// 현재 플랫폼에서 누적된 좋아요 획득량을 갱신함
    /// </summary>
    private void UpdateCurrentPlatformLike(int variation)
    {
        // Like counterpart of UpdateCurrentPlatformStar, adding to TotalLikeCount.
        if (this._save == null || this._save.Platforms == null)
            return;
        if (string.IsNullOrEmpty(this._save.CurrentPlatformKey))
            return;

        int hash = this._save.CurrentPlatformKey.GetHashCode();

        PlatformInfo info;
        if (this._save.Platforms.TryGetValue(hash, out info) == false)
            return;

        info.TotalLikeCount += variation;
        this._save.Platforms[hash] = info;
    }
    /// <summary>
    /// 보상 카테고리에 따라 보상을 지급함 (1: 차량, 2: 플랫폼, 3: 좋아요, 4: 별, 5: 스튜디오 장비)
    /// </summary>
    private void ProcessItemReward(int category, int amount, string data_key)
    {
        // amount is read only for Like and Star, and data_key only for vehicle, platform and
        // equipment. Categories above 5 do nothing.
        if (category <= 0)
            return;

        switch (category)
        {
            case 1:
                GDEVehicleData vehicle_data;
                // Vehicle rewards are granted with the badge even when the vehicle is already
                // owned. This is the only path in this class that checks vehicle achievements.
                if (this.GetVehicleData(data_key, out vehicle_data) && vehicle_data != null)
                {
                    this.MarkVehicleOwned(vehicle_data.Key, true);
                    this.ProcessVehicleAchievement(vehicle_data.Key);
                }
                break;
            case 2:
                // A platform whose region has no PlatformInfo yet stays locked, because
                // UnlockPlatform needs an entry.
                this.UnlockPlatform(data_key, true);
                break;
            case 3:
                this.UpdateLike(amount);
                break;
            case 4:
                this.UpdateStar(amount);
                break;
            case 5:
                GDEStudioEquipmentData seq_data = this.GetSEQData(data_key);
                if (seq_data != null && string.IsNullOrEmpty(seq_data.Key) == false)
                {
                    StudioEquipmentType seq_type = GameLogicUtility.ConvertToSEQType(seq_data.category);
                    this.MarkOwnedSEQ(seq_type, seq_data.Key, true);
                }
                break;
        }
    }
#endregion
#region Market Process
    /// <summary>
    /// 현재 활성화된 단일 스튜디오 장비 키 목록 (읽기 전용)
    /// </summary>
    public ReadOnlyCollection<string> ActivatedSingleSEQs
    {
        get
        {
            // Returns a snapshot list of the active keys, at most one per category. Later
            // activations do not appear in a list already returned.
            if (this._save == null || this._save.ActivatedSingleSEQ == null)
                return null;

            return this._save.ActivatedSingleSEQ.Values.ToList().AsReadOnly();
        }
    }
    public ReadOnlyCollection<SEQSetInfo> SEQSetProperties
    {
        get
        {
            // Snapshot of the set entries as they were when read.
            if (this._save == null || this._save.SeqSetProperties == null)
                return null;

            return this._save.SeqSetProperties.Values.ToList().AsReadOnly();
        }
    }
    public string GetActiveSingleSEQ(StudioEquipmentType category)
    {
        // Empty when the category has nothing active.
        if (this._save == null || this._save.ActivatedSingleSEQ == null)
            return string.Empty;

        string data_key;
        if (this._save.ActivatedSingleSEQ.TryGetValue(category, out data_key) == false)
            return string.Empty;

        return data_key;
    }
    public bool IsActivatedSingleSEQ(StudioEquipmentType category, string seq_key)
    {
        // False when the category has nothing active or holds another key.
        if (this._save == null || this._save.ActivatedSingleSEQ == null)
            return false;

        string activated_seq;
        if (this._save.ActivatedSingleSEQ.TryGetValue(category, out activated_seq) == false)
            return false;

        return activated_seq.Equals(seq_key);
    }
    public bool GetAllSEQDataBySetID(int set_id, ref List<GDEStudioEquipmentData> container)
    {
        // Fills container with every item of the set, owned or not. A null container or an unknown
        // set returns false and leaves the container as it was.
        if (this._seqKeysBySetID == null)
            return false;
        if (container == null)
            return false;

        List<string> seqs;
        if (this._seqKeysBySetID.TryGetValue(set_id, out seqs) == false)
            return false;
        
        container.Clear();
        for (int i = 0; i < seqs.Count; i++)
        {
            string data_key = seqs[i];
            GDEStudioEquipmentData data = this.GetSEQData(data_key);
            if (data != null)
                container.Add(data);
        }

        return true;
    }
    /// <summary>
    /// 주어진 타입에 대한 아이템을 소지하고 있는 데이터 목록을 출력함
    /// </summary>
    public bool GetOwnedSEQDataByCategory(StudioEquipmentType seq_type, ref List<GDEStudioEquipmentData> container)
    {
        // An item is kept when its set is owned according to IsOwnedSEQSet, whatever SeqProperties
        // says about the item itself.
        if (this._seqKeysByType == null)
            return false;
        if (container == null)
            return false;     

        List<string> seqs;
        if (this._seqKeysByType.TryGetValue(seq_type, out seqs) == false)
            return false;

        container.Clear();
        for (int i = 0; i < seqs.Count; i++)
        {
            string data_key = seqs[i];

            GDEStudioEquipmentData data = this.GetSEQData(data_key);
            if (data != null && this.IsOwnedSEQSet(data.set_id))
                container.Add(data);
        }

        return true;
    }
    public GDEStudioEquipmentData GetSEQData(string data_key)
    {
        // Null for empty keys, seq_none and unknown keys.
        if (this._seqLookup == null)
            return null;
        if (string.IsNullOrEmpty(data_key))
            return null;

        GDEStudioEquipmentData data;
        if (this._seqLookup.TryGetValue(data_key.GetHashCode(), out data) == false)
            return null;

        return data;
    }
    public GDESEQSetData GetSEQSetData(string data_key)
    {
        // Keyed by the hash of the set's data key, not by its numeric id.
        if (this._seqSetDataContainer == null)
            return null;
        if (string.IsNullOrEmpty(data_key))
            return null;

        GDESEQSetData data;
        if (this._seqSetDataContainer.TryGetValue(data_key.GetHashCode(), out data) == false)
            return null;

        return data;
    }
    public GDESEQSetData GetSEQSetDataBySetID(int set_id)
    {
        // Linear scan by numeric set id, skipping rows without a Key.
        if (this._seqSetDataContainer == null)
            return null;
        
        Dictionary<int, GDESEQSetData>.Enumerator it = this._seqSetDataContainer.GetEnumerator();
        while(it.MoveNext())
        {
            KeyValuePair<int, GDESEQSetData> pair = it.Current;
            
            if (pair.Value == null || string.IsNullOrEmpty(pair.Value.Key))
                continue;

            if (pair.Value.id == set_id)
                return pair.Value;
        }

        return null;
    }

    /// <summary>
    /// 해당 아이템을 보유하고 있는지 확인함
    /// </summary>
    public bool IsOwnedSEQ(StudioEquipmentType category, string data_key)
    {
        // Ownership means having an entry in the category's SEQInfo list.
        if (this._save == null || this._save.SeqProperties == null)
            return false;

        List<SEQInfo> info;
        if (this._save.SeqProperties.TryGetValue(category, out info) == false)
            return false;

        if (info == null)
            return false;

        for (int i = 0; i < info.Count; i++)
        {
            if (info[i].DataKey.Equals(data_key))
                return true;
        }

        return false;
    }
    /// <summary>
    /// 보유하고 있는 카테고리 종류를 확인함
    /// </summary>
    public int GetSEQOwnedCount(StudioEquipmentType category)
    {
        // Number of owned items in the category.
        if (this._save == null || this._save.SeqProperties == null)
            return 0;

        List<SEQInfo> info;
        if (this._save.SeqProperties.TryGetValue(category, out info) == false)
            return 0;

        if (info == null)
            return 0;

        return info.Count;
    }
    /// <summary>
    /// 보유하고자 할 수 있는 전체 젯수를 확인함
    /// </summary>
    public int CalculateSEQTotalCount(StudioEquipmentType category)
    {
        // Number of table items in the category, owned or not.
        if (this._seqKeysByType == null)
            return 0;

        List<string> seqs;
        if (this._seqKeysByType.TryGetValue(category, out seqs) == false)
            return 0;

        if (seqs == null)
            return 0;

        return seqs.Count;
    }
    public void EquipSEQ(StudioEquipmentType category, string data_key)
    {
        // Activates an owned item without spending or saving, then queues the activation event.
        // Its handler in this class recomputes user status.
        GDEStudioEquipmentData data = this.GetSEQData(data_key);
        if (data == null || string.IsNullOrEmpty(data.Key))
            return;

        if (this.IsOwnedSEQ(category, data_key) == false)
            return;

        this.ActivateSingleSEQ(category, data.Key);
        this.SendActivatedSEQEvent(category, data);
    }
    /// <summary>
    /// 구매 함수 (돈 소모)
    /// </summary>
    public bool BuySEQ(StudioEquipmentType category, string data_key)
    {
        // Spends Like on a purchasable, unowned item, marks it owned without a badge, activates
        // it, saves, and queues the activation event. Example: price 800 with Like 1000 leaves
        // 200. Status is recomputed when the event is handled.
        if (this._save == null)
            return false;

        GDEStudioEquipmentData data = this.GetSEQData(data_key);
        if (data == null || string.IsNullOrEmpty(data.Key))
            return false;
        
        if (data.purchasable == false || data.price > this._save.Like)
            return false;

        if (this.IsOwnedSEQ(category, data_key))
            return false;

        this._save.Like -= data.price;

        this.MarkOwnedSEQ(category, data.Key, false);
        this.ActivateSingleSEQ(category, data.Key);

        this.SaveData();

        this.SendActivatedSEQEvent(category, data);
        return true;
    }
    public void RequestMarkSEQTouched(StudioEquipmentType category, string seq_key)
    {
        // Clears the badge on the first matching entry and writes that entry back into the list.
        // The change is not saved here.
        if (string.IsNullOrEmpty(seq_key))
            return;

        if (this._save == null || this._save.SeqProperties == null)
            return;

        List<SEQInfo> categoryData;
        if (this._save.SeqProperties.TryGetValue(category, out categoryData) == false)
            return;

        if (categoryData == null)
            return;

        for (int i = 0; i < categoryData.Count; i++)
        {
            SEQInfo seqInfo = categoryData[i];
            if (seqInfo.DataKey == null || seqInfo.DataKey.Equals(seq_key) == false)
                continue;

            seqInfo.BrandNew = false;
            categoryData[i] = seqInfo;

            return;
        }
    }
    /// <summary>
    /// 새롭게 획득한 스튜디오 장비의 총수를 산출함
    /// </summary>
    public int CalculateTotalBrandNewSEQCount()
    {
        // Counts badged entries across all categories.
        if (this._save == null || this._save.SeqProperties == null)
            return 0;

        int newly_get = 0;
        Dictionary<StudioEquipmentType, List<SEQInfo>>.Enumerator it = this._save.SeqProperties.GetEnumerator();
        while (it.MoveNext())
        {
            KeyValuePair<StudioEquipmentType, List<SEQInfo>> pair = it.Current;
            if (pair.Value == null) continue;
            
            for (int i = 0; i < pair.Value.Count; ++i)
            {
                if (pair.Value[i].BrandNew)
                    newly_get++;
            }
        }

        return newly_get;
    }
    public bool IsExistBrandNewSEQ(StudioEquipmentType category)
    {
        // True when any owned item of the category still has its badge.
        if (this._save == null || this._save.SeqProperties == null)
            return false;

        List<SEQInfo> info;
        if (this._save.SeqProperties.TryGetValue(category, out info) == false)
            return false;

        if (info == null)
            return false;

        for (int i = 0; i < info.Count; i++)
        {
            if (info[i].BrandNew)
                return true;
        }

        return false;
    }
    public bool IsExistBrandNewSEQ(int set_id)
    {
        // For each item of the set, finds its entry in its category's list and reports whether it
        // is badged.
        if (this._seqKeysBySetID == null)
            return false;
        if (this._save == null || this._save.SeqProperties == null)
            return false;

        List<string> seqTypeKeys;
        if (this._seqKeysBySetID.TryGetValue(set_id, out seqTypeKeys) == false || seqTypeKeys == null)
            return false;

        for (int i = 0; i < seqTypeKeys.Count; ++i)
        {
            string key = seqTypeKeys[i];

            GDEStudioEquipmentData seq_data = this.GetSEQData(key);
            if (seq_data == null)
                continue;

            StudioEquipmentType cate = GameLogicUtility.ConvertToSEQType(seq_data.category);
            List<SEQInfo> category;
            if (this._save.SeqProperties.TryGetValue(cate, out category) == false)
                continue;

            if (category == null)
                continue;

            // The inner loop stops at the first key match, since MarkOwnedSEQ keeps each key at
            // most once per category.
            for (int j = 0; j < category.Count; j++)
            {
                SEQInfo info = category[j];
                if (info.DataKey.Equals(key) == true)
                {
                    if (info.BrandNew == true)
                        return true;

                    // 단일의 장비는 무시함
                    break;
                }
            }
        }

        return false;
    }
    public bool IsBrandNewSEQ(StudioEquipmentType category, string seq_key)
    {
        // False for items that are not owned.
        if (string.IsNullOrEmpty(seq_key))
            return false;

        if (this._save == null || this._save.SeqProperties == null)
            return false;

        List<SEQInfo> categoryData;
        if (this._save.SeqProperties.TryGetValue(category, out categoryData) == false)
            return false;

        if (categoryData == null)
            return false;

        for (int i = 0; i < categoryData.Count; i++)
        {
            SEQInfo seqInfo = categoryData[i];
            if (seqInfo.DataKey == null || seqInfo.DataKey.Equals(seq_key) == false)
                continue;

            return seqInfo.BrandNew;
        }

        return false;
    }
#endregion
#region SEQ Initializer
    /// <summary>
    /// Creates one key list per category for enum values 1..count-1, indexes sets by key hash with
    /// an empty item list per set id, then files each item under its category and set. A repeated
    /// set id makes Add throw.
    /// </summary>
    private void InitializeStudioEquipments()
    {
        this._seqLookup = new Dictionary<int, GDEStudioEquipmentData>();
        this._seqKeysBySetID = new Dictionary<int, List<String>>();
        this._seqKeysByType = new Dictionary<StudioEquipmentType, List<string>>();

        this._seqSetDataContainer = new Dictionary<int, GDESEQSetData>();

        // 하위 카테고리 리스트 초기화
        int category_count = Enum.GetNames(typeof(Common.StudioEquipmentType)).Length - 1; // -1:~_END
        for (int i = 1; i <= category_count; i++) // 1: START_
        {
            StudioEquipmentType type = (StudioEquipmentType)i;
            this._seqKeysByType.Add(type, new List<string>());
        }

        // 세트 리스트 초기화
        List<string> sets;
        if (GDEDataManager.GetAllDataKeysBySchema("SEQSet", out sets) == true)
        {
            for (int i = 0; i < sets.Count; i++)
            {
                string data_key = sets[i];
                GDESEQSetData data = new GDESEQSetData(data_key);
                if (data == null || string.IsNullOrEmpty(data.Key))
                    continue;
                
                int hash = data.Key.GetHashCode();
                this._seqSetDataContainer.Add(hash, data);

                this._seqKeysBySetID.Add(data.id, new List<string>());
            }
        }

        // SEQ 초기화
        List<string> keys;
        if (GDEDataManager.GetAllDataKeysBySchema("StudioEquipment", out keys) == false)
            return;

        for (int i = 0; i < keys.Count; i++)
        {
            string data_key = keys[i];
            GDEStudioEquipmentData data = new GDEStudioEquipmentData(data_key);
            if (data == null)
                continue;
            if (data.Key.Equals("seq_none"))
                continue;

            this._seqLookup.Add(data_key.GetHashCode(), data);

            // 하위 카테고리에 추가
            StudioEquipmentType type = GameLogicUtility.ConvertToSEQType(data.category);

            List<string> category_list;
            // Items whose category or set has no list stay only in _seqLookup.
            if (this._seqKeysByType.TryGetValue(type, out category_list))
                category_list.Add(data_key);

            // 세트 리스트에 추가
            List<string> seqList;
            if (this._seqKeysBySetID.TryGetValue(data.set_id, out seqList))
                seqList.Add(data_key);
        }
    }
    /// <summary>
    /// 활성화 중인 seq_key를 설정함. 주의: 소유하고 있지 않아도 갱신함
    /// </summary>
    private void ActivateSingleSEQ(StudioEquipmentType category, string seq_key)
    {
        // Upsert keyed by category, so each category holds at most one active key and a new one
        // replaces the old.
        if (this._save == null || this._save.ActivatedSingleSEQ == null)
            return;

        string key;
        if (this._save.ActivatedSingleSEQ.TryGetValue(category, out key))
        {
            this._save.ActivatedSingleSEQ[category] = seq_key;
        }
        else
        {
            this._save.ActivatedSingleSEQ.Add(category, seq_key);
        }
    }
    /// <summary>
    /// seq_key에 대해 소유하고 있다는 것을 기록함
    /// </summary>
    private void MarkOwnedSEQ(StudioEquipmentType category, string seq_key, bool brand_new)
    {
        // Creates the category list on first use and appends only keys not already present. An
        // existing entry keeps its old BrandNew, so granting the item again does not re-badge it.
        if (this._save == null || this._save.SeqProperties == null)
            return;

        List<SEQInfo> category_data;
        if (this._save.SeqProperties.TryGetValue(category, out category_data) == false)
        {
            category_data = new List<SEQInfo>();
            this._save.SeqProperties.Add(category, category_data);
        }

        if (category_data == null)
            return;

        // 데이터 중복 방지
        for (int i = 0; i < category_data.Count; i++)
        {
            if (category_data[i].DataKey.Equals(seq_key))
                return;
        }

        category_data.Add(new SEQInfo(seq_key, brand_new));
    }
    /// <summary>
    /// Request purchase SEQ Set By Data Key
    /// </summary>
    private void MarkOwnedSEQSet(string seqset_key)
    {
        // Upserts the set as owned under its key hash, and unknown set keys are ignored. Owning a
        // set makes its items eligible in GetOwnedSEQDataByCategory and in delivery boxes.
        if (this._save == null || this._save.SeqSetProperties == null)
            return;

        GDESEQSetData info = this.GetSEQSetData(seqset_key);
        if (info == null)
            return;

        int hashcode = seqset_key.GetHashCode();

        SEQSetInfo target = new SEQSetInfo(info.Key, info.id, true);

        if (this._save.SeqSetProperties.ContainsKey(hashcode))
            this._save.SeqSetProperties[hashcode] = target;
        else
            this._save.SeqSetProperties.Add(hashcode, target);
    }
    /// <summary>
    /// Check If Owned SEQ From SEQ Set By Set ID
    /// </summary>
    private bool IsOwnedSEQSet(int set_id)
    {
        // The first entry with that SetID decides. Sets without an entry count as not owned.
        if (this._save == null || this._save.SeqSetProperties == null)
            return false;

        Dictionary<int, SEQSetInfo>.Enumerator it = this._save.SeqSetProperties.GetEnumerator();
        while (it.MoveNext())
        {
            KeyValuePair<int, SEQSetInfo> pair = it.Current;
            if (pair.Value.SetID == set_id)
                return pair.Value.Owned;
        }

        return false;
    }
#endregion
#region Daily Mission Process
    /// <summary>
    /// 현재 진행중인 일일 미션 정보
    /// </summary>
    public DailyMissionInfo GetDailyMissionInfo()
    {
        // A default DailyMissionInfo without a save. Changes go back through
        // UpdateDailyMissionInfo.
        if (this._save == null)
            return new DailyMissionInfo();

        return this._save.DailyMission;
    }
    /// <summary>
    /// 현재 진행중인 일일 미션 정보 갱신 (accumulated 임시 정보)
    /// </summary>
    public void UpdateDailyMissionInfo(DailyMissionInfo info)
    {
        if (this._save != null)
            this._save.DailyMission = info;
    }
    /// <summary>
    /// 일일 미션 정보
    /// </summary>
    public GDEDailyMissionData GetDailyMissionData(int category, int sub_category)
    {
        // First row matching both category and sub_category, in table order.
        if (this._dailyMissionDataContainer == null)
            return null;

        for (int i = 0; i < this._dailyMissionDataContainer.Count; i++)
        {
            GDEDailyMissionData data = this._dailyMissionDataContainer[i];
            if (data == null)
                continue;
            
            if (data.category == category && data.sub_category == sub_category)
                return data;
        }

        return null;
    }
    /// <summary>
    /// 일일 미션 리워드를 요청함 (달성도 확인)
    /// </summary>
    public bool RequestDailyMissionReward()
    {
        // Pays only a mission marked Complete.
        if (this._save == null)
            return false;
        if (this._save.DailyMission.Complete == false)
            return false;

        GDEDailyMissionData data = this.GetDailyMissionData(this._save.DailyMission.Category, this._save.DailyMission.SubCategory);
        if (data == null)
            return false;
        
        // 보상 제공
        if (this._save.DailyMission.RewardType == 1)
        {
            // Star
            switch (this._save.DailyMission.Level)
            {
                case 1:
                    this.UpdateStar(data.lv1_star_reward);
                    break;
                case 2:
                    this.UpdateStar(data.lv2_star_reward);
                    break;
                case 3:
                    this.UpdateStar(data.lv3_star_reward);
                    break;
            }
        }
        else
        {
            // Like
            switch (this._save.DailyMission.Level)
            {
                case 1:
                    this.UpdateLike(data.lv1_like_reward);
                    break;
                case 2:
                    this.UpdateLike(data.lv2_like_reward);
                    break;
                case 3:
                    this.UpdateLike(data.lv3_like_reward);
                    break;
            }
        }

        // Even an unpaid level counts as a success. Tries reset, the success count grows, and a
        // new mission is drawn.
        this.ResetDailyMissionTryCount();
        this.AddDailyMissionSuccessCount();
        this.PickDailyMission(false);

        return true;
    }
    /// <summary>
    /// 일일 미션 교체 요청함 (시도 횟수를 초기화하고 새로운 미션으로 업데이트)
    /// </summary>
    public bool RequestChangeDailyMission()
    {
        // Always returns true. Tries are reset and a replacement is drawn without paying or
        // counting a success.
        this.ResetDailyMissionTryCount();
        this.PickDailyMission(false);

        return true;
    }
#endregion
#region Daily Mission Initializer
    private void InitializeDailyMission()
    {
        // Loads every row except dm_none. Each distinct category is recorded once, in first-seen
        // order, so PickCategory draws categories evenly however many rows each has.
        this._dailyMissionDataContainer = new List<GDEDailyMissionData>();
        this._dailyMissionCategories = new List<int>();
        this._dailyMissionCache = new List<GDEDailyMissionData>();

        List<string> data_keys;
        if (GDEDataManager.GetAllDataKeysBySchema("DailyMission", out data_keys) == false)
            return;
        
        // DailyMission Data List Setting
        this.ClearDailyMissionCategory();
        for (int i = 0; i < data_keys.Count; i++)
        {
            string data_key = data_keys[i];

            if (string.IsNullOrEmpty(data_key) || data_key.Equals("dm_none"))
                continue;

            GDEDailyMissionData data = new GDEDailyMissionData(data_key);
            if (data == null)
                continue;

            this._dailyMissionDataContainer.Add(data);

            if (this.IsExistDailyMissionCategory(data.category) == false)
                this.AddToDailyMissionCategory(data.category);
        }
    }
    /// <summary>
    /// 일일 미션을 추첨함
    /// </summary>
    private void PickDailyMission(bool initial)
    {
        // The first mission is fixed to category 1, sub-category 3 with a Star reward. Later ones
        // draw a level, a category, a row, and a reward type 1 or 2, since Range's upper bound is
        // exclusive.
        int level = this.CalculateDailyMissionLevel();
        GDEDailyMissionData picked = initial ? this.GetDailyMissionData(1, 3) : this.PickDailyMissionData(level);

        // If no row fits, the old mission stays and no creation event is sent.
        if (picked == null)
            return;

        int picked_rt = initial ? 1 : UnityEngine.Random.Range(1, 3); // 1: star, 2: like

        DailyMissionInfo info = new DailyMissionInfo();
        // ViewerIndex is drawn in 0..35.
        info.ViewerIndex = UnityEngine.Random.Range(0, 36);
        info.Category = picked.category;
        info.SubCategory = picked.sub_category;
        info.Level = level;
        info.RewardType = picked_rt;
        info.CurrentCount = 0;
        info.Complete = false;

        if (this._save != null)
            this._save.DailyMission = info;

        this.SendDailyMissionCreateEvent();
    }
    /// <summary>
    /// 현재 미션의 레벨을 산출함
    /// </summary>
    /// <remarks>
    /// 기획 의도와는 다르게 3단계까지 지급이 되면 그 다음 레벨은 최대 레벨에 지급됨
    /// 원하는 대로 3단계 근처까지 진급하고 나면 최대 레벨로 진행되도록 수정함(2016.09.29)
    /// </remarks>
    private int CalculateDailyMissionLevel()
    {
        // Below 10 successes the level is 1. Below 25 it is 1 or 2 with weights 50:100. From 25 on
        // it is 1 to 3 with weights 50:100:150, so level 3 comes up half the time.
        if (this._save == null)
            return 1;

        if (this._save.DailyMissionSuccessCount < 10)
            return 1;
        if (this._save.DailyMissionSuccessCount < 25)
            return MathUtility.RandomWeighted(50, 100) + 1;

        return MathUtility.RandomWeighted(50, 100, 150) + 1;
    }
    /// <summary>
    /// 레벨에 부합하는 미션 정보를 출력
    /// </summary>
    private GDEDailyMissionData PickDailyMissionData(int level)
    {
        // Draws a category first, then a row of that category whose start_level is at most level.
        // A category with no such row returns null, and PickDailyMission then keeps the old
        // mission.
        if (this._dailyMissionDataContainer == null)
            return null;
        if (this._dailyMissionCache == null)
            return null;

        this._dailyMissionCache.Clear();

        int category = this.PickCategory();
        for (int i = 0; i < this._dailyMissionDataContainer.Count; i++)
        {
            GDEDailyMissionData data = this._dailyMissionDataContainer[i];
            if (data == null)
                continue;
            if (data.start_level > level)
                continue;

            if (data.category == category)
                this._dailyMissionCache.Add(data);
        }

        if (this._dailyMissionCache.Count <= 0)
            return null;

        // 라운드 로빈 적용
        return this._dailyMissionCache[UnityEngine.Random.Range(0, this._dailyMissionCache.Count)];
    }
    /// <summary>
    /// 오늘의 미션 카테고리를 무작위로 리턴
    /// </summary>
    private int PickCategory()
    {
        // Uniform draw over the distinct categories. Without a list it returns 1.
        if (this._dailyMissionCategories == null)
            return 1;

        return this._dailyMissionCategories[UnityEngine.Random.Range(0, this._dailyMissionCategories.Count)];
    }
    /// <summary>
    /// 카테고리 초기화
    /// </summary>
    private void ClearDailyMissionCategory()
    {
        if (this._dailyMissionCategories != null)
            this._dailyMissionCategories.Clear();
    }
    private void AddToDailyMissionCategory(int category)
    {
        if (this._dailyMissionCategories != null)
            this._dailyMissionCategories.Add(category);
    }
    private bool IsExistDailyMissionCategory(int category)
    {
        if (this._dailyMissionCategories == null)
            return false;

        for (int i = 0; i < this._dailyMissionCategories.Count; i++)
        {
            if (this._dailyMissionCategories[i] == category)
                return true;
        }
        return false;
    }
    /// <summary>
    /// Counted once per paid reward. It drives CalculateDailyMissionLevel.
    /// </summary>
    private void AddDailyMissionSuccessCount()
    {
        if (this._save != null)
            this._save.DailyMissionSuccessCount++;
    }
    private void ProgressDailyMissionTryCount()
    {
        // Counted once per game over, from the EvntGameOver handler.
        if (this._save != null)
            this._save.DailyMissionTryCount++;
    }
    private void ResetDailyMissionTryCount()
    {
        // Reset when a reward is paid or the mission is changed.
        if (this._save != null)
            this._save.DailyMissionTryCount = 0;
    }
#endregion
#region Loading Process
    /// <summary>
    /// 초기에 게임 로딩을 시작함
    /// </summary>
    private IEnumerator InitialLoadingProcess()
    {
        // Runs in this order: Start event, cameras, load and options, pool initialization, lobby
        // camera placement, user status, End event, Lobby phase with music, then Play Games
        // sign-in.
        this._loading = true;
        this.SendInitialLoadingEvent(EvntGameInitialLoading.PhaseType.Start);

        if (this._lobbyCameraObject != null)
            this._lobbyCameraObject.SetActive(true);
        if (this._gameCameraObject != null)
            this._gameCameraObject.SetActive(false);

        // LoadData must come before CalculateUserStatus below, which reads the loaded equipment
        // and vehicle.
        this.LoadData();
        this.ApplyOptionFromSaveData();
        yield return null;

        // 오브젝트 풀링
        IEnumerator ie = ObjectPoolManager.Instance.Initialize();
        // Stepping the pool's enumerator by hand lets each step raise an InProgress event.
        // Yielding ie.Current passes any wait it returns on to Unity.
        while (ie.MoveNext())
        {
            this.SendInitialLoadingEvent(EvntGameInitialLoading.PhaseType.InProgress);
            yield return ie.Current;
        }
        yield return null;

        if (this._ctrlLobbyCamera != null)
            this._ctrlLobbyCamera.MoveToNodeImmediately(LobbyCameraController.NodeType.Garage);

        // Lobby antialiasing follows the loaded quality and is on only at level 2.
        if (this._antiLobbyCamera != null)
            this._antiLobbyCamera.enabled = (this._save.GraphicQuality >= 2);

        yield return null;

        // Status is built only now, after loading, so buffs from saved equipment and the saved
        // vehicle apply.
        this.CalculateUserStatus();

        this.SendInitialLoadingEvent(EvntGameInitialLoading.PhaseType.End);

        // 로딩이 끝나고 로비로 진입 시: 
        this._phase = GamePhaseType.Lobby;
        // The phase switches to Lobby before music starts, so Escape handling for the lobby
        // applies from here on.
        MasterAudio.StartPlaylist("Lobby Music");

        // 게임 최초 실행 시: 2016.09.05
        Social.localUser.Authenticate((bool success) =>
        {
            // if Success Socal Google Login
            if (success) this.LoadAchievements();
        });

        // Cleared last, so OnApplicationPause skips saving for the whole sequence.
        this._loading = false;
    }
    /// <summary>
    /// Waits for the UI fade, swaps the lobby camera for the game camera, and activates the world
    /// and game managers. It then loads platform settings, background groups, sectors and the
    /// vehicle before switching to InGame.
    /// </summary>
    private IEnumerator PlayGameProcess()
    {
        if (this._onGameStartProgress)
            yield break;
        this._onGameStartProgress = true;

        this.SendGameStartProcessEvent(EvntGameStartProcess.PhaseType.Start);
        // Waits until the UI reports its fade-in has ended before changing cameras.
        while (UIManager.Instance.IsFadeInProcess)
            yield return null;

        MasterAudio.StopPlaylist();

        // 게임 카메라 활성화
        if (this._lobbyCameraObject != null)
            this._lobbyCameraObject.SetActive(false);
        if (this._gameCameraObject != null)
            this._gameCameraObject.SetActive(true); 
        if (this._worldManager != null)
            this._worldManager.SetActive(true);
        if (this._gameManager != null)
            this._gameManager.SetActive(true);

        // One frame passes so the newly activated managers run Start before their methods are
        // called.
        yield return null;

        WorldManager.Instance.LoadPlatformSettings();
        GameManager.Instance.CalculateInitialViewerIncrement();
        GameManager.Instance.InitiateActionProgress();

        // Player와 Vehicle 레이어 간 충돌 검사를 활성화함
        int pLayer = LayerMask.NameToLayer("Player");
        int vLayer = LayerMask.NameToLayer("Vehicle");
        Physics.IgnoreLayerCollision(pLayer, vLayer, false);

        // 배경 로드 요청
        GDEPlatformData pdata = this.GetCurrentPlatformData();
        // Each positive area id loads its pool group in turn. Each load finishes before the next
        // starts, because this coroutine yields on it.
        if (pdata != null)
        {
            if (pdata.area_1 > 0)
                yield return this.StartCoroutine(ObjectPoolManager.Instance.LoadGroup(pdata.area_1));
            if (pdata.area_2 > 0)
                yield return this.StartCoroutine(ObjectPoolManager.Instance.LoadGroup(pdata.area_2));
            if (pdata.area_3 > 0)
                yield return this.StartCoroutine(ObjectPoolManager.Instance.LoadGroup(pdata.area_3));
        }
        
        // 맵 생성
        yield return this.StartCoroutine(WorldManager.Instance.AssembleSectors(new Coord(0, 0)));
        // One more frame after the sectors are assembled, before the vehicle is loaded.
        yield return null;

        // 자동차 로드 요청
        GameObject vehicle = GameManager.Instance.LoadVehicle();
        // Without a vehicle the flag is cleared so another start can be tried. Cameras and
        // managers stay switched, and the phase is unchanged.
        if (vehicle == null)
        {
            this._onGameStartProgress = false;
            yield break;
        }
        
        // CameraController: Just Follow V2.0
        if (this._ctrlGameCamera != null)
        {
            this._ctrlGameCamera.AssignPlayerVehicle(vehicle);
        }
        // Renting: Initialize Rent Index
        if (this._save != null)
        {
            // Starting a run ends the rental. The rented vehicle stays selected, but
            // RentedSlotIndex returns to -1, so RequestRentalVehicle accepts a new rental.
            this._save.RentedSlotIndex = -1;

            if (this._antiGameCamera != null)
                this._antiGameCamera.enabled = (this._save.GraphicQuality >= 2);
        }
        // The initial velocity is applied after the camera is assigned to the vehicle.
        VehicleController vc = vehicle.GetComponent<VehicleController>();
        if (vc != null)
            vc.ApplyInitialVelocity();

        MasterAudio.StartPlaylist("Game Music");
        yield return null;

        // InGame is set only when everything is ready, so Escape keeps the previous phase's
        // handling until then.
        this._phase = GamePhaseType.InGame;
        this.SendGameStartProcessEvent(EvntGameStartProcess.PhaseType.Done);
        this._onGameStartProgress = false;
    }
    /// <summary>
    /// Sets Lobby at once, waits for the fade, swaps cameras, saves, resets and deactivates
    /// GameManager, rerolls action conditions and rental slots, and restarts lobby music.
    /// WorldManager is deactivated by RedeemGameResourcesProcess instead.
    /// </summary>
    private IEnumerator ReturnToLobbyProcess()
    {
        if (this._onReturnToLobbyProgress)
            yield break;
        this._onReturnToLobbyProgress = true;
        this._phase = GamePhaseType.Lobby;
        this.SendGameReturnToLobbyProcessEvent(EvntGameReturnToLobbyProcess.PhaseType.Start);
        
        while (UIManager.Instance.IsFadeInProcess)
            yield return null;

        // 로비 카메라로 전환
        if (this._gameCameraObject != null)
            this._gameCameraObject.SetActive(false);
        if (this._lobbyCameraObject != null)
            this._lobbyCameraObject.SetActive(true);

        // Saved before ResetManager, so results already written to _save during the run reach
        // disk.
        this.SaveData();
        GameManager.Instance.ResetManager();

        if (this._gameManager != null)
            this._gameManager.SetActive(false);

        yield return null;

        // Conditions and rental slots are rolled again after every run.
        this.CalculateActionCategoryCondition();
        this.RandomizeRentalShopVehicles();

        yield return null;

        // Stops all audio before lobby music starts.
        MasterAudio.StopEverything();
        MasterAudio.StartPlaylist("Lobby Music");

        this._onReturnToLobbyProgress = false;
        this.SendGameReturnToLobbyProcessEvent(EvntGameReturnToLobbyProcess.PhaseType.Done);
    }
    /// <summary>
    /// Started on game over. It returns pooled objects, clears sectors, deactivates WorldManager,
    /// removes the platform's background groups, unloads unused assets, then reports 100 and sends
    /// the end event.
    /// </summary>
    private IEnumerator RedeemGameResourcesProcess()
    {
        this._onRedeemProgress = true;
        this._redeemProgress = 0;
        // _maxRedeemProgress caps ProceedRedeemProcess per stage: 30 while objects are returned,
        // then 90.
        this._maxRedeemProgress = 30;

        IEnumerator ie;

        // 게임 오브젝트 반환
        ie = ObjectPoolManager.Instance.RedeemGameObjects();
        // Yielding an IEnumerator runs it as a nested coroutine in Unity, so the next stage waits
        // for it to finish.
        yield return ie;

        this._maxRedeemProgress = 90;

        // 월드 맵 섹터 반환
        if (this._worldManager != null)
        {
            ie = WorldManager.Instance.ClearSectors();
            yield return ie;

            this._worldManager.SetActive(false);
        }

        // 배경 에셋 해제
        GDEPlatformData pdata = this.GetCurrentPlatformData();
        if (pdata != null)
        {
            if (pdata.area_1 > 0)
                yield return this.StartCoroutine(ObjectPoolManager.Instance.RemoveGroup(pdata.area_1));
            if (pdata.area_2 > 0)
                yield return this.StartCoroutine(ObjectPoolManager.Instance.RemoveGroup(pdata.area_2));
            if (pdata.area_3 > 0)
                yield return this.StartCoroutine(ObjectPoolManager.Instance.RemoveGroup(pdata.area_3));
        }

        // 자원 풀링
        Resources.UnloadUnusedAssets();

        this._redeemProgress = 100;
        this._onRedeemProgress = false;

        this.SendEndRedeemProcessEvent();
    }
    public void ProceedRedeemProcess(int progress)
    {
        // Adds progress clamped to the current stage cap, so at cap 30, 25 + 10 gives 30.
        this._redeemProgress = Mathf.Clamp(this._redeemProgress + progress, 0, this._maxRedeemProgress);
    }
#endregion
#region Analytics
    /// <summary>
    /// 로비에서 차량을 선택했을 때
    /// </summary>
    private void SendVehiclePickAnalytics(string vehicle_name)
    {
        // One dictionary is reused for every analytics event and cleared before it is filled.
        if (this._analyticsCache == null)
            return;

        this._analyticsCache.Clear();
        this._analyticsCache.Add("Vehicle Name", vehicle_name);
        UnityEngine.Analytics.Analytics.CustomEvent("Lobby.PickVehicle", this._analyticsCache);
    }
    /// <summary>
    /// 로비에서 Delivery Reward를 선택했을 때
    /// </summary>
    private void SendDeliveryPickAnalytics(DeliveryRewardInfo reward_info, string name)
    {
        if (this._analyticsCache == null)
            return;

        // Runs after the pick is stored, so 3 minus the picks left gives this pick's position: 1
        // after the first pick.
        int rc = this.CalculateDeliveryRewardRemainCount();
        int real_pick_sequence = Mathf.Max(0, 3 - rc);

        this._analyticsCache.Clear();
        this._analyticsCache.Add("Pick Sequence", real_pick_sequence);
        this._analyticsCache.Add("Reward Type", reward_info.RewardType.ToString());
        this._analyticsCache.Add("Name", name);
        this._analyticsCache.Add("Rarity", reward_info.Rarity.ToString());
        this._analyticsCache.Add("Count", reward_info.Count);
        UnityEngine.Analytics.Analytics.CustomEvent("Lobby.PickDelivery", this._analyticsCache);
    }
#endregion
#region Event
    /// <summary>
    /// Event Dispatch: Single Studio Equipment Activated 이벤트
    /// </summary>
    private void SendActivatedSEQEvent(StudioEquipmentType category, GDEStudioEquipmentData data)
    {
        // Queued, so CalculateUserStatus in the matching OnEvent runs when the queue is processed,
        // not during this call.
        EvntLobbyStudioActivateSEQ e = EventManager.Instance.GetEvent<EvntLobbyStudioActivateSEQ>();
        if (e == null)
            return;

        e.Category = category;
        e.Data = data;

        EventManager.Instance.QueueEvent(e);
    }

    /// <summary>
    /// Event Dispatch: Acquired Vehicle 이벤트
    /// </summary>
    private void SendAcquiredVehicleEvent(bool buy_immediately, string brand_key, string vehicle_key)
    {
        // BuyImmediately is true only from BuyCurrentVehicle. Delivery and shop grants send false.
        EvntLobbyAcquiredVehicle e = EventManager.Instance.GetEvent<EvntLobbyAcquiredVehicle>();
        if (e == null)
            return;

        e.BuyImmediately = buy_immediately;
        e.BrandKey = brand_key;
        e.VehicleKey = vehicle_key;

        EventManager.Instance.QueueEvent(e);
    }

    /// <summary>
    /// Event Dispatch: Daily Mission Create 이벤트
    /// </summary>
    private void SendDailyMissionCreateEvent()
    {
        // Carries no data. Listeners read the new mission through GetDailyMissionInfo.
        EvntLobbyDailyMissionCreated e = EventManager.Instance.GetEvent<EvntLobbyDailyMissionCreated>();
        if (e == null)
            return;

        EventManager.Instance.QueueEvent(e);
    }

    /// <summary>
    /// Event Dispatch: Delivery 이벤트
    /// </summary>
    private void SendDeliveryProgressEvent()
    {
        // Sends the current progress together with Globals.MaxDeliveryProgress, including after a
        // wrap to 0.
        if (this._save == null)
            return;

        EvntLobbyDeliveryProgress e = EventManager.Instance.GetEvent<EvntLobbyDeliveryProgress>();
        if (e == null)
            return;

        e.Progress = this._save.DeliveryProgress;
        e.MaxProgress = Globals.MaxDeliveryProgress;

        EventManager.Instance.QueueEvent(e);
    }

    /// <summary>
    /// Event Dispatch: EndRedeemProcess 이벤트
    /// </summary>
    private void SendEndRedeemProcessEvent()
    {
        // Carries no data and marks the end of RedeemGameResourcesProcess.
        EvntGameEndRedeemProcess e = EventManager.Instance.GetEvent<EvntGameEndRedeemProcess>();
        if (e == null)
            return;

        EventManager.Instance.QueueEvent(e);
    }

    /// <summary>
    /// Event Dispatch: GameStartProcess 이벤트
    /// </summary>
    private void SendGameStartProcessEvent(EvntGameStartProcess.PhaseType phase)
    {
        // Sent with TriggerEvent, while most senders in this class use QueueEvent.
        EvntGameStartProcess e = EventManager.Instance.GetEvent<EvntGameStartProcess>();
        if (e == null)
            return;

        e.Phase = phase;

        EventManager.Instance.TriggerEvent(e);
    }

    /// <summary>
    /// Event Dispatch: GameReturnToLobbyProcess 이벤트
    /// </summary>
    private void SendGameReturnToLobbyProcessEvent(EvntGameReturnToLobbyProcess.PhaseType phase)
    {
        // Sent with TriggerEvent, like the game start phases.
        EvntGameReturnToLobbyProcess e = EventManager.Instance.GetEvent<EvntGameReturnToLobbyProcess>();
        if (e != null)
        {
            e.Phase = phase;
            EventManager.Instance.TriggerEvent(e);
        }
    }

    /// <summary>
    /// Event Dispatch: Initial Loading 이벤트
    /// </summary>
    private void SendInitialLoadingEvent(EvntGameInitialLoading.PhaseType phase)
    {
        // Queued once at Start, once per pool initialization step, and once at End.
        EvntGameInitialLoading e = EventManager.Instance.GetEvent<EvntGameInitialLoading>();
        if (e == null)
            return;

        e.Phase = phase;

        EventManager.Instance.QueueEvent(e);
    }

    /// <summary>
    /// Event Dispatch: Rent Result 이벤트
    /// </summary>
    private void SendRentResultEvent()
    {
        // Reports the slot index just stored by RequestRentalVehicle.
        if (this._save == null)
            return;

        EvntLobbyRentResult e = EventManager.Instance.GetEvent<EvntLobbyRentResult>();
        if (e == null)
            return;

        e.SlotIndex = this._save.RentedSlotIndex;

        EventManager.Instance.QueueEvent(e);
    }
    /// <summary>
    /// on_event: EvntGameOver
    /// </summary>
    private void OnEvent(EvntGameOver e)
    {
        // Game over moves the phase to Result, advances delivery and daily-mission tries, and
        // starts releasing run resources. It does not save; ReturnToLobbyProcess does.
        this._phase = GamePhaseType.Result;

        this.ProgressDelivery();
        this.ProgressDailyMissionTryCount();

        // Redeem Game Resources Process
        this.StartCoroutine(this.RedeemGameResourcesProcess());
    }
    /// <summary>
    /// on_event: EvntLobbyDeliveryPhase
    /// </summary>
    private void OnEvent(EvntLobbyDeliveryPhase e)
    {
        // Only the Unveil phase is handled here. It marks the packed rewards as revealed.
        if (e.Phase.Equals(EvntLobbyDeliveryPhase.PhaseType.Unveil))
        {
            this._unveiledDeliveryRewards = true;
        }
    }
    /// <summary>
    /// on_event: EvntLobbyPlatformActivate
    /// </summary>
    private void OnEvent(EvntLobbyPlatformActivate e)
    {
        // Selecting a platform also derives its region again.
        this.SelectPlatform(e.PlatformKey);
    }
    /// <summary>
    /// on_event: EvntLobbyRegionActivationRequest
    /// </summary>
    private void OnEvent(EvntLobbyRegionActivationRequest e)
    {
        // Unlocks a locked region only when all three conditions are met. Any failed check returns
        // without a result event.
        RegionInfo region_info;
        if (this.GetRegionInfo(e.RegionKey, out region_info) == false)
            return;
        if (region_info.Unlocked)
            return;

        if (region_info.AchieveCondition1 && region_info.AchieveCondition2 && region_info.AchieveCondition3)
        {
            region_info.Unlocked = true;
        }
        else
            return;
        this.UpdateRegionInfo(e.RegionKey, region_info);

        GDERegionData data = this.GetRegionData(e.RegionKey);
        if (data == null)
            return;

        // Platform entries must exist before UnlockPlatform, and before any category-2 reward
        // below can unlock anything.
        this.CreatePlatformInfoOfRegion(e.RegionKey);

        // 보상: 플랫폼
        this.UnlockPlatform(data.platform_id_1, true);
        
        // 보상: 재화
        if (data.reward_1_category > 0)
        {
            int category = data.reward_1_category;
            int reward_int = data.reward_1_int;
            string reward_str = data.reward_1_string;
            this.ProcessItemReward(category, reward_int, reward_str);
        }
        if (data.reward_2_category > 0)
        {
            int category = data.reward_2_category;
            int reward_int = data.reward_2_int;
            string reward_str = data.reward_2_string;
            this.ProcessItemReward(category, reward_int, reward_str);
        }
        if (data.reward_3_category > 0)
        {
            int category = data.reward_3_category;
            int reward_int = data.reward_3_int;
            string reward_str = data.reward_3_string;
            this.ProcessItemReward(category, reward_int, reward_str);
        }

        // 보상: SEQ Set Item
        if (string.IsNullOrEmpty(data.seq_unlock_1) == false && data.seq_unlock_1.Equals("none") == false)
            this.MarkOwnedSEQSet(data.seq_unlock_1);
        if (string.IsNullOrEmpty(data.seq_unlock_2) == false && data.seq_unlock_2.Equals("none") == false)
            this.MarkOwnedSEQSet(data.seq_unlock_2);
        if (string.IsNullOrEmpty(data.seq_unlock_3) == false && data.seq_unlock_3.Equals("none") == false)
            this.MarkOwnedSEQSet(data.seq_unlock_3);

        // 보상: 메인 플랫폼
        this.SelectPlatform(data.platform_id_1);

        // 추적 미션(Google Play Game Service) 달성 체크
        if (e.RegionKey.Equals("rgn_sf_01"))
            Instance.CompleteAchievement("ach_region_sf");
        else if (e.RegionKey.Equals("rgn_arcade_01"))
            Instance.CompleteAchievement("ach_region_arcade");

        // The result event is queued only after all rewards and the platform switch have been
        // applied.
        EvntLobbyRegionActivationResult result_e = EventManager.Instance.GetEvent<EvntLobbyRegionActivationResult>();
        if (result_e != null)
        {
            result_e.RegionKey = e.RegionKey;
            EventManager.Instance.QueueEvent(result_e);
        }
    }
    /// <summary>
    /// on_event: EvntLobbySelectRentalSlot
    /// </summary>
    private void OnEvent(EvntLobbySelectRentalSlot e)
    {
        // 차량
        string vehicle_key = Instance.GetRentalShopVehicleKey(e.SlotIndex);
        if (string.IsNullOrEmpty(vehicle_key))
            return;

        GDEVehicleData data;
        if (this.GetVehicleData(vehicle_key, out data) == false || data == null)
            return;

        // Makes the slot's vehicle current in the save and rebuilds status without charging;
        // RequestRentalVehicle handles payment.
        if (this._save != null)
            this._save.CurrentVehicleKey = vehicle_key;

        this._vehicleData = data;
        this.CalculateUserStatus();
    }
    /// <summary>
    /// on_event: EvntLobbySelectVehicle
    /// </summary>
    private void OnEvent(EvntLobbySelectVehicle e)
    {
        // Stores the key in the save and the data object on CoreManager, then rebuilds status for
        // the new vehicle's ability.
        if (this._save != null)
            this._save.CurrentVehicleKey = e.VehicleData.Key;

        this._vehicleData = e.VehicleData;
        this.CalculateUserStatus();
    }
    /// <summary>
    /// Event: EvntLobbyStudioActivateSEQ
    /// </summary>
    private void OnEvent(EvntLobbyStudioActivateSEQ e)
    {
        // Rebuilds status after every activation event, including those this class queues from
        // EquipSEQ and BuySEQ.
        this.CalculateUserStatus();
    }
    /// <summary>
    /// on_event: EvntLobbyVehicleShopFinalize
    /// </summary>
    private void OnEvent(EvntLobbyVehicleShopFinalize e)
    {
        // Clears the drawn vehicle when the shop sequence ends. LobbyObjectManager treats a
        // non-null PickedVehicleData as a picked box.
        this._pickedVehicleData = null;
    }
#endregion
    /// <summary>
    /// InitialValue becomes DefaultValue on reset, and MaxValue caps only AdditionalValue.
    /// </summary>
    private struct UserStatusEnv
    {
        public float InitialValue;
        public float MaxValue;

        public UserStatusEnv(float initial, float max) { this.InitialValue = initial; this.MaxValue = max; }
    }
    /// <summary>
    /// The constructor zeroes AdditionalValue, so each reset drops all buffs.
    /// </summary>
    private struct UserStatus
    {
        public float DefaultValue;
        public float AdditionalValue;

        public UserStatus(float def_value) { this.DefaultValue = def_value; this.AdditionalValue = 0.0f; }
    }
    private static CoreManager _instance;

    /// <summary>
    /// SaveData serializes this field as the whole save, while the containers below are rebuilt
    /// from the data tables in Awake.
    /// </summary>
    private SaveDataModel _save;
    private GamePhaseType _phase;
    /// <summary>
    /// Starts true, so a pause that comes before the loading coroutine runs does not save the blank
    /// model.
    /// </summary>
    private bool _loading = true;
    private List<GDEBrandData> _brands;                                 // 자동차 제조사 source data
    private Dictionary<int, GDEVehicleData> _vehiclesDataContainer;     // 자동차 source data (Key: vehicle key)
    private Dictionary<int, List<string>> _vehicleKeysByBrand;          // 자동차 제조사에 따른 source data (Key: brand key)
    private Dictionary<int, GDEStudioEquipmentData> _seqLookup;         // 개별 장비 리스트 source data (Key: seq key)
    private Dictionary<int, List<string>> _seqKeysBySetID;              // 스튜디오 세트 장비 키 List (Key: set id)
    private Dictionary<StudioEquipmentType, List<string>> _seqKeysByType; // 타입별 스튜디오 장비 키 (Key: category)
    /// <summary>
    /// Set rows keyed by the hash of the set's data key. GetSEQSetDataBySetID is the lookup by
    /// numeric id.
    /// </summary>
    private Dictionary<int, GDESEQSetData> _seqSetDataContainer;

    /// <summary>
    /// Both are keyed by the hash of the data key and filled in Awake.
    /// </summary>
    private Dictionary<int, GDEPlatformData> _platformDataContainer;
    private Dictionary<int, GDERegionData> _regionDataContainer;
    /// <summary>
    /// Values for new profiles, and the weight a rarity returns to when a draw lands on it or above
    /// it. They sum to 1205.
    /// </summary>
    private readonly int _kVSDefaultWeightCommon     = 420;
    private readonly int _kVSDefaultWeightRare       = 550;
    private readonly int _kVSDefaultWeightEpic       = 200;
    private readonly int _kVSDefaultWeightLegendary  =  30;
    private readonly int _kVSDefaultWeightMyth       =   5;

    private Dictionary<UserStatusType, UserStatusEnv> _userStatusEnv; // 유저 스테이터스 환경 변수
    private Dictionary<UserStatusType, UserStatus> _userStatus;       // 유저 스테이터스 값

#region Camera Controller
    private GameObject _gameCameraObject;
    private GameObject _lobbyCameraObject;
    private GameObject _photoCameraObject;

    private Camera _gameCamera;
    private Camera _lobbyCamera;

    private LobbyCameraController _ctrlLobbyCamera;
    private OrthoFollowCamera _ctrlGameCamera;

    /// <summary>
    /// Enabled only at quality level 2: the lobby one at load and on option change, the game one at
    /// each run start.
    /// </summary>
    private UnityStandardAssets.ImageEffects.Antialiasing _antiGameCamera;
    private UnityStandardAssets.ImageEffects.Antialiasing _antiLobbyCamera;
#endregion
#region Manager Container
    /// <summary>
    /// GameManager Object Container (Cache)
    /// </summary>
    private GameObject _gameManager;
    /// <summary>
    /// WorldManager Object Container (Cache)
    /// </summary>
    private GameObject _worldManager;
#endregion
#region Vehicle Data Container
    /// <summary>
    /// 현재 Setting된 차량 정보
    /// </summary>
    private GDEVehicleData _vehicleData;
    /// <summary>
    /// Vehicle Shop에서 뽑힌 Vehicle 정보
    /// </summary>
    private GDEVehicleData _pickedVehicleData;
#endregion
#region Action Category & Action Feedback
    /// <summary>
    /// 플랫폼에서 발생하는 행동에 대한 조건 (Key: Platform)
    /// </summary>
    private Dictionary<int, int[]> _actionCategoryConditions;

    /// <summary>
    /// ActionFeedback을 보여주는 조건
    /// </summary>
    private Dictionary<ActionFeedbackType, GDEActionFeedbackData> _afDataContainer;
#endregion
#region Achievement
    /// <summary>
    /// Google Play Game Service Achievement: 업적 보고 객체
    /// </summary>
    private UnityEngine.SocialPlatforms.IAchievement[] _achievements;

    /// <summary>
    /// Google Play Game Service Achievement: 업적 데이터 정보 (Key: data key)
    /// </summary>
    private Dictionary<int, GDEAchievementData> _achievementDataContainer;
#endregion
#region Ads
    /// <summary>
    /// Stays null when NoAds was already set when Start ran.
    /// </summary>
    private GoogleMobileAds.Api.BannerView _bannerAd;
    private GoogleMobileAds.Api.InterstitialAd _interstitialAd;

    private GoogleMobileAds.Api.AdRequest _interstitialAdRequest;  // for InterstitialAd
    private GoogleMobileAds.Api.AdRequest _bannerAdRequest;        // for BannerAd
#endregion
#region User Behaviour Analytics Caches
    private Dictionary<string, object> _analyticsCache;
#endregion
#region Daily Mission User Behaviour Check
    /// <summary>
    /// 전체 일일 미션 정보
    /// </summary>
    private List<GDEDailyMissionData> _dailyMissionDataContainer;
    /// <summary>
    /// 일일 미션 카테고리 리스트
    /// </summary>
    private List<int> _dailyMissionCategories;

    /// <summary>
    /// 일일 미션 추첨을 위한 캐시 
    /// </summary>
    private List<GDEDailyMissionData> _dailyMissionCache;
#endregion
    /// <summary>
    /// 메인 메뉴 -> 로비로 복귀를 진행하였지만 아직 끝나지 않았는지 여부 (Spamming 방지 flag)
    /// </summary>
    private bool _onReturnToLobbyProgress = false;
    /// <summary>
    /// 로비에서 게임 시작 프로세스가 진행되었는지 여부 (Spamming 방지 flag)
    /// </summary>
    private bool _onGameStartProgress = false;
    /// <summary>
    /// 게임 종료 후 게임 자원 해제 작업 진행 여부
    /// </summary>
    private bool _onRedeemProgress = false;
    /// <summary>
    /// Delivery Rewards 목록이 시작하자 마자 노출되는 현상 방지
    /// </summary>
    private bool _unveiledDeliveryRewards = false;
    /// <summary>
    /// Redeem 작업 처리 maxium 정수
    /// </summary>
    private int _maxRedeemProgress = 0;
    /// <summary>
    /// Redeem 작업 진행 정수
    /// </summary>
    private int _redeemProgress = 0;
    /// <summary>
    /// Random Pick Cache
    /// </summary>
    private List<int> _weightCache;

    /// <summary>
    /// 서버와 통신 시 필요한 WWW 컨테이너
    /// </summary>
    private Dictionary<string, string> _wwwContainer;
}
