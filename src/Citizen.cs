using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Base of the pooled citizens: health, reward and crime score, the damage of player attacks, explosions, crashes
/// and tick damage, floating damage text, and the death report (queued once per life).
/// </summary>
public abstract class Citizen : ObjectPoolEntry
{
    public bool Alive { get { return this._alive; } }
    public int Identifier { get; set; }
    public int SubTypeID;
    public int Reward;
    public int CrimeScore;
    public int MaxHealth;

    protected bool _alive;
    protected int _health;

    private bool _reported;
    private List<Common.TickDamageInfo> _tickDamages = new List<Common.TickDamageInfo>();

    protected override void Awake()
    {
        base.Awake();

        if (this._ec != null)
        {
            this._ec.AddListener<EvntPlayerAttack>(this.OnEvent);
            this._ec.AddListener<EvntVehicleCrash>(this.OnEvent);
            this._ec.AddListener<EvntGameTickDamage>(this.OnTickDamage);
        }
    }

    /// <summary>
    /// Applies the tick damages on the object, each every tick until its duration ends
    /// </summary>
    protected virtual void Update()
    {
        for (int i = this._tickDamages.Count - 1; i >= 0 && this._alive; i--)
        {
            Common.TickDamageInfo info = this._tickDamages[i];
            info.TimeElapsed += Time.deltaTime;
            info.TickTimeElapsed += Time.deltaTime;
            if (info.TimeElapsed > info.Duration)
            {
                this._tickDamages.RemoveAt(i);
                continue;
            }
            if (info.TickTimeElapsed > info.Tick)
            {
                info.TickTimeElapsed = 0.0f;
                int damage = Random.Range(info.MinDamage, info.MaxDamage + 1);
                this.CreateDamageText(info.DamageType, -damage);
                this.ProcessHealth(-damage, info.Owner);
            }
            if (this._tickDamages.Count > i)
                this._tickDamages[i] = info;
        }
    }

    public override void OnUsed(Transform parent)
    {
        base.OnUsed(parent);

        this._alive = true;
        this._reported = false;
        this._health = this.MaxHealth;
        this._tickDamages.Clear();
        EventManager.Instance.AddListener<EvntGameExplosion>(this.OnEvent);
        EventManager.Instance.AddListener<EvntVehicleCrash>(this.OnCrash);
    }

    public override void OnReturnToObjectPool()
    {
        base.OnReturnToObjectPool();

        this._tickDamages.Clear();
        EventManager.Instance.RemoveListener<EvntGameExplosion>(this.OnEvent);
        EventManager.Instance.RemoveListener<EvntVehicleCrash>(this.OnCrash);
    }

    public abstract Common.ECitizenType GetCitizenType();

    /// <summary>
    /// Health changed (raised on the object as EvntInternalUpdateHealth); at zero the citizen dies, reported by the
    /// base for the citizens that have no death path of their own
    /// </summary>
    protected virtual void ProcessHealth(int variation, GameObject hit_object)
    {
        this.UpdateHealth(variation, hit_object);
    }

    /// <summary>
    /// A player attack's damage, which leaves the death motion to the pedestrian's own handler
    /// </summary>
    protected virtual void OnEvent(EvntPlayerAttack e)
    {
        this.UpdateHealth(-e.Damage, GameManager.Instance.PlayerVehicle);
    }

    private void UpdateHealth(int variation, GameObject hit_object)
    {
        if (!this._alive)
            return;

        this._health = Mathf.Clamp(this._health + variation, 0, this.MaxHealth);
        if (this._ec != null)
        {
            EvntInternalUpdateHealth e = this._ec.GetEvent<EvntInternalUpdateHealth>();
            e.Health = this._health;
            e.MaxHealth = this.MaxHealth;
            e.Variation = variation;
            this._ec.Raise(e);
        }

        if (this._health > 0)
            return;

        this._alive = false;
        if (!(this is PeacefulCitizen))
        {
            this.SendDeadEvent(hit_object);
            ObjectPoolManager.Instance.ReturnGameObject(this.gameObject);
        }
    }

    protected virtual void SendDeadEvent(GameObject killer)
    {
        if (this._reported)
            return;
        this._reported = true;

        EvntCitizenDead e = EventManager.Instance.GetEvent<EvntCitizenDead>();
        e.Type = this.GetCitizenType();
        e.SubTypeID = this.SubTypeID;
        e.Identifier = this.Identifier;
        e.Killer = killer;
        e.Location = this._transform.position;
        e.Reward = this.Reward;
        e.CrimeScore = this.CrimeScore;
        EventManager.Instance.QueueEvent(e);
    }

    protected virtual void OnEvent(EvntGameExplosion e)
    {
    }

    protected virtual void OnEvent(EvntVehicleCrash e)
    {
    }

    /// <summary>
    /// The player's crashes are queued for all; a citizen takes those that hit it
    /// </summary>
    private void OnCrash(EvntVehicleCrash e)
    {
        if (e.Target == this.gameObject)
            this.OnEvent(e);
    }

    private void OnTickDamage(EvntGameTickDamage e)
    {
        this._tickDamages.Add(e.Info);
    }

    protected void CreateDamageText(Common.HealthType type, int variation)
    {
        GameObject go = ObjectPoolManager.Instance.GetGameObject("Floating_Health_01");
        if (go == null)
            return;

        InGameFloatingHealth floating = go.GetComponent<InGameFloatingHealth>();
        floating.Owner = this.gameObject;
        floating.HealthType = type;
        floating.Variation = variation;
        floating.OnUsed(UIManager.Instance.TransformCanvas3D);
    }

    /// <summary>
    /// Passes an explosion that hit this citizen on to its own components
    /// </summary>
    protected void SendExplosionEvent(EvntGameExplosion e)
    {
        if (this._ec != null)
            this._ec.Raise(e);
    }
}
