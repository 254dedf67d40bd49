/*
 * Drives the lobby's main-menu overlay. Awake caches child UI objects by hierarchy path, Start
 * subscribes to lobby events, and the handlers refresh badges and slide the money, menu and back
 * panels in or out. Menu changes go through AssignMode, which decides which panels enter and which
 * leave. Delivery, vehicle-shop and platform-info events stop all running slides and restart only
 * the ones they need. Each slide is a coroutine that accelerates a panel toward a fixed anchored
 * position and leaves the panel active only if it entered.
 */
using UnityEngine;
using UnityEngine.UI;
using Common;
using TMPro;

public class LobbyMainMenu : MonoBehaviour
{
	/// <summary>
	/// Sprites swapped onto the delivery menu button by UpdateDeliveryProgress, depending on
	/// whether the moving mart is open.
	/// </summary>
	public Sprite DeliveryOpenSprite;
	public Sprite DeliveryClosedSprite;

	GameObject _panel;
	GameObject _blockScreen;
	GameObject _moneyPanel;
	GameObject _menuPanel;
	GameObject _backPanel;
	GameObject _rarityTable;
	GameObject _deliveryNewBubble;
	GameObject _studioNewBubble;
	GameObject _vehicleShopFreeBubble;
	GameObject _dailyMissionNotification;
	GameObject _dailyMissionBackLight;
	RectTransform _rttrMoneyPanel;
	RectTransform _rttrMenuPanel;
	RectTransform _rttrBackPanel;
	Animator _animatorMovingMart;
	Image _imgDeliveryMenu;
	TextMeshProUGUI _txtStudioNewCount;
	TextMeshProUGUI _txtDeliveryProgress;

	EventController _ec;
	/// <summary>
	/// One-shot flag. OnEvent sets it when delivery progress reaches its maximum, and
	/// ProcessDeliveryFlashing clears it after the menu panel has finished sliding in.
	/// </summary>
	bool _needMovingMartFlashing;

	void Awake()
	{
		// Each lookup tolerates a missing child by leaving its field null; every later use of
		// these fields checks for null first.
		var transMainPanel = this.transform.FindChild("Panel");
		if(transMainPanel != null) {
			_panel = transMainPanel.gameObject;
		}

		var transBlock = this.transform.FindChild("Block");
		if(transBlock != null) {
			_blockScreen = transBlock.gameObject;
		}

		var transRarityTable = this.transform.FindChild("Rarity Table");
		if(transRarityTable != null) {
			_rarityTable = transRarityTable.gameObject;
		}
			
		// May be null; Start then skips the animation-event subscription, so the block screen is
		// never hidden by an End_Active event.
		_ec = GetComponent<EventController>();

		_needMovingMartFlashing = false;

		InitializeMoneyPanel();
		InitializeMenuPanel();
		InitializeBackPanel();
	}

	void Start()
	{
		if(_ec != null) {
			_ec.AddListener<EvntInternalAnimationEvent>(OnEvent);
		}

		EventManager.Instance.AddListener<EvntLobbyDailyMissionCreated>(OnEvent);
		EventManager.Instance.AddListener<EvntLobbyDeliveryPhase>(OnEvent);
		EventManager.Instance.AddListener<EvntLobbyDeliveryProgress>(OnEvent);
		EventManager.Instance.AddListener<EvntLobbyMenuChange>(OnEvent);
		EventManager.Instance.AddListener<EvntLobbyPlatformInfoOpen>(OnEvent);
		EventManager.Instance.AddListener<EvntLobbyVehicleShopActivate>(OnEvent);
		EventManager.Instance.AddListener<EvntLobbyVehicleShopFinalize>(OnEvent);
	}

	void OnDestroy()
	{
		// The global manager may already be gone during teardown, so removal is skipped rather
		// than dereferencing null.
		if(EventManager.Instance != null) {
			EventManager.Instance.RemoveListener<EvntLobbyDailyMissionCreated>(OnEvent);
			EventManager.Instance.RemoveListener<EvntLobbyDeliveryPhase>(OnEvent);
			EventManager.Instance.RemoveListener<EvntLobbyDeliveryProgress>(OnEvent);
			EventManager.Instance.RemoveListener<EvntLobbyMenuChange>(OnEvent);
			EventManager.Instance.RemoveListener<EvntLobbyPlatformInfoOpen>(OnEvent);
			EventManager.Instance.RemoveListener<EvntLobbyVehicleShopActivate>(OnEvent);
			EventManager.Instance.RemoveListener<EvntLobbyVehicleShopFinalize>(OnEvent);
		}
	}

	public void ShowPanel()
	{
		if(_panel != null) {
			_panel.SetActive(true);
		}
	}

	/// <summary>
	/// Chooses panel motion for a menu transition. For example, Garage to Studio hides nothing in
	/// the first switch, shows the block screen, turns the rarity table on, slides the menu panel
	/// out and slides the back panel in.
	/// </summary>
	void AssignMode(LobbyMenuType current, LobbyMenuType prev)
	{			
		// StopCoroutine with a string halts only coroutines started by that same name, so the menu
		// and back slides must keep being started by name. The money slide started below is not
		// stopped here.
		StopCoroutine("SlideMenuPanelProcess");
		StopCoroutine("SlideBackPanelProcess");

		// Hide panels.
		switch(prev)
		{
		case LobbyMenuType.Delivery:
		case LobbyMenuType.VehicleShop:
		case LobbyMenuType.Studio:
			if(_rarityTable != null) {
				_rarityTable.SetActive(false);
			}
			break;
		}

		// The block screen covers transitions between two real menus; only an End_Active animation
		// event turns it off again.
		if(prev != LobbyMenuType.None && _blockScreen != null) {
			_blockScreen.SetActive(true);
		}

		switch(current)
		{
		case LobbyMenuType.Garage:
			// The money panel slides in only on the first entry from None; later garage returns
			// leave it where it is.
			if(prev == LobbyMenuType.None) {
				StartCoroutine(SlideMoneyPanelProcess(true));
			}

			// Process specific to garage.
			UpdateNewSeqCount(); // 브랜드뉴 판매 개수.
			UpdateVehicleShopFreeBubble(); // 차량 상점 무료복권.
			UpdateDeliveryProgress(); // 배송 진행도 및 메뉴.
			UpdateDailyMission(); // 일일 임무.
			CheckTutorial(); // 튜토리얼 체크.

			// The garage shows the menu panel and hides the back panel; the other three menus do
			// the reverse below.
			StartCoroutine("SlideMenuPanelProcess", true);
			StartCoroutine("SlideBackPanelProcess", false);
			break;
		case LobbyMenuType.Delivery:
		case LobbyMenuType.VehicleShop:
		case LobbyMenuType.Studio:
			// Show rarity table.
			if(_rarityTable != null) {
				_rarityTable.SetActive(true);
			}

			StartCoroutine("SlideMenuPanelProcess", false);
			StartCoroutine("SlideBackPanelProcess", true);
			break;
		}
	}

	public void HideChildPanels()
	{
		if(_panel != null) {
			_panel.SetActive(false);
		}
	}

	void UpdateNewSeqCount()
	{
		int newSeqCount = CoreManager.Instance.CalculateTotalBrandNewSEQCount();
		// A count of zero or less only hides the bubble; the count text is written only for
		// positive counts, so it may hold an old value while hidden.
		if(newSeqCount <= 0) {
			if(_studioNewBubble != null) {
				_studioNewBubble.SetActive(false);
			}
		}
		else {
			if(_studioNewBubble != null) {
				_studioNewBubble.SetActive(true);
			}

			if(_txtStudioNewCount != null) {
				_txtStudioNewCount.SetText(newSeqCount.ToString());
			}
		}
	}

	void UpdateVehicleShopFreeBubble()
	{
		var userBehaviourType = UserBehaviourCheckType.VehicleShop_FreeDraw;

		bool bFreeDrawDone = CoreManager.Instance.IsDoneUserBehaviour(userBehaviourType);
		if(_vehicleShopFreeBubble != null) {
			// The free-draw bubble stays visible until the free-draw behaviour is recorded as
			// done.
			_vehicleShopFreeBubble.SetActive(!bFreeDrawDone);
		}
	}

	void ProcessDeliveryFlashing()
	{
		// Runs only from the end of a menu panel entry, so the Activation trigger fires once,
		// after the panel is fully in place.
		if(_needMovingMartFlashing)
		{
			if(_animatorMovingMart != null) {
				_animatorMovingMart.SetTrigger("Activation");
			}
			_needMovingMartFlashing = false;
		}
	}

	void UpdateDeliveryProgress()
	{
		// Text.
		int progress = CoreManager.Instance.DeliveryProgress;
		int maxProgress = Common.Globals.MaxDeliveryProgress;
		var sbuilder = ResourceManager.Instance.StringBuilder;

		if(_txtDeliveryProgress != null && sbuilder != null)
		{
			// The builder is shared through ResourceManager, so it is cleared before use to drop
			// earlier contents.
			sbuilder.Length = 0;
			// With progress 3 and maximum 10 the text becomes "<color=#fbb324>3</color>/10": the
			// current value is wrapped in a TextMeshPro colour tag.
			sbuilder.AppendFormat("<color=#fbb324>{0}</color>/{1}", progress, maxProgress);
			_txtDeliveryProgress.SetText(sbuilder.ToString());
		}

		// Menu image.
		bool isOpen = CoreManager.Instance.IsOpenMovingMart;
		if(_imgDeliveryMenu != null) {
			_imgDeliveryMenu.sprite = (isOpen) ? DeliveryOpenSprite : DeliveryClosedSprite;
		}

		// New bubble activation.
		if(_deliveryNewBubble != null) {
			_deliveryNewBubble.SetActive(isOpen);
		}
	}

	void UpdateDailyMission()
	{
		var dmInfo = CoreManager.Instance.GetDailyMissionInfo();
		// A category of zero or less returns early, so both indicators keep whatever state they
		// had before.
		if(dmInfo.Category <= 0) {
			return;
		}

		if(_dailyMissionNotification != null) {
			// The notification and back light are shown together, and only while the mission is
			// complete.
			_dailyMissionNotification.SetActive(dmInfo.Complete);
		}

		if(_dailyMissionBackLight != null) {
			_dailyMissionBackLight.SetActive(dmInfo.Complete);
		}
	}

	/// <summary>
	/// The daily mission's reward button: a complete mission's reward is credited and a new mission picked.
	/// </summary>
	public void RequestDailyMissionReward()
	{
		CoreManager.Instance.RequestDailyMissionReward();
		// Refreshes the indicators right after the request so they reflect the mission state
		// CoreManager now reports.
		UpdateDailyMission();
	}

	/// <summary>
	/// The daily mission's change button: a new mission is picked.
	/// </summary>
	public void ChangeDailyMission()
	{
		CoreManager.Instance.RequestChangeDailyMission();
		UpdateDailyMission();
	}

	void InitializeMoneyPanel()
	{
		var transMoneyPanel = this.transform.FindChild("Panel/Money Panel");
		if(transMoneyPanel == null) {
			return;
		}

		_moneyPanel = transMoneyPanel.gameObject;
		// The cast yields null if the transform is not a RectTransform, and the slide coroutine
		// then exits at once.
		_rttrMoneyPanel = transMoneyPanel as RectTransform;

		var transDmNoti = transMoneyPanel.FindChild("Daily Mission/Notification");
		if(transDmNoti != null) {
			_dailyMissionNotification = transDmNoti.gameObject;
		}

		var transDmBackLight = transMoneyPanel.FindChild("Daily Mission/Back Light");
		if(transDmBackLight != null) {
			_dailyMissionBackLight = transDmBackLight.gameObject;
		}
	}

	System.Collections.IEnumerator SlideMoneyPanelProcess(bool enter)
	{
		if(_moneyPanel == null) {
			yield break;
		}

		if(_rttrMoneyPanel == null) {
			yield break;
		}

		// 위치 정보.
		Vector2 pos1 = new Vector2(0.0f, 80.0f);
		Vector2 pos2 = new Vector2(0.0f, -15.0f);

		// 속력 정보.
		const float acceleration = 600.0f;
		const float minSpeed = 300.0f;

		// The slide starts from the current position, so an interrupted slide resumes from where
		// it stopped instead of jumping.
		Vector2 start = _rttrMoneyPanel.anchoredPosition;
		Vector2 dest = (enter) ? pos2 : pos1;
		float accel = 0.0f;
		var newPos = start;
		// The panel is made visible for the whole motion, even when it is leaving.
		_moneyPanel.SetActive(true);
		_rttrMoneyPanel.anchoredPosition = newPos;

		// Slide move process.
		while(Mathf.Abs(dest.y - newPos.y) > 0.1f)
		{
			// Speed grows linearly over time. At deltaTime 1/60, the first frame gives accel 10
			// and amt (300 + 10) / 60 ≈ 5.17, so entering moves y from 80 to about 74.83; each
			// later frame adds 10 more to accel.
			accel += acceleration * Time.deltaTime;
			float amt = (minSpeed + accel) * Time.deltaTime;

			if(dest.y > start.y) {
				// Clamping between start and dest stops any overshoot on a large frame step, so
				// the loop always ends exactly at the target.
				newPos.y = Mathf.Clamp(newPos.y + amt, start.y, dest.y);
			}
			else {
				newPos.y = Mathf.Clamp(newPos.y - amt, dest.y, start.y);
			}

			_rttrMoneyPanel.anchoredPosition = newPos;

			yield return null;
		}

		// Set position.
		_rttrMoneyPanel.anchoredPosition = dest;
		// An exiting panel ends inactive, and an entering one ends active.
		_moneyPanel.SetActive(enter);
	}

	void InitializeMenuPanel()
	{
		var transMenuPanel = this.transform.FindChild("Panel/Menu Panel");
		if(transMenuPanel == null) {
			return;
		}

		_menuPanel = transMenuPanel.gameObject;
		_rttrMenuPanel = transMenuPanel as RectTransform;

		// 브랜드뉴 출고 개수.
		var transStudioNew = transMenuPanel.FindChild("Broadcasting/New");
		if(transStudioNew != null) {
			_studioNewBubble = transStudioNew.gameObject;
		}

		var transStudioNewCount = transMenuPanel.FindChild("Broadcasting/New/Count");
		if(transStudioNewCount != null) {
			_txtStudioNewCount = transStudioNewCount.GetComponent<TextMeshProUGUI>();
		}

		// 차량 상점 무료복권.
		var transVehicleShopFree = transMenuPanel.FindChild("Vehicle Shop/Free");
		if(transVehicleShopFree != null) {
			_vehicleShopFreeBubble = transVehicleShopFree.gameObject;
		}

		// 모션 배송.
		var transAnimMovingMart = transMenuPanel.FindChild("Delivery");
		// The Animator sits on the Delivery node itself, and the button image and progress text
		// are children of that node.
		if(transAnimMovingMart != null) {
			_animatorMovingMart = transAnimMovingMart.GetComponent<Animator>();
		}

		var transImgDelivery = transMenuPanel.FindChild("Delivery/Button");
		if(transImgDelivery != null) {
			_imgDeliveryMenu = transImgDelivery.GetComponent<Image>();
		}

		var transTxtDelieveryProg = transMenuPanel.FindChild("Delivery/Progress");
		if(transTxtDelieveryProg != null) {
			_txtDeliveryProgress = transTxtDelieveryProg.GetComponent<TextMeshProUGUI>();
		}

		var transDeliveryNew = transMenuPanel.FindChild("Delivery/New");
		if(transDeliveryNew != null) {
			_deliveryNewBubble = transDeliveryNew.gameObject;
		}
	}

	System.Collections.IEnumerator SlideMenuPanelProcess(bool enter)
	{
		if(_menuPanel == null) {
			yield break;
		}

		if(_rttrMenuPanel == null) {
			yield break;
		}

		// 위치 정보.
		Vector2 pos1 = new Vector2(220.0f, 65.0f);
		Vector2 pos2 = new Vector2(-20.0f, 65.0f);

		// 속력 정보.
		const float acceleration = 1200.0f;
		const float minSpeed = 600.0f;

		Vector2 start = _rttrMenuPanel.anchoredPosition;
		Vector2 dest = (enter) ? pos2 : pos1;
		float accel = 0.0f;
		var newPos = start;
		_menuPanel.SetActive(true);
		_rttrMenuPanel.anchoredPosition = newPos;

		// Slide move process.
		while(Mathf.Abs(dest.x - newPos.x) > 0.1f)
		{
			accel += acceleration * Time.deltaTime;
			float amt = (minSpeed + accel) * Time.deltaTime;

			if(dest.x > start.x) {
				newPos.x = Mathf.Clamp(newPos.x + amt, start.x, dest.x);
			}
			else {
				newPos.x = Mathf.Clamp(newPos.x - amt, dest.x, start.x);
			}

			_rttrMenuPanel.anchoredPosition = newPos;

			yield return null;
		}

		// Set position.
		_rttrMenuPanel.anchoredPosition = dest;
		_menuPanel.SetActive(enter);

		// Only a completed entry consumes the flashing flag. A slide cut short by
		// StopAllCoroutines or StopCoroutine never reaches this line.
		if(enter) {
			ProcessDeliveryFlashing();
		}
	}

	void InitializeBackPanel()
	{
		var transBackPanel = this.transform.FindChild("Panel/Back Panel");
		if(transBackPanel == null) {
			return;
		}

		_backPanel = transBackPanel.gameObject;
		_rttrBackPanel = (transBackPanel as RectTransform);
	}

	System.Collections.IEnumerator SlideBackPanelProcess(bool enter)
	{
		if(_backPanel == null) {
			yield break;
		}

		if(_rttrBackPanel == null) {
			yield break;
		}

		// 위치 정보.
		Vector2 pos1 = new Vector2(150.0f, 165.0f);
		Vector2 pos2 = new Vector2(-20.0f, 165.0f);

		// 속력 정보.
		const float acceleration = 1200.0f;
		const float minSpeed = 600.0f;

		Vector2 start = _rttrBackPanel.anchoredPosition;
		Vector2 dest = (enter) ? pos2 : pos1;
		float accel = 0.0f;
		var newPos = start;
		_backPanel.SetActive(true);
		_rttrBackPanel.anchoredPosition = newPos;

		// Slide move process.
		while(Mathf.Abs(dest.x - newPos.x) > 0.1f)
		{
			accel += acceleration * Time.deltaTime;
			float amt = (minSpeed + accel) * Time.deltaTime;

			if(dest.x > start.x) {
				newPos.x = Mathf.Clamp(newPos.x + amt, start.x, dest.x);
			}
			else {
				newPos.x = Mathf.Clamp(newPos.x - amt, dest.x, start.x);
			}

			_rttrBackPanel.anchoredPosition = newPos;

			yield return null;
		}

		// Set position.
		_rttrBackPanel.anchoredPosition = dest;
		_backPanel.SetActive(enter);
	}

	/// <summary>
	/// Shows at most one tutorial per call, in a fixed chain. The moving-mart tutorial needs the
	/// mart open, the in-game UI tutorial done and itself not done. The daily-mission tutorial
	/// needs the moving-mart tutorial done and itself not done.
	/// </summary>
	void CheckTutorial()
	{
		if(CoreManager.Instance.IsOpenMovingMart)
		{
			var ingameUIType = UserBehaviourCheckType.Tutorial_Ingame_UI;
			var movingMartType = UserBehaviourCheckType.Tutorial_Lobby_MovingMart;
			if(CoreManager.Instance.IsDoneUserBehaviour(ingameUIType) && 
				!CoreManager.Instance.IsDoneUserBehaviour(movingMartType)) 
			{
				UIManager.Instance.ShowTutorial(movingMartType, false, 0.0f);
				return;
			}
		}

		var prevType = UserBehaviourCheckType.Tutorial_Lobby_MovingMart;
		var currType = UserBehaviourCheckType.Tutorial_Lobby_DailyMission;
		if(CoreManager.Instance.IsDoneUserBehaviour(prevType) && 
			!CoreManager.Instance.IsDoneUserBehaviour(currType)) 
		{
			UIManager.Instance.ShowTutorial(currType, false, 0.0f);
			return;
		}
	}

	void OnEvent(EvntInternalAnimationEvent e)
	{
		if(string.IsNullOrEmpty(e.EventName)) {
			return;
		}

		// This is the only place that hides the block screen AssignMode shows between menus.
		if(e.EventName.Equals("End_Active") && _blockScreen != null) {
			_blockScreen.SetActive(false);
		}
	}

	void OnEvent(EvntLobbyDailyMissionCreated e)
	{
		// 일일 임무 이벤트 생성 통지.
		UpdateDailyMission();
	}

	void OnEvent(EvntLobbyDeliveryPhase e)
	{
		// 이동식 상점 개장 진행 처리.
		if(UIManager.Instance.CurrentLobbyMenuType != LobbyMenuType.Delivery) {
			return;
		}

		switch(e.Phase)
		{
		case EvntLobbyDeliveryPhase.PhaseType.Unveil:
			// Every running slide is stopped first, so no two coroutines move the same panel at
			// once. Restarting by name also lets AssignMode's named stops reach them later.
			StopAllCoroutines();
			StartCoroutine("SlideMoneyPanelProcess", false);
			StartCoroutine("SlideBackPanelProcess", false);
			break;
		case EvntLobbyDeliveryPhase.PhaseType.UnveilEnd:
			StopAllCoroutines();
			StartCoroutine("SlideMoneyPanelProcess", true);
			StartCoroutine("SlideBackPanelProcess", true);
			break;
		// Revisit and Picked leave the panels as they are.
		case EvntLobbyDeliveryPhase.PhaseType.Revisit:
			break;
		case EvntLobbyDeliveryPhase.PhaseType.RollReady:
			StopAllCoroutines();
			StartCoroutine("SlideMoneyPanelProcess", false);
			StartCoroutine("SlideBackPanelProcess", false);
			break;
		case EvntLobbyDeliveryPhase.PhaseType.Picked:
			break;
		case EvntLobbyDeliveryPhase.PhaseType.Finalize:
			StopAllCoroutines();
			StartCoroutine("SlideMoneyPanelProcess", true);
			StartCoroutine("SlideBackPanelProcess", true);
			break;
		}
	}

	void OnEvent(EvntLobbyDeliveryProgress e)
	{
		// 배송 진행 Progress UI 갱신.
		if(e.Progress >= e.MaxProgress) {
			_needMovingMartFlashing = true;
		}

		UpdateDeliveryProgress();
	}

	void OnEvent(EvntLobbyMenuChange e)
	{
		// 로비 메뉴가 바뀌었을 때의 연출처리.
		AssignMode(e.CurrentMenuType, e.PrevMenuType);
	}

	void OnEvent(EvntLobbyPlatformInfoOpen e)
	{
		// 플랫폼 공개 정보가 열리고 닫힐 때 발생하는 Event.
		if(CoreManager.Instance.Phase != GamePhaseType.Lobby) {
			return;
		}

		StopAllCoroutines();
		// Opening the info slides the panels out, and closing it slides them back in. The garage
		// moves its menu panel, and every other menu moves its back panel instead.
		StartCoroutine("SlideMoneyPanelProcess", !e.Open);

		if(UIManager.Instance.CurrentLobbyMenuType == LobbyMenuType.Garage) {
			StartCoroutine("SlideMenuPanelProcess", !e.Open);
		}
		else {
			StartCoroutine("SlideBackPanelProcess", !e.Open);
		}
	}

	void OnEvent(EvntLobbyVehicleShopActivate e)
	{
		// Only the vehicle shop menu reacts; activation clears the money and back panels out of
		// the way.
		if(UIManager.Instance.CurrentLobbyMenuType != LobbyMenuType.VehicleShop) {
			return;
		}

		StopAllCoroutines();
		StartCoroutine("SlideMoneyPanelProcess", false);
		StartCoroutine("SlideBackPanelProcess", false);
	}

	void OnEvent(EvntLobbyVehicleShopFinalize e)
	{
		if(UIManager.Instance.CurrentLobbyMenuType != LobbyMenuType.VehicleShop) {
			return;
		}

		// Finalize is the counterpart of activation and slides the money and back panels back in.
		StopAllCoroutines();
		StartCoroutine("SlideMoneyPanelProcess", true);
		StartCoroutine("SlideBackPanelProcess", true);
	}
}
