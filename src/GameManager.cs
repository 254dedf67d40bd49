/*
 * Acts as the scene singleton, which other classes reach through Instance. Awake subscribes it to
 * the run's events, and each handler funnels into three routines: UpdateHealth, AddMoney and
 * GiveActionFeedback. Action feedback in turn raises viewers, levels action progress (earning
 * stars) and counts the daily mission. The _playing and _gameOver flags gate these routines, so
 * nothing is counted before EvntGameStartProcess reaches its Done phase or after health hits zero.
 * Update advances game time and drives tick damage and police spawning each frame. ResetManager
 * clears the per-run state, while health, viewers and weapon uses are reinitialized by the start
 * event, CalculateInitialViewerIncrement and LoadVehicle.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;
using Common;
using GameDataEditor;

/// <summary>
/// Keeps the run: readies it at the start (viewers, action progress, the player's vehicle from the pool), keeps
/// the player's health, the viewers, likes, stars, crime level, action progress and daily mission count from the
/// run's events, ends it at zero health, and clears it on the return to the lobby.
/// </summary>
public class GameManager : MonoBehaviour
{
    /// <summary>
    /// Null until Awake runs. OnDestroy clears it only when it still points to this object.
    /// </summary>
    public static GameManager Instance { get { return GameManager._instance; } }

    /// <summary>
    /// A run is going on and isn't paused
    /// </summary>
    public bool IsPlaying { get { return this._playing && Time.timeScale > 0.0f; } }

    public bool GameOver { get { return this._gameOver; } }
    public int PlayerHealth { get { return this._health; } }
    public Transform ParentEffects { get { return this._parentEffects; } }
    public Transform VehicleTransform { get { return this._vehicle != null ? this._vehicle.transform : null; } }
    public VehicleController VehicleController { get { return this._vehicleController; } }
    public GameObject PlayerVehicle { get { return this._vehicle; } }
    /// <summary>
    /// Viewers are kept as a float because each gain is like_reward times a fractional increment.
    /// The count is floored for display, so 12.7 reads as 12.
    /// </summary>
    public int CurrentViewerCount { get { return Mathf.FloorToInt(this._viewerCount); } }
    public int CurrentStarCount { get { return this._starCount; } }
    public int CurrentLikeCount { get { return this._likeCount; } }
    public float GameTime { get { return this._gameTime; } }
    /// <summary>
    /// Integer division by the step, capped at the maximum. A crime score of 250 gives level 2, and
    /// 750 would give 7 but is capped at 6.
    /// </summary>
    public int CrimeLevel { get { return Mathf.Min(this._crimeScore / kCrimeLevelStep, kMaxCrimeLevel); } }
    /// <summary>
    /// Each source reads 0 until it has earned a star.
    /// </summary>
    public int StarIncomeActionProgress { get { return this.GetStarIncome(MoneySourceType.ActionProgress); } }
    public int StarIncomeMapItem { get { return this.GetStarIncome(MoneySourceType.MapItem); } }
    public int StarIncomeViewer { get { return this.GetStarIncome(MoneySourceType.Viewer); } }
    public int StarIncomeSkill { get { return this.GetStarIncome(MoneySourceType.Skill); } }
    public StringBuilder StringBuilder { get { return this._stringBuilder; } }

    private const int kCrimeLevelStep = 100;
    private const int kMaxCrimeLevel = 6;

    private static GameManager _instance;
    private bool _playing;
    private GameObject _vehicle;
    private VehicleController _vehicleController;
    private float _viewerIncrement;
    private int _maxViewerCount;
    /// <summary>
    /// Only the categories added by InitiateActionProgress gain progress. Every change is written
    /// back into the dictionary.
    /// </summary>
    private Dictionary<ActionCategory, ActionProgressInfo> _actionProgress = new Dictionary<ActionCategory, ActionProgressInfo>();
    private bool _gameOver;
    private int _health;
    private int _maxHealth;
    private float _viewerCount;
    private int _likeCount;
    private int _starCount;
    private Dictionary<MoneySourceType, int> _starIncomes = new Dictionary<MoneySourceType, int>();
    private int _crimeScore;
    private float _gameTime;
    /// <summary>
    /// Game time of the last accepted feedback for each type, used for the cooldown checks.
    /// </summary>
    private Dictionary<ActionFeedbackType, float> _feedbackTimes = new Dictionary<ActionFeedbackType, float>();
    /// <summary>
    /// Keyed by instance id, so a new request from the same id replaces its old area. The map is
    /// cleared on reset.
    /// </summary>
    private Dictionary<int, Bounds> _attackLocations = new Dictionary<int, Bounds>();
    private Transform _parentEffects;
    private StringBuilder _stringBuilder = new StringBuilder();
    /// <summary>
    /// Counts basic-weapon uses. LoadVehicle zeroes it, while ResetManager leaves it alone.
    /// </summary>
    private int _basicWeaponCount;
    private bool _basicWeaponActive;
    private bool _invincible;

    private const int kBasicWeaponCount = 3;
    private const float kBasicWeaponDuration = 3.0f;
    private const float kBasicWeaponSpeedRatio = 1.5f;

    /// <summary>
    /// Registers the singleton and subscribes every handler. It also creates the "Effects"
    /// container as a child, which serves as the default parent for effects and HUD objects.
    /// </summary>
    void Awake()
    {
        GameManager._instance = this;
        EventManager.Instance.AddListener<EvntGameStartProcess>(this.OnEvent);
        this._parentEffects = new GameObject("Effects").transform;
        this._parentEffects.SetParent(this.transform, false);
        EventManager.Instance.AddListener<EvntHCAttackDamage>(this.OnEvent);
        EventManager.Instance.AddListener<EvntGameTrapDamage>(this.OnEvent);
        EventManager.Instance.AddListener<EvntGameExplosion>(this.OnEvent);
        EventManager.Instance.AddListener<EvntPlayerHeal>(this.OnEvent);
        EventManager.Instance.AddListener<EvntGameLifeStealObtain>(this.OnEvent);
        EventManager.Instance.AddListener<EvntGameObtainMoneyParticle>(this.OnEvent);
        EventManager.Instance.AddListener<EvntPlayerSkillScore>(this.OnEvent);
        EventManager.Instance.AddListener<EvntVehicleNearMiss>(this.OnEvent);
        EventManager.Instance.AddListener<EvntVehicleCrash>(this.OnEvent);
        EventManager.Instance.AddListener<EvntPlayerPassTrap>(this.OnEvent);
        EventManager.Instance.AddListener<EvntCitizenDead>(this.OnEvent);
        EventManager.Instance.AddListener<EvntInputBasciWeapon>(this.OnEvent);
        EventManager.Instance.AddListener<EvntGameTickDamage>(this.OnEvent);
        EventManager.Instance.AddListener<EvntGameDestroyCityObject>(this.OnEvent);
        EventManager.Instance.AddListener<EvntPlayerInvincible>(this.OnEvent);
        EventManager.Instance.AddListener<EvntHostileCitizenDisappear>(this.OnEvent);
    }

    /// <summary>
    /// Game time stops while paused or after game over. The tick damages and police still update
    /// every frame, but their own checks keep them from acting outside play. While the time scale
    /// is 0, Time.deltaTime is 0, so tick durations do not advance either.
    /// </summary>
    void Update()
    {
        if (this.IsPlaying && !this._gameOver)
            this._gameTime += Time.deltaTime;
        this.UpdateTickDamages();
        this.UpdatePolice();
    }

    void OnDestroy()
    {
        // A newer instance that has already taken over is not cleared.
        if (GameManager._instance == this)
            GameManager._instance = null;
    }

    /// <summary>
    /// The current platform's viewer increment and maximum, for this run
    /// </summary>
    public void CalculateInitialViewerIncrement()
    {
        this._viewerIncrement = CoreManager.Instance.CalculatePlatformViewerIncrement();
        this._maxViewerCount = CoreManager.Instance.CalculatePlatformMaxViewerCount();
        // The starting viewer count is capped at the maximum. A starting status of 50 with a
        // maximum of 30 begins at 30.
        this._viewerCount = Mathf.Min(CoreManager.Instance.GetUserStatus(UserStatusType.Viewer_Initial_Count), this._maxViewerCount);
    }

    /// <summary>
    /// A fresh action progress per category, with the current platform's condition for it
    /// </summary>
    public void InitiateActionProgress()
    {
        this._actionProgress.Clear();
        // Each category gets a new info built from 1 and 100, together with the condition the
        // current platform sets for it.
        foreach (ActionCategory category in new[] { ActionCategory.Attention, ActionCategory.Devastator, ActionCategory.Criminal })
        {
            ActionProgressInfo info = new ActionProgressInfo(1, 100);
            info.Condition = CoreManager.Instance.GetActionCategoryCondition(CoreManager.Instance.CurrentPlatformKey, category);
            this._actionProgress.Add(category, info);
        }
    }

    /// <summary>
    /// The current vehicle, taken from its pool and placed at the start (null when there is none)
    /// </summary>
    public GameObject LoadVehicle()
    {
        GDEVehicleData data = CoreManager.Instance.CurrentVehicleData;
        if (data == null)
            return null;

        // Vehicles are pooled under their data key.
        GameObject vehicle = ObjectPoolManager.Instance.GetGameObject(data.Key);
        if (vehicle == null)
            return null;

        // Placed at the origin facing forward, detached from any parent, then activated.
        vehicle.transform.position = Vector3.zero;
        vehicle.transform.rotation = Quaternion.identity;
        vehicle.transform.SetParent(null);
        vehicle.SetActive(true);

        this._vehicle = vehicle;
        this._vehicleController = vehicle.GetComponent<VehicleController>();
        this._basicWeaponCount = 0;
        // The event manager reuses one instance per event type, so its fields are filled in before
        // it is queued.
        EvntGameSelectVehicle e = EventManager.Instance.GetEvent<EvntGameSelectVehicle>();
        e.Vehicle = vehicle;
        EventManager.Instance.QueueEvent(e);
        return vehicle;
    }

    /// <summary>
    /// Clears the run on the return to the lobby
    /// </summary>
    public void ResetManager()
    {
        // Restores the time scale to 1 so that a pause does not carry into the lobby. Health, the
        // viewer count and weapon uses are not touched here.
        this._playing = false;
        this._vehicle = null;
        this._vehicleController = null;
        this._actionProgress.Clear();
        Time.timeScale = 1.0f;
        this._gameOver = false;
        this._likeCount = 0;
        this._starCount = 0;
        this._starIncomes.Clear();
        this._crimeScore = 0;
        this._gameTime = 0.0f;
        this._feedbackTimes.Clear();
        this._attackLocations.Clear();
        this._basicWeaponActive = false;
        this._tickDamages.Clear();
        this._invincible = false;
        this._police.Clear();
    }

    public bool GetActionProgress(ActionCategory category, out ActionProgressInfo info)
    {
        return this._actionProgress.TryGetValue(category, out info);
    }

    /// <summary>
    /// World position of the player's vehicle (the origin when there is none)
    /// </summary>
    public Vector3 GetVehiclePosition()
    {
        return this._vehicle != null ? this._vehicle.transform.position : Vector3.zero;
    }

    /// <summary>
    /// The map tile the player's vehicle is on
    /// </summary>
    public Coord GetPlayerCoord()
    {
        Vector3 position = this.GetVehiclePosition();
        // Each axis is divided by the tile size and rounded. Any position within half a tile of a
        // tile's center therefore maps to that tile.
        return new Coord(Mathf.RoundToInt(position.x / Globals.TileWidth), Mathf.RoundToInt(position.z / Globals.TileHeight));
    }

    public void RequestOccupingAttackLocation(int instance_id, Vector3 center, float length)
    {
        // The area is a flat square, twice the given length on a side and centered on the point.
        this._attackLocations[instance_id] = new Bounds(center, new Vector3(length * 2.0f, 0.0f, length * 2.0f));
    }

    public void RemoveAttackLocation(int instance_id)
    {
        this._attackLocations.Remove(instance_id);
    }

    /// <summary>
    /// A pooled effect at the position, returned to its pool when it ends playing
    /// </summary>
    public GameObject CreateEffect(Vector3 position, string effect_name)
    {
        // Uses identity rotation, no duration, and the effects container as parent.
        return this.CreateEffect(null, position, Quaternion.identity, effect_name, ParticleController.EDestroyType.OnEndPlay, 0.0f);
    }

    /// <summary>
    /// A pooled effect under the parent (the effects' container when null), returned to its pool as the destroy type says
    /// </summary>
    public GameObject CreateEffect(Transform parent, Vector3 position, Quaternion rotation, string effect_name, ParticleController.EDestroyType destroy_type, float duration)
    {
        GameObject effect = ObjectPoolManager.Instance.GetGameObject(effect_name);
        if (effect == null)
            return null;

        effect.transform.position = position;
        effect.transform.rotation = rotation;
        // An effect without a ParticleController is still positioned and returned, but it is
        // neither parented nor set to return to its pool.
        ParticleController pc = effect.GetComponent<ParticleController>();
        if (pc != null)
        {
            pc.DestroyType = destroy_type;
            pc.Duration = duration;
            pc.OnUsed(parent != null ? parent : this._parentEffects);
        }
        return effect;
    }

    private void OnEvent(EvntGameStartProcess e)
    {
        // Only Done starts play. Every other phase recomputes the maximum from the user's HP
        // status and refills health.
        if (e.Phase == EvntGameStartProcess.PhaseType.Done)
            this._playing = true;
        else
        {
            this._maxHealth = GameLogicUtility.CalculateMaxHP();
            this._health = this._maxHealth;
        }
    }

#region Health
    private void OnEvent(EvntHCAttackDamage e)
    {
        this.UpdateHealth(HealthType.Damage_Normal, -e.Damage);
    }

    private void OnEvent(EvntGameTrapDamage e)
    {
        this.UpdateHealth(HealthType.Damage_Normal, -e.Damage);
    }

    private void OnEvent(EvntGameExplosion e)
    {
        // Explosions aimed at citizens never hurt the player. For the rest, the full 3D distance
        // to the vehicle is compared with the radius.
        if (e.TargetType == ETargetType.Citizen || this._vehicle == null)
            return;
        if (Vector3.Distance(this.GetVehiclePosition(), e.Position) <= e.Radius)
        {
            this.UpdateHealth(HealthType.Damage_Explosion, -e.Damage);
            this.GiveActionFeedback(ActionFeedbackType.Damage_Explosion);
        }
    }

    private void OnEvent(EvntPlayerHeal e)
    {
        this.UpdateHealth(HealthType.Heal_MapItem, e.Amount);
    }

    private void OnEvent(EvntGameLifeStealObtain e)
    {
        this.UpdateHealth(HealthType.Heal_Skill, e.LifeAmount);
    }

    private void OnEvent(EvntPlayerInvincible e)
    {
        this._invincible = e.Invincible;
    }

    /// <summary>
    /// Health changed within 0..max; at zero the run is over
    /// </summary>
    private void UpdateHealth(HealthType type, int variation)
    {
        // Changes are ignored before play starts and once the run is over.
        if (!this._playing || this._gameOver)
            return;
        // The invincible vehicle takes no damage
        if (variation < 0 && this._invincible)
            return;

        // Health is clamped and the variation recomputed as the actual change. For example, 20
        // health taking -35 ends at 0 with a variation of -20. A heal of 30 at 90 out of 100 gives
        // 100 with a variation of 10.
        int health = Mathf.Clamp(this._health + variation, 0, this._maxHealth);
        variation = health - this._health;
        this._health = health;

        EvntPlayerUpdateHealth e = EventManager.Instance.GetEvent<EvntPlayerUpdateHealth>();
        e.HealthType = type;
        e.Health = health;
        e.Variation = variation;
        e.Max = this._maxHealth;
        EventManager.Instance.QueueEvent(e);
        // The damage number shows only for an actual loss, so a hit at 0 or an overheal shows
        // nothing.
        if (variation < 0)
            this.FloatDamageText(type, -variation);

        // Setting _gameOver here makes every later call return early, so EvntGameOver is queued
        // once.
        if (health <= 0)
        {
            this._gameOver = true;
            EventManager.Instance.QueueEvent(EventManager.Instance.GetEvent<EvntGameOver>());
        }
    }
#endregion

#region Money
    private void OnEvent(EvntGameObtainMoneyParticle e)
    {
        this.AddMoney(e.Type, MoneySourceType.MapItem, e.Amount);
    }

    private void OnEvent(EvntPlayerSkillScore e)
    {
        if (e.MoneyType == MoneyType.Like)
            this.FloatLike(e.Position, e.Reward);
        // Skill likes also float a like label at the skill's position.
        this.AddMoney(e.MoneyType, MoneySourceType.Skill, e.Reward);
    }

    private void AddMoney(MoneyType type, MoneySourceType source, int amount)
    {
        // The income effect shows on every gain. Likes are not split by source; only stars are.
        this.ShowIncomeEffect();
        if (type == MoneyType.Like)
        {
            this._likeCount += amount;
            return;
        }
        this._starCount += amount;
        this._starIncomes[source] = this.GetStarIncome(source) + amount;
    }

    private int GetStarIncome(MoneySourceType source)
    {
        int amount;
        return this._starIncomes.TryGetValue(source, out amount) ? amount : 0;
    }
#endregion

#region Action Feedback
    private void OnEvent(EvntVehicleNearMiss e)
    {
        this.GiveActionFeedback(ActionFeedbackType.NearMiss);
    }

    private void OnEvent(EvntVehicleCrash e)
    {
        this.GiveActionFeedback(ActionFeedbackType.Damage_Crash);
    }

    private void OnEvent(EvntPlayerPassTrap e)
    {
        if (e.Succeed)
            this.GiveActionFeedback(ActionFeedbackType.Pass_Trap);
    }

    private void OnEvent(EvntCitizenDead e)
    {
        this._crimeScore += e.CrimeScore;
        this._police.Remove(e.Identifier);
        this.SplatterReward(e.Location, e.Reward);
        switch (e.Type)
        {
            case ECitizenType.Police:
                this.GiveActionFeedback(ActionFeedbackType.Eliminate_Police);
                break;
            case ECitizenType.PeacefulCitizen:
                this.GiveActionFeedback(ActionFeedbackType.Attack_Citizen);
                break;
            case ECitizenType.HostileCitizen:
                this.GiveActionFeedback(ActionFeedbackType.Eliminate_Hostile_Citizen);
                break;
        }
    }

    /// <summary>
    /// Outside its cooldown, a feedback brings its like_reward times the viewer increment in viewers (up to the
    /// platform's maximum), as much progress to its category (a star per level) and a count to the daily mission
    /// </summary>
    private void GiveActionFeedback(ActionFeedbackType type)
    {
        if (!this._playing || this._gameOver)
            return;

        GDEActionFeedbackData data = CoreManager.Instance.GetActionFeedbackData(type);
        if (data == null)
            return;

        float last;
        // A type's first feedback always passes. For example, with a cooldown of 2, a last time of
        // 10.5 and a current time of 12.0, the gap is 1.5 and the feedback is dropped; at 12.5 it
        // is accepted.
        if (this._feedbackTimes.TryGetValue(type, out last) && this._gameTime - last < data.cooldown)
            return;
        this._feedbackTimes[type] = this._gameTime;

        // With a like_reward of 5 and an increment of 1.2, viewers gain 6, capped at the maximum.
        // The floating label shows the full 6 even when the cap cut the gain.
        this._viewerCount = Mathf.Min(this._viewerCount + data.like_reward * this._viewerIncrement, this._maxViewerCount);
        this.FloatViewerIncrement(data.like_reward * this._viewerIncrement);

        // The category is the feedback type's value divided by 100, so a type valued 203 falls in
        // category 2. The daily mission is counted even when that category has no progress entry.
        ActionCategory category = (ActionCategory)((int)type / 100);
        ActionProgressInfo info;
        if (this._actionProgress.TryGetValue(category, out info))
        {
            info.Progress += data.like_reward;
            // The loop handles several levels at once. Progress 90 with a maximum of 100 and a
            // reward of 230 reaches 320, gains 3 levels and 3 stars, and keeps 20.
            while (info.Progress >= info.Max)
            {
                info.Progress -= info.Max;
                info.Level++;
                this.AddMoney(MoneyType.Star, MoneySourceType.ActionProgress, 1);
            }
            this._actionProgress[category] = info;
        }

        this.CountDailyMission(category);
    }

    /// <summary>
    /// A mission of this category (category = ActionCategory + 1) counts the feedback; at its level's count it is complete
    /// </summary>
    private void CountDailyMission(ActionCategory category)
    {
        DailyMissionInfo mission = CoreManager.Instance.GetDailyMissionInfo();
        // A mission matches when its category is the action category plus one. Missions that are
        // already complete stop counting.
        if (mission.Complete || mission.Category != (int)category + 1)
            return;

        GDEDailyMissionData data = CoreManager.Instance.GetDailyMissionData(mission.Category, mission.SubCategory);
        if (data == null)
            return;

        mission.CurrentCount++;
        // Level 3 uses the level-3 count, level 2 the level-2 count, and any other level the
        // level-1 count.
        int count = mission.Level == 3 ? data.lv3_count : (mission.Level == 2 ? data.lv2_count : data.lv1_count);
        mission.Complete = mission.CurrentCount >= count;
        CoreManager.Instance.UpdateDailyMissionInfo(mission);
    }
#endregion

#region Tick Damage and City Objects
    private List<TickDamageInfo> _tickDamages = new List<TickDamageInfo>();

    private void OnEvent(EvntGameTickDamage e)
    {
        // Every tick-damage event adds an entry. It also asks for a flame or poison feedback,
        // which its cooldown may drop.
        this._tickDamages.Add(e.Info);
        this.GiveActionFeedback(e.Info.DamageType == HealthType.Damage_Flame ? ActionFeedbackType.Damage_Flame : ActionFeedbackType.Damage_Poision);
    }

    /// <summary>
    /// The tick damages on the player, each every tick until its duration ends
    /// </summary>
    private void UpdateTickDamages()
    {
        // The list is walked backward so that RemoveAt does not skip the entry that follows.
        for (int i = this._tickDamages.Count - 1; i >= 0; i--)
        {
            TickDamageInfo info = this._tickDamages[i];
            info.TimeElapsed += Time.deltaTime;
            info.TickTimeElapsed += Time.deltaTime;
            // An entry lasts until its elapsed time passes its duration. With a tick of 1, damage
            // is dealt each time the tick timer exceeds 1. The timer is then reset to 0, so any
            // time beyond the tick is discarded.
            if (info.TimeElapsed > info.Duration)
            {
                this._tickDamages.RemoveAt(i);
                continue;
            }
            if (info.TickTimeElapsed > info.Tick)
            {
                info.TickTimeElapsed = 0.0f;
                this.UpdateHealth(info.DamageType, -GameLogicUtility.CalculateDamage(info.MinDamage, info.MaxDamage));
            }
            // The updated copy is stored back into the list.
            this._tickDamages[i] = info;
        }
    }

    /// <summary>
    /// A destroyed city object pays its likes and gives its kind's destruction feedback
    /// </summary>
    private void OnEvent(EvntGameDestroyCityObject e)
    {
        this.FloatLike(e.Position, e.LikeReward);
        this.AddMoney(MoneyType.Like, MoneySourceType.MapItem, e.LikeReward);
        // Walls, trees and explosive props each have their own feedback; every other type counts
        // as environment destruction.
        switch (e.Type)
        {
            case CityObjectType.Common_Wall:
                this.GiveActionFeedback(ActionFeedbackType.Destruction_Fence);
                break;
            case CityObjectType.Common_Tree:
                this.GiveActionFeedback(ActionFeedbackType.Destruction_Tree);
                break;
            case CityObjectType.Common_Explosive_Prop:
                this.GiveActionFeedback(ActionFeedbackType.Destruction_Bomb);
                break;
            default:
                this.GiveActionFeedback(ActionFeedbackType.Destruction_Env);
                break;
        }
    }
#endregion

#region HUD Effects
    /// <summary>
    /// The damage number flies up from above the vehicle and falls behind it
    /// </summary>
    private void FloatDamageText(HealthType type, int damage)
    {
        // Needs the vehicle. The number starts 3 units above it and moves toward the vehicle's
        // back.
        GameObject go = this._vehicle != null ? ObjectPoolManager.Instance.GetGameObject("Damage_Text_01") : null;
        if (go == null)
            return;
        DamageText text = go.GetComponent<DamageText>();
        go.transform.position = this.GetVehiclePosition() + Vector3.up * 3.0f;
        text.DamageType = type;
        text.Damage = damage;
        text.Direction = -this._vehicle.transform.forward;
        text.HorizontalSpeed = 3.0f;
        text.VerticalSpeed = 10.0f;
        text.OnUsed(this._parentEffects);
    }

    private void FloatViewerIncrement(float variation)
    {
        GameObject go = ObjectPoolManager.Instance.GetGameObject("Floating_Viewer_Increment_01");
        if (go == null)
            return;
        InGameFloatingViewerIncrement label = go.GetComponent<InGameFloatingViewerIncrement>();
        label.Variation = variation;
        label.OnUsed(UIManager.Instance.TransformCanvas3D);
    }

    private void FloatLike(Vector3 position, int count)
    {
        GameObject go = ObjectPoolManager.Instance.GetGameObject("Floating_Like_01");
        if (go == null)
            return;
        GUIFloatingLike label = go.GetComponent<GUIFloatingLike>();
        label.Position = position;
        label.Count = count;
        label.OnUsed(UIManager.Instance.TransformCanvas3D);
    }

    /// <summary>
    /// A dead citizen's reward splatters out and flies to the vehicle, which obtains it as a money particle
    /// </summary>
    private void SplatterReward(Vector3 position, int reward)
    {
        // A reward of 0 or less creates no splatter.
        GameObject go = reward > 0 ? ObjectPoolManager.Instance.GetGameObject("Reward_Splatter_01") : null;
        if (go == null)
            return;
        RewardSplatter splatter = go.GetComponent<RewardSplatter>();
        go.transform.position = position;
        splatter.Reward = reward;
        splatter.OnUsed(this._parentEffects);
    }

    private void ShowIncomeEffect()
    {
        GameObject go = ObjectPoolManager.Instance.GetGameObject("InGame_Income_Effect_01");
        if (go != null)
            go.GetComponent<InGameIncomeEffect>().OnUsed(UIManager.Instance.TransformCanvas3D);
    }
#endregion

#region Police
    private const string kPolicePoolName = "Police_01";
    private const string kPoliceDataKey = "police_01";
    private const float kPoliceDistance = 120.0f;
    private const float kPoliceViewMargin = 0.5f;
    private const float kPoliceSpread = 15.0f;

    private HashSet<int> _police = new HashSet<int>();
    private GDEHostileCitizenData _policeData;

    /// <summary>
    /// While the run plays, a police car comes out each frame until there are as many as the crime level: its
    /// HostileCitizen row's health, reward and crime score, the crime level as its level, and a citizen id
    /// </summary>
    private void UpdatePolice()
    {
        Vector3 position;
        // FindPolicePosition is only tried when another car is needed. Cars beyond the count are
        // not removed when the crime level is lower.
        if (!this.IsPlaying || this._gameOver || this._police.Count >= this.CrimeLevel || !this.FindPolicePosition(out position))
            return;

        GameObject go = ObjectPoolManager.Instance.GetGameObject(kPolicePoolName);
        if (go == null)
            return;

        // The police data is created once and shared by every police car.
        if (this._policeData == null)
            this._policeData = new GDEHostileCitizenData(kPoliceDataKey);
        HostileCitizen police = go.GetComponent<HostileCitizen>();
        go.transform.position = position;
        // The car is turned to face the player's vehicle.
        go.transform.rotation = Quaternion.LookRotation(this.GetVehiclePosition() - position);
        police.HCData = this._policeData;
        police.Level = this.CrimeLevel;
        police.MaxHealth = this._policeData.health;
        police.Reward = this._policeData.reward;
        police.CrimeScore = this._policeData.crime_score;
        police.Identifier = WorldManager.Instance.IssueCitizenID();
        police.OnUsed(null);
        // The identifier is tracked until a citizen death or a disappear event removes it.
        this._police.Add(police.Identifier);
    }

    /// <summary>
    /// A point around the player's vehicle, just out of the game camera's view (well within the margin beyond which
    /// a hostile citizen disappears): the first such, going round from where the vehicle heads, the next car out a
    /// spread to the side of the one before
    /// </summary>
    private bool FindPolicePosition(out Vector3 position)
    {
        Camera camera = CoreManager.Instance.GameCamera;
        Vector3 heading = this._vehicle.transform.forward;
        heading.y = 0.0f;
        // The start angle cycles through the spread. A count of 0 gives (1%3-1)·15 = 0°, 1 gives
        // 15°, 2 gives -15°, and 3 gives 0° again. Twelve steps of 30° then cover the full circle.
        float start = ((this._police.Count + 1) % 3 - 1) * kPoliceSpread;
        for (int i = 0; i < 12; i++)
        {
            position = this.GetVehiclePosition() + Quaternion.Euler(0.0f, start + i * 30.0f, 0.0f) * heading.normalized * kPoliceDistance;
            Vector3 view = camera.WorldToViewportPoint(position);
            bool outside = view.x < 0.0f || view.x > 1.0f || view.y < 0.0f || view.y > 1.0f;
            // The point must be in front of the camera and outside the viewport, but no more than
            // the margin past any edge. For example, a viewport x of 1.2 with y at 0.5 qualifies,
            // while 1.6 does not.
            bool near = view.z > 0.0f && Mathf.Abs(view.x - 0.5f) < 0.5f + kPoliceViewMargin && Mathf.Abs(view.y - 0.5f) < 0.5f + kPoliceViewMargin;
            if (outside && near)
                return true;
        }
        // When no point fits, no car spawns this frame and the search runs again on the next one.
        position = Vector3.zero;
        return false;
    }

    /// <summary>
    /// A police car out of view is counted back (a dead one is, with the citizens' deaths)
    /// </summary>
    private void OnEvent(EvntHostileCitizenDisappear e)
    {
        this._police.Remove(e.Identifier);
    }
#endregion

#region Basic Weapon
    /// <summary>
    /// The weapon button asks for the boost: while the run lasts, it isn't active and uses are left (3 and the
    /// skill count status), it runs for 3 s and the skill duration status at 1.5 times the speed
    /// </summary>
    private void OnEvent(EvntInputBasciWeapon e)
    {
        // Allowed uses are 3 plus the rounded status, so a status of 2 gives 5.
        int max = kBasicWeaponCount + Mathf.RoundToInt(CoreManager.Instance.GetUserStatus(UserStatusType.Vehicle_Skill_Max_Count));
        bool success = this.IsPlaying && !this._gameOver && !this._basicWeaponActive && this._basicWeaponCount < max;
        float duration = kBasicWeaponDuration + CoreManager.Instance.GetUserStatus(UserStatusType.Vehicle_Skill_Duration_Increment);
        if (success)
        {
            this._basicWeaponCount++;
            this._basicWeaponActive = true;
            this.StartCoroutine(this.DeactivateBasicWeapon(duration));
        }

        // The event is sent on a refusal too, with Success false, so listeners learn how many uses
        // remain.
        EvntPlayerActivateBasicWeapon activation = EventManager.Instance.GetEvent<EvntPlayerActivateBasicWeapon>();
        activation.Success = success;
        activation.Duration = duration;
        activation.RemainCount = max - this._basicWeaponCount;
        activation.SpeedModifier = kBasicWeaponSpeedRatio;
        EventManager.Instance.QueueEvent(activation);
    }

    private System.Collections.IEnumerator DeactivateBasicWeapon(float duration)
    {
        // WaitForSeconds uses scaled time, so a pause holds the boost.
        yield return new WaitForSeconds(duration);
        this._basicWeaponActive = false;
        EventManager.Instance.QueueEvent(EventManager.Instance.GetEvent<EvntPlayerDeactivateBasicWeapon>());
    }
#endregion
}
