/*
 * Moves a rigidbody vehicle each physics step toward a top speed built from its data row and a
 * list of timed speed modifiers, and tracks reversing, ground contact and damage looks for a
 * subclass. Awake caches the components, the four wheel colliders and every renderer's original
 * materials, and hooks the speed-modifier event. Start reads the current vehicle data, which
 * FixedUpdate needs before it drives. Update ages the modifiers, calls the subclass's steering,
 * and reports changes in reversing and ground contact through virtual hooks. Modifiers come from
 * the event, from floor triggers and from AddSpeedModifier, and OnEnable clears them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GameDataEditor;

/// <summary>
/// Base of the vehicles' controllers: drives the body toward its (modified) top speed, keeps the wheels, the
/// reversing, drift and jump state, and the damage and destroy looks; the subclass steers and answers the events.
/// </summary>
public abstract class VehicleController : MonoBehaviour
{
    /// <summary>
    /// A wheel pair: the colliders and the transforms the wheel models follow
    /// </summary>
    public class Wheel
    {
        public WheelCollider ColliderLeft;
        public WheelCollider ColliderRight;
        public Transform TransformLeft { get { return this.ColliderLeft.transform; } }
        public Transform TransformRight { get { return this.ColliderRight.transform; } }
    }

    public float Speed { get { return this._speed; } }
    /// <summary>
    /// Gives 0 when there is no rigidbody instead of failing.
    /// </summary>
    public float Mass { get { return this._rigidbody != null ? this._rigidbody.mass : 0.0f; } }
    public bool Reversing { get { return this._reversing; } }
    public int MaxHealth { get { return GameLogicUtility.CalculateMaxHP(); } }
    public GDEVehicleData VehicleData { get { return this._vehicleData; } }

    /// <summary>
    /// Change of forward speed per second in FixedUpdate: with a 0.02 s step the speed moves by at
    /// most 0.6 per step.
    /// </summary>
    private const float kAcceleration = 30.0f;
    /// <summary>
    /// Degrees per second for each unit of _steering: with _steering 10 and a 0.02 s step the body
    /// turns 0.6 degrees.
    /// </summary>
    private const float kTurnRate = 3.0f;

    protected bool _alive;
    protected Rigidbody _rigidbody;
    protected Transform _transform;
    protected float _speed;
    protected Bounds _bounds;
    protected Wheel _frontWheel;
    protected Wheel _rearWheel;
    protected GDEVehicleData _vehicleData;
    protected float _steering;
    protected bool _drifting;
    protected bool _enableDrift;
    protected float _driftStartSteer;
    protected float _driftTimeElapsed;
    protected float _driftSkillTimer;
    protected bool _reversing;
    protected float _reversingCoolTimer;
    protected float _reversingTimer;
    protected Renderer[] _renderers;
    protected bool _grounded = true;
    protected Vector3 _jumpPosition;

    private Material[][] _originalMaterials;
    private List<Common.VehicleModInfo> _speedModifiers = new List<Common.VehicleModInfo>();

    protected virtual void Awake()
    {
        this._transform = this.transform;
        this._rigidbody = this.GetComponent<Rigidbody>();
        // Fixed bounds centred one unit up, 2 wide, 2 high and 4 long, not measured from the
        // model.
        this._bounds = new Bounds(Vector3.up, new Vector3(2.0f, 2.0f, 4.0f));
        // The wheels in the prefab's order: front left, front right, rear left, rear right.
        WheelCollider[] wheels = this.GetComponentsInChildren<WheelCollider>();
        // With fewer than four wheel colliders both pairs stay null, and Update then counts the
        // car as always grounded.
        if (wheels.Length >= 4)
        {
            this._frontWheel = new Wheel { ColliderLeft = wheels[0], ColliderRight = wheels[1] };
            this._rearWheel = new Wheel { ColliderLeft = wheels[2], ColliderRight = wheels[3] };
        }
        this._renderers = this.GetComponentsInChildren<Renderer>();
        // Kept index for index with _renderers so ResetToOriginalMeterials can put back what
        // SetMaterial replaced.
        this._originalMaterials = new Material[this._renderers.Length][];
        for (int i = 0; i < this._renderers.Length; ++i)
            this._originalMaterials[i] = this._renderers[i].materials;
        EventController ec = this.GetComponent<EventController>();
        if (ec != null)
            ec.AddListener<EvntInternalModifyVehicleSpeed>(e => this.AddSpeedModifier(e.Info));
    }

    void OnEnable()
    {
        // Each enable starts alive, grounded and not reversing, with no speed modifiers left over.
        this._alive = true;
        this._grounded = true;
        this._reversing = false;
        this._speedModifiers.Clear();
    }

    protected virtual void Start()
    {
        // Until this is set, FixedUpdate only measures speed and does not drive.
        this._vehicleData = CoreManager.Instance.CurrentVehicleData;
        if (this._rigidbody != null && this._vehicleData != null)
            this._rigidbody.angularDrag = this._vehicleData.angular_drag;
    }

    protected virtual void Update()
    {
        this.UpdateSpeedModifiers();
        this.UpdateSteering();

        // Reversing can be detected only once the cool timer, which a subclass may set, has run
        // down to zero or below.
        this._reversingCoolTimer -= Time.deltaTime;
        // Backwards faster than 1 unit/s along the heading: velocity (0,0,-3) with forward (0,0,1)
        // gives -3, which counts.
        bool reversing = this._rigidbody != null && this._reversingCoolTimer <= 0.0f &&
            Vector3.Dot(this._rigidbody.velocity, this._transform.forward) < -1.0f;
        this._reversingTimer = reversing ? this._reversingTimer + Time.deltaTime : 0.0f;
        // ProcessReversing is called only on a change and is what stores the new state, so an
        // override that skips the base would be called every frame.
        if (reversing != this._reversing)
            this.ProcessReversing(reversing);

        WheelHit hit;
        // Grounded while either rear wheel touches something; the hit data is discarded.
        bool grounded = this._rearWheel == null || this._rearWheel.ColliderLeft.GetGroundHit(out hit) || this._rearWheel.ColliderRight.GetGroundHit(out hit);
        if (grounded != this._grounded)
        {
            this._grounded = grounded;
            if (!grounded)
                this._jumpPosition = this._transform.position;
            // Start is sent once on leaving the ground and Done once on landing.
            this.SendJumpEvent(grounded ? EvntPlayerJump.PhaseType.Done : EvntPlayerJump.PhaseType.Start);
        }
    }

    /// <summary>
    /// Pushes the body along its heading toward the top speed, turned by the steering
    /// </summary>
    protected virtual void FixedUpdate()
    {
        if (this._rigidbody == null)
            return;
        // The full velocity magnitude, vertical and sideways motion included, updated even when
        // the car is not driven.
        this._speed = this._rigidbody.velocity.magnitude;
        if (this._vehicleData == null || !this._grounded)
            return;

        this._transform.Rotate(0.0f, this._steering * kTurnRate * Time.fixedDeltaTime, 0.0f);
        float forward = Vector3.Dot(this._rigidbody.velocity, this._transform.forward);
        // Example: forward 20, top speed 25, step 0.02 gives 20.6 this step.
        float target = Mathf.MoveTowards(forward, this.GetTopSpeed(), kAcceleration * Time.fixedDeltaTime);
        // Only the forward part is rebuilt: sideways slip is dropped each step, while vertical
        // speed is kept for falls and jumps.
        this._rigidbody.velocity = this._transform.forward * target + Vector3.up * this._rigidbody.velocity.y;
    }

    protected virtual void OnCollisionEnter(Collision collision)
    {
        Vector3 other = collision.rigidbody != null ? collision.rigidbody.velocity : Vector3.zero;
        // The other body's velocity minus this one's; a static object counts as zero, so hitting a
        // wall at (0,0,10) gives (0,0,-10).
        this.SendCrashEvent(collision.gameObject, other - (this._rigidbody != null ? this._rigidbody.velocity : Vector3.zero));
    }

    /// <summary>
    /// A floor the car drives onto slows it by its modifier
    /// </summary>
    protected virtual void OnTriggerEnter(Collider other)
    {
        // Added on each entry; leaving the trigger does not remove it.
        FloorEnvironments floor = other.GetComponent<FloorEnvironments>();
        if (floor != null)
            this.AddSpeedModifier(floor.Modifier);
    }

    protected virtual void OnDrawGizmos()
    {
    }

    protected abstract Common.ECitizenType GetVehicleType();

    protected virtual void UpdateSteering()
    {
    }

    protected virtual void ProcessReversing(bool reversing)
    {
        this._reversing = reversing;
    }

    /// <summary>
    /// The vehicle's speed at the start of a run
    /// </summary>
    public virtual void ApplyInitialVelocity()
    {
    }

    protected virtual void SendCrashEvent(GameObject target, Vector3 relative_velocity)
    {
    }

    protected virtual void SendJumpEvent(EvntPlayerJump.PhaseType phase)
    {
    }

#region Speed Modifiers
    /// <summary>
    /// A speed change: a top speed of that value or a ratio the top speed is multiplied by, and values added to it
    /// (FFSValue while the wheels are straight, SFSValue while they steer), until its time runs out (unless it is
    /// removed by hand)
    /// </summary>
    public void AddSpeedModifier(Common.VehicleModInfo mod)
    {
        // Each call adds another entry, so the same modifier added twice applies twice.
        this._speedModifiers.Add(new Common.VehicleModInfo(mod));
    }

    private void UpdateSpeedModifiers()
    {
        // Walks backwards so RemoveAt does not skip the entry after a removed one.
        for (int i = this._speedModifiers.Count - 1; i >= 0; --i)
        {
            Common.VehicleModInfo mod = this._speedModifiers[i];
            mod.TimeElapsed += Time.deltaTime;
            // Stored back at the same index so the list holds the increased time.
            this._speedModifiers[i] = mod;
            // Manual modifiers stay; others go on the first frame their time exceeds Duration.
            if (mod.DisappearType != Common.VehicleModInfo.EDisappearType.Manual && mod.TimeElapsed > mod.Duration)
                this._speedModifiers.RemoveAt(i);
        }
    }

    private float GetTopSpeed()
    {
        // Modifiers apply in the order added: a Value replaces the speed so far, a Ratio scales
        // it, and every flat bonus is summed apart. With max 30, Ratio 0.5 then Value 20 gives 20;
        // Value 20 then Ratio 0.5 gives 10; bonuses 2 and 3 with straight wheels make that 15.
        float speed = this._vehicleData.max_speed;
        float added = 0.0f;
        foreach (Common.VehicleModInfo mod in this._speedModifiers)
        {
            if (mod.SpeedType == Common.VehicleModInfo.ModificationType.Value)
                speed = mod.SpeedValue;
            else if (mod.SpeedType == Common.VehicleModInfo.ModificationType.Ratio)
                speed *= mod.SpeedValue;
            // Steering of exactly 0 picks FFSValue, any other value SFSValue.
            added += this._steering == 0.0f ? mod.FFSValue : mod.SFSValue;
        }
        return speed + added;
    }
#endregion

#region Damage
    /// <summary>
    /// Damaged looks below 30% of the maximum health, the original ones above
    /// </summary>
    protected void ProcessDamageGrade(int health)
    {
        // Integer form of health below 30% of the maximum: with maximum 100, health 29 gives 290 <
        // 300 (damaged), 30 gives 300 (original).
        if (health * 10 < this.MaxHealth * 3)
            this.ChangeToDamagedMaterial();
        else
            this.ResetToOriginalMeterials();
    }

    protected IEnumerator DamagedEffect()
    {
        // Shows the damaged look for 0.1 s, then settles on the look for the player's health as
        // GameManager holds it.
        this.ChangeToDamagedMaterial();
        yield return new WaitForSeconds(0.1f);
        this.ProcessDamageGrade(GameManager.Instance.PlayerHealth);
    }

    protected void DisableDamageEffects()
    {
        // Stopping by name reaches only runs started with the string form of StartCoroutine; a run
        // started from the IEnumerator goes on.
        this.StopCoroutine("DamagedEffect");
    }

    protected IEnumerator DeadEffect()
    {
        GameManager.Instance.CreateEffect(this._transform.position, "Explosion_5_01");
        yield return null;
    }

    /// <summary>
    /// The car is dead: it stops being driven and is thrown up
    /// </summary>
    protected void ProcessDestroy()
    {
        // The upward change of 10 in velocity is the same whatever the mass.
        this._alive = false;
        if (this._rigidbody != null)
            this._rigidbody.AddForce(Vector3.up * 10.0f, ForceMode.VelocityChange);
    }

    protected virtual void ChangeToDamagedMaterial()
    {
        // Every material slot of every renderer gets the one damaged material.
        this.SetMaterial(ResourceManager.Instance.VehicleDamagedMaterial);
    }

    protected void ChangeToDestroyMaterial()
    {
        this.SetMaterial(ResourceManager.Instance.VehicleDestroyedMaterial);
    }

    protected virtual void ResetToOriginalMeterials()
    {
        // Relies on _renderers being unchanged since Awake saved the arrays.
        for (int i = 0; i < this._renderers.Length; ++i)
            this._renderers[i].materials = this._originalMaterials[i];
    }

    private void SetMaterial(Material material)
    {
        foreach (Renderer r in this._renderers)
        {
            // The getter returns a new array, so it is filled and assigned back; editing it alone
            // would change nothing.
            Material[] materials = r.materials;
            for (int j = 0; j < materials.Length; ++j)
                materials[j] = material;
            r.materials = materials;
        }
    }
#endregion
}
