/*
 * Runs the lobby vehicle shop screen: a control panel, a horizontal probability graph drawn with a
 * Vectrosity line, a weight text for each rarity, and floating variation labels. OnEnter resets
 * the panel, snaps the graph to the current weights and hides the labels. ActivatePickMachine
 * leads to BuyVehicleShopBox, which records the current weights as PrevWeight, asks CoreManager
 * for a pick, then queues the activate event and hides the menu. The box-open event makes the
 * class queue the result event and show the Proceed button. FinalizePickProcess then animates the
 * graph and counters from the recorded weights to the new ones. The shared state is the _scores
 * dictionary and the _onGraphProcess flag, which coordinates the graph coroutine with
 * ChangeProbProcess.
 */
using System.Text;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using TMPro;
using Vectrosity;
using DarkTonic.MasterAudio;
using I2.Loc;
using Common;

public class LobbyVehicleShop : LobbyMenu
{
    /// <summary>
    /// Control panel states passed to SetControlPanelState. The switch there has no default, so any
    /// other value leaves the panel as it is.
    /// </summary>
    private const int CST_NONE = 1;
    private const int CST_BUSY = 2;
    private const int CST_PICKED = 3;
    private const int CST_NEW_PURCHASE = 4;

    /// <summary>
    /// Root "Menu" child found in Awake. OnEnter and OnExit toggle it, and it is hidden while the
    /// pick machine runs.
    /// </summary>
    private GameObject _menu = null;

    private GameObject _purchaseButton = null;
    private GameObject _proceedButton = null;
    private GameObject _busyMessage = null;

    /// <summary>
    /// RectTransform of the graph. Its sizeDelta.x is the full width shared out among the rarities.
    /// </summary>
    private RectTransform _rttrGraph = null;
    private TextMeshProUGUI _txtPurchaseButton = null;
    private TextMeshProUGUI _txtBusyMessage = null;
    /// <summary>
    /// The x coordinate of each point in points2 marks the running total of rarity shares. The
    /// point at index i belongs to the rarity whose integer value is i.
    /// </summary>
    private VectorObject2D _graph = null;
    /// <summary>
    /// One entry per rarity, built once in InitializeScores. ScoreInfo is a struct, so a changed
    /// copy must be written back through SetScoreInfo.
    /// </summary>
    private Dictionary<Rarity, ScoreInfo> _scores = null;

    /// <summary>
    /// True while ChangeGraphProcess is moving points. ChangeProbProcess waits on it, and
    /// InitiateProbGauge clears it after a redraw.
    /// </summary>
    private bool _onGraphProcess = false;

    /// <summary>
    /// Widgets for one rarity, plus PrevWeight: the weight captured before a purchase, which the
    /// counting animation starts from.
    /// </summary>
    private struct ScoreInfo
    {
        public GameObject Variation;
        public RectTransform RttrVariation;
        public TextMeshProUGUI TxtVariation;
        public TextMeshProUGUI TxtScore;
        public int PrevWeight;
    }

    #region UNITY EVENT FUNCTIONS

    /// <summary>
    /// The control panel and canvas are looked up later by absolute scene path. If a lookup fails,
    /// the field stays null, and every later use checks for null.
    /// </summary>
    private void Awake()
    {
        Transform trans = transform.FindChild("Menu");
        if (trans != null)
        {
            _menu = trans.gameObject;
        }

        InitializeControlPanel();
        InitializeScores();
    }

    private void Start()
    {
        // Registered in Start and removed in OnDestroy. The removal is guarded because
        // EventManager may already be gone during teardown.
        EventManager.Instance.AddListener<EvntLobbyVehicleShopBoxOpen>(OnEvent);
    }

    private void OnDestroy()
    {
        if (EventManager.Instance != null)
        {
            EventManager.Instance.RemoveListener<EvntLobbyVehicleShopBoxOpen>(OnEvent);
        }
    }

    #endregion /* UNITY EVENT FUNCTIONS */

    #region VIRTUAL FUNCTIONS

    public override LobbyMenuType GetMenuType()
    {
        return LobbyMenuType.VehicleShop;
    }

    /// <summary>
    /// Shows the menu, restores the purchase button, snaps the graph and scores to the current
    /// weights without animation, and hides any leftover variation labels.
    /// </summary>
    public override void OnEnter()
    {
        if (_menu != null)
        {
            _menu.SetActive(true);
        }

        SetControlPanelState(CST_NONE);
        InitiateProbGauge();
        ClearVariations();
    }

    /// <summary>
    /// StopAllCoroutines can cut off ChangeProbProcess before it stops the calculation sound, so
    /// the sound is stopped here as well.
    /// </summary>
    public override void OnExit()
    {
        if (_menu != null)
        {
            _menu.SetActive(false);
        }

        StopAllCoroutines();
        MasterAudio.StopAllOfSound("VehicleShop_Calculation");
    }

    #endregion /* VIRTUAL FUNCTIONS */

    /// <summary>
    /// Once the free-draw behaviour is marked done, a confirmation modal quoting
    /// Globals.VehicleShopPrice is shown first. Until then, the first draw goes straight through as
    /// free.
    /// </summary>
    public void ActivatePickMachine()
    {
        UserBehaviourCheckType check = UserBehaviourCheckType.VehicleShop_FreeDraw;
        if (CoreManager.Instance.IsDoneUserBehaviour(check))
        {
            StringBuilder sb = ResourceManager.Instance.StringBuilder;
            string message = ScriptLocalization.Get("Lobby/vs_box_purchase");
            if (sb != null)
            {
                // The StringBuilder from ResourceManager is shared, so its length is reset before
                // each use. If it is null, the message keeps its raw {VALUE} placeholder.
                sb.Length = 0;
                sb.AppendFormat("<sprite=0><size=+3><#1fa58f>{0}</color></size>", Globals.VehicleShopPrice);
                message = message.Replace("{VALUE}", sb.ToString());
            }

            UnityAction okAction = new UnityAction(() => {
                BuyVehicleShopBox(false);
            });

            // Cancel takes no action here.
            UnityAction cancelAction = new UnityAction(() => {
            });

            UIManager.Instance.ShowModalPanel(message, okAction, cancelAction);
        }
        else
        {
            BuyVehicleShopBox(true);
        }
    }

    /// <summary>
    /// Called after the result has been shown. It queues the finalize event, brings the menu back,
    /// switches to the "calculating score" busy state and starts the animation that later returns
    /// the panel to CST_NONE.
    /// </summary>
    public void FinalizePickProcess()
    {
        SendFinalizeEvent();

        ShowMenu();
        SetControlPanelState(CST_NEW_PURCHASE);
        StartCoroutine(ChangeProbProcess());
    }

    /// <summary>
    /// free is passed straight to RandomPickForVehicleShop. If RequestBuyVehicleBox returns false,
    /// a not-enough-star modal appears instead, and its OK button opens the shop panel.
    /// </summary>
    private void BuyVehicleShopBox(bool free)
    {
        if (CoreManager.Instance.RequestBuyVehicleBox())
        {
            SetControlPanelState(CST_BUSY);
            // Must run before RandomPickForVehicleShop. ChangeScoreProcess animates from these
            // recorded values to the weights it reads afterwards.
            RecordPrevProbabilities();
            
            GameDataEditor.GDEVehicleData info = CoreManager.Instance.RandomPickForVehicleShop(free);
            // Only a non-null pick raises the activation event, hides the menu and completes the
            // achievement.
            if (info != null)
            {
                SendPickMachineActivateEvent();
                HideMenu();

                // Complete achievement.
                CoreManager.Instance.CompleteAchievement("ach_first_vehicle_shop");
            }
        }
        else
        {
            string localKey = "Lobby/modal_not_enough_star";
            // The localized text holds literal backslash-n sequences, which become real line
            // breaks here.
            string message = ScriptLocalization.Get(localKey).Replace("\\n", "\n");

            UnityAction okAction = new UnityAction(() => {
                UIManager.Instance.ShowShopPanel();
            });

            UnityAction cancelAction = new UnityAction(() => {
            });

            UIManager.Instance.ShowModalPanel(message, okAction, cancelAction);
        }
    }

    private void InitializeControlPanel()
    {
        // If this path is not found, all control widgets stay null and SetControlPanelState
        // changes nothing on screen.
        GameObject controlPanel = GameObject.Find("/BaseCamp/Rooms/Vehicle Shop/Canvas/Control Panel");
        if (controlPanel == null || controlPanel.transform == null)
        {
            return;
        }

        Transform trans = null;

        trans = controlPanel.transform.FindChild("Purchase Button");
        if (trans != null)
        {
            _purchaseButton = trans.gameObject;
        }

        // The slash path reaches the Text child nested under Purchase Button.
        trans = controlPanel.transform.FindChild("Purchase Button/Text");
        if (trans != null)
        {
            _txtPurchaseButton = trans.GetComponent<TextMeshProUGUI>();
        }

        trans = controlPanel.transform.FindChild("Proceed Button");
        if (trans != null)
        {
            _proceedButton = trans.gameObject;
        }

        trans = controlPanel.transform.FindChild("Busy Message");
        if (trans != null)
        {
            _busyMessage = trans.gameObject;
            // The busy message's text component sits on the same object that is toggled.
            _txtBusyMessage = trans.GetComponent<TextMeshProUGUI>();
        }
    }

    /// <summary>
    /// CST_NONE shows only the purchase button. CST_BUSY and CST_NEW_PURCHASE show only the busy
    /// message, each with its own text. CST_PICKED shows only the proceed button.
    /// </summary>
    private void SetControlPanelState(int state)
    {
        switch (state)
        {
            case CST_NONE:
                {
                    if (_purchaseButton != null)
                    {
                        _purchaseButton.SetActive(true);
                    }

                    if (_proceedButton != null)
                    {
                        _proceedButton.SetActive(false);
                    }

                    if (_busyMessage != null)
                    {
                        _busyMessage.SetActive(false);
                    }

                    // Refresh purchase button text.
                    StringBuilder sb = ResourceManager.Instance.StringBuilder;
                    // The label is built the same way as in OnModifyLocalizationPurchase: the
                    // price with a sprite once the free draw is used, otherwise the localized
                    // "free" text.
                    if (_txtPurchaseButton != null && sb != null)
                    {
                        UserBehaviourCheckType check = UserBehaviourCheckType.VehicleShop_FreeDraw;
                        if (CoreManager.Instance.IsDoneUserBehaviour(check))
                        {
                            int purchasePrice = Globals.VehicleShopPrice;

                            sb.Length = 0;
                            sb.AppendFormat("<sprite=0> {0}", purchasePrice);
                        }
                        else
                        {
                            string free = ScriptLocalization.Get("Common/free");

                            sb.Length = 0;
                            sb.AppendFormat("{0}", free);
                        }

                        _txtPurchaseButton.SetText(sb.ToString());
                    }
                }
                break;

            case CST_BUSY:
                {
                    if (_purchaseButton != null)
                    {
                        _purchaseButton.SetActive(false);
                    }

                    if (_proceedButton != null)
                    {
                        _proceedButton.SetActive(false);
                    }

                    if (_busyMessage != null)
                    {
                        _busyMessage.SetActive(true);
                    }

                    // Refresh busy message text.
                    if (_txtBusyMessage != null)
                    {
                        _txtBusyMessage.SetText(ScriptLocalization.Get("Lobby/vs_in_progress"));
                    }
                }
                break;

            case CST_PICKED:
                {
                    if (_purchaseButton != null)
                    {
                        _purchaseButton.SetActive(false);
                    }

                    if (_proceedButton != null)
                    {
                        _proceedButton.SetActive(true);
                    }

                    if (_busyMessage != null)
                    {
                        _busyMessage.SetActive(false);
                    }
                }
                break;

            // Shown while ChangeProbProcess runs. That coroutine sets CST_NONE when it finishes.
            case CST_NEW_PURCHASE:
                {
                    if (_purchaseButton != null)
                    {
                        _purchaseButton.SetActive(false);
                    }

                    if (_proceedButton != null)
                    {
                        _proceedButton.SetActive(false);
                    }

                    if (_busyMessage != null)
                    {
                        _busyMessage.SetActive(true);
                    }

                    // Refresh busy message text.
                    if (_txtBusyMessage != null)
                    {
                        _txtBusyMessage.SetText(ScriptLocalization.Get("Lobby/vs_calc_score"));
                    }
                }
                break;
        }
    }

    /// <summary>
    /// The dictionary is created before any early return. If the StringBuilder or canvas is
    /// missing, it stays empty, and every GetScoreInfo call returns false.
    /// </summary>
    private void InitializeScores()
    {
        _scores = new Dictionary<Rarity, ScoreInfo>();

        StringBuilder sb = ResourceManager.Instance.StringBuilder;
        if (sb == null)
        {
            return;
        }

        GameObject canvas = GameObject.Find("/BaseCamp/Rooms/Vehicle Shop/Canvas");
        if (canvas == null || canvas.transform == null)
        {
            return;
        }

        Transform trans = null;

        // Retrieve graph.
        trans = canvas.transform.FindChild("Graph");
        if (trans != null)
        {
            _rttrGraph = trans.transform as RectTransform;
            _graph = trans.GetComponent<VectorObject2D>();
        }

        // Walks the Rarity integer values from Common to Myth and converts each with
        // ConvertToRarity. An entry is added even when neither lookup finds anything, so later
        // lookups succeed and return null widgets.
        for (int i = (int)Rarity.Common; i <= (int)Rarity.Myth; i++)
        {
            Rarity rarity = GameLogicUtility.ConvertToRarity(i);

            ScoreInfo info = new ScoreInfo();

            // Retrieve score texts.
            sb.Length = 0;
            // Score texts live under the canvas at "Texts/<rarity name>". Variation labels live
            // under this object at "Menu/Variations/<rarity name>".
            sb.AppendFormat("Texts/{0}", rarity.ToString());
            trans = canvas.transform.FindChild(sb.ToString());
            if (trans != null)
            {
                info.TxtScore = trans.GetComponent<TextMeshProUGUI>();
            }

            // Retrieve scorce variations.
            sb.Length = 0;
            sb.AppendFormat("Menu/Variations/{0}", rarity.ToString());
            trans = transform.FindChild(sb.ToString());
            if (trans != null)
            {
                info.Variation = trans.gameObject;
                info.RttrVariation = trans as RectTransform;
                info.TxtVariation = trans.GetComponent<TextMeshProUGUI>();
            }

            _scores.Add(rarity, info);
        }
    }

    /// <summary>
    /// The instant counterpart of ChangeGraphProcess. For example, with width 500 and weights 60,
    /// 30 and 10 against a total of 100, the points land at x = 300, 450 and 500.
    /// </summary>
    private void InitiateProbGauge()
    {
        if (_graph == null)
        {
            return;
        }

        if (_graph.vectorLine == null)
        {
            return;
        }

        if (_graph.vectorLine.points2 == null)
        {
            return;
        }

        if (_rttrGraph == null)
        {
            return;
        }

        int totalWeight = CoreManager.Instance.CalculateVehicleShopTotalWeight();
        // A zero or negative total returns before any division, leaving the graph and texts
        // unchanged.
        if (totalWeight <= 0)
        {
            return;
        }

        Vector2 sizeMax = _rttrGraph.sizeDelta;
        List<Vector2> points = _graph.vectorLine.points2;

        float destination = 0.0f;
        float ratio = 0.0f;

        for (int i = (int)Rarity.Common; i <= (int)Rarity.Myth; i++)
        {
            Rarity rarity = GameLogicUtility.ConvertToRarity(i);

            int weight = CoreManager.Instance.GetVehicleShopWeight(rarity);
            // Clamp01 keeps each single share from exceeding the full width.
            ratio = Mathf.Clamp01((float)weight / (float)totalWeight);
            destination += (sizeMax.x * ratio);

            ScoreInfo info;

            // Change score text.
            if (GetScoreInfo(rarity, out info) && info.TxtScore != null)
            {
                // The text shows the raw weight, not a percentage.
                info.TxtScore.SetText(weight.ToString());
            }

            // Change graph.
            if (points.Count > i)
            {
                Vector2 point = points[i];
                point.x = destination;
                points[i] = point;
            }
        }

        _graph.vectorLine.Draw();
        // Clears a flag that an interrupted ChangeGraphProcess may have left set.
        _onGraphProcess = false;
    }

    /// <summary>
    /// Read, modify and write back, because GetScoreInfo hands out a copy of the struct.
    /// </summary>
    private void RecordPrevProbabilities()
    {
        for (int i = (int)Rarity.Common; i <= (int)Rarity.Myth; i++)
        {
            Rarity rarity = GameLogicUtility.ConvertToRarity(i);
            int weight = CoreManager.Instance.GetVehicleShopWeight(rarity);

            ScoreInfo info;
            if (!GetScoreInfo(rarity, out info))
            {
                continue;
            }

            info.PrevWeight = weight;

            SetScoreInfo(rarity, info);
        }
    }

    /// <summary>
    /// On failure, info is a default ScoreInfo: null widgets and PrevWeight 0.
    /// </summary>
    private bool GetScoreInfo(Rarity rarity, out ScoreInfo info)
    {
        info = new ScoreInfo();
        if (_scores == null)
        {
            return false;
        }

        if (!_scores.TryGetValue(rarity, out info))
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Only replaces existing entries and never adds a new rarity.
    /// </summary>
    private void SetScoreInfo(Rarity rarity, ScoreInfo info)
    {
        if (_scores == null)
        {
            return;
        }

        if (!_scores.ContainsKey(rarity))
        {
            return;
        }

        _scores[rarity] = info;
    }

    /// <summary>
    /// Moves each label back to y = 0, restores full alpha and the text "0", then hides it, so
    /// ChangeScoreProcess starts from a known state.
    /// </summary>
    private void ClearVariations()
    {
        for (int i = (int)Rarity.Common; i <= (int)Rarity.Myth; i++)
        {
            Rarity rarity = GameLogicUtility.ConvertToRarity(i);

            ScoreInfo info;
            if (!GetScoreInfo(rarity, out info))
            {
                continue;
            }

            if (info.RttrVariation != null)
            {
                Vector2 pos = info.RttrVariation.anchoredPosition;
                info.RttrVariation.anchoredPosition = new Vector2(pos.x, 0.0f);
            }

            if (info.TxtVariation != null)
            {
                info.TxtVariation.alpha = 1.0f;
                info.TxtVariation.SetText("0");
            }

            if (info.Variation != null)
            {
                info.Variation.SetActive(false);
            }
        }
    }

    private void ShowMenu()
    {
        if (_menu != null)
        {
            _menu.SetActive(true);
        }
    }

    private void HideMenu()
    {
        if (_menu != null)
        {
            _menu.SetActive(false);
        }
    }

    /// <summary>
    /// The graph and the score counters run at the same time. Score coroutines start 0.35 s apart,
    /// from Common to Myth. The panel returns to CST_NONE once 1.75 s have passed and the graph
    /// flag has cleared, without waiting for the 2 s score coroutines to end.
    /// </summary>
    private IEnumerator ChangeProbProcess()
    {
        MasterAudio.PlaySoundAndForget("VehicleShop_Calculation");

        // Change graph first.
        StartCoroutine(ChangeGraphProcess());

        // Change score.
        StartCoroutine(ChangeScoreProcess(Rarity.Common));
        yield return new WaitForSeconds(0.35f);

        StartCoroutine(ChangeScoreProcess(Rarity.Rare));
        yield return new WaitForSeconds(0.35f);

        StartCoroutine(ChangeScoreProcess(Rarity.Epic));
        yield return new WaitForSeconds(0.35f);

        StartCoroutine(ChangeScoreProcess(Rarity.Legendary));
        yield return new WaitForSeconds(0.35f);

        StartCoroutine(ChangeScoreProcess(Rarity.Myth));
        yield return new WaitForSeconds(0.35f);

        // If ChangeGraphProcess bailed out before setting the flag, this loop passes straight
        // away.
        while (_onGraphProcess)
        {
            yield return null;
        }

        SetControlPanelState(CST_NONE);
        MasterAudio.StopAllOfSound("VehicleShop_Calculation");
    }

    /// <summary>
    /// Moves each point in turn toward its new boundary. Speed is 60 units/s plus an acceleration
    /// term that grows by 40 per second and resets for each point. At 60 fps, the first frame moves
    /// (60 + 0.667) / 60 ≈ 1.01 units.
    /// </summary>
    private IEnumerator ChangeGraphProcess()
    {
        if (_onGraphProcess)
        {
            yield break;
        }

        if (_graph == null)
        {
            yield break;
        }

        if (_graph.vectorLine == null)
        {
            yield break;
        }

        if (_graph.vectorLine.points2 == null)
        {
            yield break;
        }

        if (_rttrGraph == null)
        {
            yield break;
        }

        int total = CoreManager.Instance.CalculateVehicleShopTotalWeight();
        if (total <= 0)
        {
            yield break;
        }

        // Set only after every guard passes, so an early exit never leaves the flag stuck on.
        _onGraphProcess = true;

        // Change Config
        float kAcceleration = 40;
        float kSpeed = 60;

        Vector2 sizeMax = _rttrGraph.sizeDelta;
        List<Vector2> points = _graph.vectorLine.points2;

        float destination = 0.0f;
        float ratio = 0.0f;

        int start = (int)Rarity.Common;
        int end = (int)Rarity.Myth;
        for (int i = start; i <= end; i++)
        {
            if (points.Count <= i)
            {
                break;
            }

            Rarity rarity = GameLogicUtility.ConvertToRarity(i);

            int weight = CoreManager.Instance.GetVehicleShopWeight(rarity);
            ratio = Mathf.Clamp01((float)weight / (float)total);
            destination += (sizeMax.x * ratio);

            float acceleration = 0.0f;

            Vector2 pt = points[i];
            // Stops within 0.1 units of the target. The exact snap after the loop closes the last
            // gap.
            while (Mathf.Abs(destination - pt.x) > 0.1f)
            {
                acceleration += (kAcceleration * Time.deltaTime);

                float amount = (kSpeed + acceleration) * Time.deltaTime;

                // Reset the delta to prevent over calculation.
                float delta = Mathf.Min(Mathf.Abs(pt.x - destination), amount);

                if (destination > pt.x)
                {
                    points[i] = new Vector2((pt.x + delta), pt.y);
                }
                else
                {
                    points[i] = new Vector2((pt.x - delta), pt.y);
                }

                _graph.vectorLine.Draw();
                // Vector2 is a value type, so the point is read again after each write.
                pt = points[i];

                yield return null;
            }

            // A point finishes moving before the next one starts, so later boundaries move one
            // after another.
            points[i] = new Vector2(destination, pt.y);
            _graph.vectorLine.Draw();
        }

        _onGraphProcess = false;
    }

    /// <summary>
    /// Shows "+difference", or "RESET" when the new weight is not higher. Over 2 s the label pops
    /// from scale 0.7 to 1.4 in 0.15 s, settles to 1.0 in 0.08 s, rises 28 units after 0.3 s and
    /// fades after 0.8 s. The score text counts toward the new weight at the same time.
    /// </summary>
    private IEnumerator ChangeScoreProcess(Rarity rarity)
    {
        ScoreInfo info;
        if (!GetScoreInfo(rarity, out info))
        {
            yield break;
        }

        StringBuilder sb = ResourceManager.Instance.StringBuilder;

        int current = info.PrevWeight;
        int to = CoreManager.Instance.GetVehicleShopWeight(rarity);

        if (info.Variation != null)
        {
            info.Variation.SetActive(true);
        }

        if (info.RttrVariation != null)
        {
            Vector2 ap = info.RttrVariation.anchoredPosition;
            info.RttrVariation.anchoredPosition = new Vector2(ap.x, 0.0f);
        }

        // Includes the equal case, so an unchanged weight also shows "RESET".
        if (current >= to)
        {
            if (info.TxtVariation != null)
            {
                info.TxtVariation.alpha = 1.0f;
                info.TxtVariation.SetText("RESET");
            }
        }
        else if (info.TxtVariation != null && sb != null)
        {
            sb.Length = 0;
            sb.AppendFormat("+{0}", (to - current).ToString());

            info.TxtVariation.alpha = 1.0f;
            info.TxtVariation.SetText(sb.ToString());
        }

        float timeElapsed = 0.0f;
        float duration = 2.0f;
        // A fixed amount added to the rounded per-frame step, so the counter moves by at least 5
        // per frame while increasing.
        int defv = 5;
        

        // variation animation
        float kStartScale = 0.7f;
        float kExpandScale = 1.4f;
        float kExpandDuration = 0.15f;

        float kContractScale = 1.0f;
        float kContractDuration = 0.08f;

        const float kMoveDistance = 28.0f;

        int step = 0;
        float vratio = 0.0f;
        float deceleration = 0.0f;
        float moveDistance = 0.0f;

        while (timeElapsed < duration)
        {
            timeElapsed += Time.deltaTime;

            switch (step)
            {
                // Expand step
                case 0:
                    {
                        // vratio goes from 0 to 1 over kExpandDuration seconds of frame time, then
                        // the step advances with the scale set exactly.
                        vratio += (Time.deltaTime * (1.0f / kExpandDuration));
                        float scale = Mathf.Lerp(kStartScale, kExpandScale, vratio);

                        if (vratio >= 1.0f)
                        {
                            if (info.RttrVariation != null)
                                info.RttrVariation.localScale = (Vector3.one * kExpandScale);

                            vratio = 0.0f;
                            step++;
                        }
                        else
                        {
                            if (info.RttrVariation != null)
                                info.RttrVariation.localScale = (Vector3.one * scale);
                        }
                    }
                    break;

                // Contract step
                case 1:
                    {
                        // Same ratio scheme as the expand step. vratio is not reset afterwards,
                        // because step 2 has no case and the scale stays at 1.0.
                        vratio += (Time.deltaTime * (1.0f / kContractDuration));
                        float scale = Mathf.Lerp(kExpandScale, kContractScale, vratio);

                        if (vratio >= 1.0f)
                        {
                            if (info.RttrVariation != null)
                                info.RttrVariation.localScale = (Vector3.one * kContractScale);

                            step++;
                        }
                        else
                        {
                            if (info.RttrVariation != null)
                                info.RttrVariation.localScale = (Vector3.one * scale);
                        }
                    }
                    break;
            }

            if (timeElapsed > 0.3f)
            {
                // Move Step
                if (moveDistance < kMoveDistance)
                {
                    deceleration += (Time.deltaTime * 80.0f);

                    // Rise speed starts near 40 units/s and drops by 80 per second, but never
                    // below 25 units/s.
                    float rawAmount = Mathf.Max((40.0f - deceleration), 25.0f) * Time.deltaTime;
                    float finalAmount = rawAmount;

                    // The last movement is clipped so the label ends exactly kMoveDistance above
                    // its start. moveDistance only decides when the rise stops.
                    if (rawAmount > (kMoveDistance - moveDistance))
                    {
                        finalAmount = (kMoveDistance - moveDistance);
                    }

                    moveDistance += rawAmount;

                    if (info.RttrVariation != null)
                        info.RttrVariation.anchoredPosition += new Vector2(0.0f, finalAmount);
                }
            }

            if (timeElapsed > 0.8f)
            {
                // Fade out step
                if (info.TxtVariation != null && info.TxtVariation.alpha > 0.01f)
                {
                    float ca = info.TxtVariation.alpha;
                    // Alpha falls by 1.5 per second, about 0.67 s from full to clear.
                    float decrement = 1.5f * Time.deltaTime;

                    info.TxtVariation.alpha = Mathf.Max(0.0f, (ca - decrement));
                }
            }

            if (current != to)
            {
                // The step grows with the remaining gap. For example, current 10, to 110 at 1/60 s
                // gives factor 355, v = round(5.92) = 6, and current becomes min(110, 10 + 11) =
                // 21.
                float factor = (to - current) * 3.5f + 5;
                int v = Mathf.RoundToInt(factor * Time.deltaTime);
                if (current > to)
                {
                    current = Mathf.Max(0, current + (v - defv));
                }
                else
                {
                    current = Mathf.Min(to, current + (v + defv));
                }

                if (info.TxtScore != null)
                {
                    info.TxtScore.SetText(current.ToString());
                }
            }

            yield return null;
        }

        // Only hidden here. Position and alpha are reset at the start of the next run or by
        // ClearVariations.
        if (info.Variation != null)
        {
            info.Variation.SetActive(false);
        }
    }

    /// <summary>
    /// Acts only when Localize.MainTranslation is non-empty. It replaces that translation with the
    /// price or "free" label, built the same way as in the CST_NONE state.
    /// </summary>
    public void OnModifyLocalizationPurchase()
    {
        if (string.IsNullOrEmpty(Localize.MainTranslation))
        {
            return;
        }

        StringBuilder sb = ResourceManager.Instance.StringBuilder;
        if (sb == null)
        {
            return;
        }

        if (_txtPurchaseButton != null)
        {
            UserBehaviourCheckType check = UserBehaviourCheckType.VehicleShop_FreeDraw;
            if (CoreManager.Instance.IsDoneUserBehaviour(check))
            {
                int purchasePrice = Globals.VehicleShopPrice;

                sb.Length = 0;
                sb.AppendFormat("<sprite=0> {0}", purchasePrice);
            }
            else
            {
                string free = ScriptLocalization.Get("Common/free");

                sb.Length = 0;
                sb.AppendFormat("{0}", free);
            }

            _txtPurchaseButton.SetText(sb.ToString());
        }

        // Written even when the purchase text is missing, using whatever the shared builder holds
        // at that moment.
        Localize.MainTranslation = sb.ToString();
    }

    #region SEND EVENT

    /// <summary>
    /// Each send gets its event object from EventManager and queues it. If GetEvent returns null,
    /// nothing is sent.
    /// </summary>
    private void SendPickMachineActivateEvent()
    {
        EvntLobbyVehicleShopActivate vspaEvent = EventManager.Instance.GetEvent<EvntLobbyVehicleShopActivate>();
        if (vspaEvent == null)
        {
            return;
        }

        EventManager.Instance.QueueEvent(vspaEvent);
    }

    private void SendVehiclePickResultEvent()
    {
        EvntLobbyVehicleShopResult vshResult = EventManager.Instance.GetEvent<EvntLobbyVehicleShopResult>();
        if (vshResult == null)
        {
            return;
        }

        // Copies CoreManager's picked vehicle at the moment the event is queued.
        vshResult.PickedVehicleData = CoreManager.Instance.PickedVehicleData;
        EventManager.Instance.QueueEvent(vshResult);
    }

    private void SendFinalizeEvent()
    {
        EvntLobbyVehicleShopFinalize finalize = EventManager.Instance.GetEvent<EvntLobbyVehicleShopFinalize>();
        if (finalize == null)
        {
            return;
        }

        EventManager.Instance.QueueEvent(finalize);
    }

    #endregion /* SEND EVENT */

    #region RESPONSE EVENT

    /// <summary>
    /// Reply to the box-open event: passes the pick result on, then shows the Proceed button, which
    /// leads to FinalizePickProcess.
    /// </summary>
    private void OnEvent(EvntLobbyVehicleShopBoxOpen e)
    {
        SendVehiclePickResultEvent();
        SetControlPanelState(CST_PICKED);
    }

    #endregion /* RESPONSE EVENT */
}
