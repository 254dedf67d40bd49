/*
 * Drives the player's car on top of the shared vehicle base: it turns steering input into wheel
 * angles and watches each side for near misses. It also draws skid-mark strips, manages engine
 * sound, and tracks air jumps and long one-way steering. Events registered in Start and removed in
 * OnDestroy feed it steering, damage, health, weapon and drift data. Crashes and non-tick damage
 * add short-lived invincibility factors to a list. Once enough older factors pile up, a coroutine
 * moves the car to an open spot and makes it invincible for five seconds. Update and FixedUpdate
 * run only while the game is playing and the car is alive.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PlayerVehicleController : VehicleController {
    /// <summary>
    /// Latest steering input, set by EvntInputSteering and reset to 0 when input ends;
    /// UpdateSteering multiplies it by the speed-limited maximum angle.
    /// </summary>
    private float _inputSteerRatio;
    /// <summary>
    /// Object whose near miss last completed on this side; a new scan ignores it, so one pass by a
    /// car or block fires only once.
    /// </summary>
    private GameObject _prevLeftNearMissTarget;
    private GameObject _prevRightNearMissTarget;
    /// <summary>
    /// Object being tracked on this side right now; while set, scans check whether the pass is over
    /// instead of looking for new targets.
    /// </summary>
    private GameObject _leftNearMissTarget;
    private GameObject _rightNearMissTarget;
    /// <summary>
    /// Ray hit point saved when tracking started; ProcessNearMiss reports it as the event location.
    /// </summary>
    private Vector3 _leftNearMissPosition;
    private Vector3 _rightNearMissPosition;

    private SkiddingPhase[] _skiddingPhase;
    /// <summary>
    /// Holds the two trailing edge points of the last strip for each rear wheel, so the next strip
    /// starts exactly where the last one ended.
    /// </summary>
    private Vector3[,] _lastSkidMarkPosition;
    private float _skidMarkTimer;

    /// <summary>
    /// While true, UpdateAntiRollProcess pulls pitch and roll back to level; OnCollisionEnter sets
    /// it for 0.2 seconds after hitting a vehicle.
    /// </summary>
    private bool _antiRollProcess;
    private float _antiRollTimer;

    private float _jumpDistance;
    private float _jumpTimer;

    private bool _invincible;
    /// <summary>
    /// Recent crashes and hits that count toward invincibility; each entry ages in
    /// UpdateInvincibleFactors and drops out after 2 or 2.5 seconds.
    /// </summary>
    private List<InvincibleFactor> _invincibleFactors;

    private bool _checkAbusing;
    /// <summary>
    /// Sign of the last strong steering; a change of sign resets the one-way steering timer.
    /// </summary>
    private float _abuseSteering;
    private float _steeringAbusingTimer;

    private bool _playedEngineSound;
    private float _enginePitch;

    /// <summary>
    /// Near-miss sensing runs only at or above this speed; below it, all near-miss targets are
    /// dropped.
    /// </summary>
    private readonly float _kMinNearMissSpeed = 60f;
    /// <summary>
    /// Length of the side rays cast from near the front corners, both to find a target and to check
    /// it is still alongside.
    /// </summary>
    private readonly float _frontNearMissDistance = 2.5f;
    /// <summary>
    /// Length of the side rays cast from just behind the centre; the pass only counts once these
    /// rays hit nothing.
    /// </summary>
    private readonly float _backwardNearMissDistance = 10f;

    protected override void Awake() {
        base.Awake();

        // One phase and one pair of points per rear wheel: index 0 is the left wheel and 1 the
        // right, matching the calls in UpdateSkidMarks.
        _skiddingPhase = new SkiddingPhase[2];
        _lastSkidMarkPosition = new Vector3[2, 2]; // <-- 2개의 wheel * 2개의 좌표.
        _invincibleFactors = new List<InvincibleFactor>();
    }

    protected override void Start() {
        base.Start();

        _leftNearMissTarget = null;
        _rightNearMissTarget = null;

        // Steering-abuse checks start on; PauseAbuseCheck and ResumeAbuseCheck switch them off and
        // on.
        _checkAbusing = true;

        _playedEngineSound = false;
        // 0.5 matches the lowest pitch UpdateSounds targets, so the engine starts at its idle
        // pitch.
        _enginePitch = 0.5f;

        // Every listener added here must be removed in OnDestroy, or the manager keeps calling
        // into a destroyed car.
        EventManager.Instance.AddListener<EvntGameOver>(OnEvent);
        EventManager.Instance.AddListener<EvntHCAttackDamage>(OnEvent);
        EventManager.Instance.AddListener<EvntInputSteering>(OnEvent);
        EventManager.Instance.AddListener<EvntPlayerActivateBasicWeapon>(OnEvent);
        EventManager.Instance.AddListener<EvntPlayerUpdateHealth>(OnEvent);
        EventManager.Instance.AddListener<EvntVWDrift>(OnEvent);
    }

    void OnDestroy() {
        // The manager may already be gone when the scene unloads; in that case there is nothing to
        // unregister.
        if(EventManager.Instance != null) {
            EventManager.Instance.RemoveListener<EvntGameOver>(OnEvent);
            EventManager.Instance.RemoveListener<EvntHCAttackDamage>(OnEvent);
            EventManager.Instance.RemoveListener<EvntInputSteering>(OnEvent);
            EventManager.Instance.RemoveListener<EvntPlayerActivateBasicWeapon>(OnEvent);
            EventManager.Instance.RemoveListener<EvntPlayerUpdateHealth>(OnEvent);
            EventManager.Instance.RemoveListener<EvntVWDrift>(OnEvent);
        }
    }

    protected override void Update() {
        if(!GameManager.Instance.IsPlaying)
            return;
        if(!_alive)
            return;

        base.Update();

        // Runs only after base.Update, so these per-frame steps see the speed, grounded and
        // reversing state for this frame.
        UpdateInvincibleFactors();
        UpdateAntiRollProcess();
        UpdateSkidMarks();
        UpdateSounds();
        ProcessAirJump();
        UpdateSteeringAbusing();
    }

    protected override void FixedUpdate() {
        if(!GameManager.Instance.IsPlaying)
            return;
        if(!_alive)
            return;

        base.FixedUpdate();

        // Sensing runs on the physics step so its raycasts line up with the rigidbody's position.
        SensingNearMiss();
    }

    protected override void OnCollisionEnter(Collision collision) {
        base.OnCollisionEnter(collision);

        var target = collision.gameObject;
        if(target == null)
            return;

        // Hitting a vehicle or block drops the current near-miss targets, so a grazing contact
        // never completes as a near miss. The previous targets are kept.
        if(target.layer == LayerMask.NameToLayer("Vehicle") ||
            target.layer == LayerMask.NameToLayer("Block")) {
            if(_leftNearMissTarget != null)
                _leftNearMissTarget = null;
            if(_rightNearMissTarget != null)
                _rightNearMissTarget = null;
        }

        if(target.layer == LayerMask.NameToLayer("Vehicle")) {
            // For 0.2 seconds the car is levelled and its angular drag is raised to 10 to damp
            // spin from the hit; UpdateAntiRollProcess puts the data's drag back afterwards.
            _antiRollTimer = 0.2f;
            _antiRollProcess = true;

            if(_rigidbody != null) {
                _rigidbody.angularDrag = 10f;
            }
        }
    }

    protected override void OnDrawGizmos() {
        base.OnDrawGizmos();

        if(_transform != null) {
            float radius1 = 45f;
            float radius2 = radius1 + _speed * 0.15f;
            DebugUtility.DrawCircleGizmo(_transform.position, 1f, radius1, Color.green);
            DebugUtility.DrawCircleGizmo(_transform.position, 1f, radius2, Color.red);

            float distance = 60f + _speed * 0.64f;
            Vector3 center = new Vector3(_transform.position.x, 1f, _transform.position.z);
            Vector3 leftPos, rightPos;
            leftPos = center + Quaternion.AngleAxis(-25f, Vector3.up) * _transform.forward * distance;
            rightPos = center + Quaternion.AngleAxis(25f, Vector3.up) * _transform.forward * distance;
            // Both ends are pinned to height 1 so the lines lie flat whatever the car's pitch is.
            leftPos.y = rightPos.y = 1f;
            Gizmos.DrawLine(center, leftPos);
            Gizmos.DrawLine(center, rightPos);
        }
    }

    protected override Common.ECitizenType GetVehicleType() {
        return Common.ECitizenType.Player;
    }

    protected override void UpdateSteering() {
        if(_frontWheel == null)
            return;
        if(_vehicleData == null)
            return;

        // 스티어링(_steering) 최대각도는 주행 속도에 따라 감소하여 제한된다.
        float ratio = _speed / _vehicleData.max_speed;
        float steerAngle = Mathf.Lerp(_vehicleData.low_speed_steer_angle, _vehicleData.high_speed_steer_angle, ratio);
        _steering = _inputSteerRatio * steerAngle;

        if(_drifting) {
            // Drifting triples the angle and caps it at ±30 degrees: 8 becomes 24, while 12 would
            // be cut from 36 to 30.
            _steering = Mathf.Clamp(_steering * 3f, -30f, 30f);
        }

        // Only the front wheel colliders steer; the same angle is set on both.
        _frontWheel.ColliderLeft.steerAngle = _steering;
        _frontWheel.ColliderRight.steerAngle = _steering;
    }

    protected override void ProcessReversing(bool reversing) {
        base.ProcessReversing(reversing);

        // for PlayerHUD
        if(_reversing) {
            SendReversingEvent(EvntVehicleReversing.PhaseType.Start);
        } else {
            SendReversingEvent(EvntVehicleReversing.PhaseType.End);
        }
    }

    public override void ApplyInitialVelocity() {
        if(_rigidbody != null) {
            // VelocityChange ignores mass, so the car gains 30 units per second forward whatever
            // its weight.
            Vector3 force = _transform.forward * 30f;
            _rigidbody.AddForce(force, ForceMode.VelocityChange);
        }
    }

    private void SensingNearMiss() {
        // Below the minimum speed all four targets are cleared, so a pass that started at speed
        // and ends slowly never fires, and old targets can count again later.
        if(_speed < _kMinNearMissSpeed) {
            if(_prevLeftNearMissTarget != null)
                _prevLeftNearMissTarget = null;
            if(_prevRightNearMissTarget != null)
                _prevRightNearMissTarget = null;
            if(_leftNearMissTarget != null)
                _leftNearMissTarget = null;
            if(_rightNearMissTarget != null)
                _rightNearMissTarget = null;
            return;
        }

        RaycastHit hitInfo;
        int layerMask = LayerMask.GetMask("Vehicle", "Block");

        // Nothing tracked on the left yet: look for a new target beside the front-left corner.
        if(_leftNearMissTarget == null) {
            // left near miss sensing.
            Vector3 leftFrom = _transform.position;
            // The ray starts on the left side of the bounds, 80% of the half-length ahead of
            // centre, at the bounds' centre height, and points straight out to the left.
            leftFrom -= _transform.right * _bounds.extents.x;
            leftFrom += _transform.forward * (_bounds.extents.z * 0.8f);
            leftFrom.y = _bounds.center.y;
            if(Physics.Raycast(leftFrom, -_transform.right, out hitInfo, _frontNearMissDistance, layerMask)) {
                // Any hit becomes the target unless it is the object whose near miss just
                // completed on this side.
                if(_prevLeftNearMissTarget == null ||
                    (_prevLeftNearMissTarget != null && !_prevLeftNearMissTarget.Equals(hitInfo.collider.gameObject))) {
                    _leftNearMissTarget = hitInfo.collider.gameObject;
                    _leftNearMissPosition = hitInfo.point;
                }
            }
        } else {
            // check if near miss is completed.
            Vector3 leftFrom = _transform.position;
            leftFrom -= _transform.right * _bounds.extents.x;
            leftFrom += _transform.forward * (_bounds.extents.z * 0.8f);
            leftFrom.y = _bounds.center.y;
            // The pass is still going while the front ray hits the same object. Hitting a
            // different object, or nothing, moves on to the rear check.
            bool stillNearMissing = Physics.Raycast(leftFrom, -_transform.right, out hitInfo, _frontNearMissDistance, layerMask) &&
                _leftNearMissTarget == hitInfo.collider.gameObject;
            if(!stillNearMissing) {
                leftFrom = _transform.position;
                leftFrom -= _transform.right * _bounds.extents.x;
                // The rear ray starts 20% of the half-length behind centre and reaches 10 units.
                // Only when it hits nothing has the target fully fallen behind, and the near miss
                // counts.
                leftFrom -= _transform.forward * (_bounds.extents.z * 0.2f);
                leftFrom.y = _bounds.center.y;
                if(!Physics.Raycast(leftFrom, -_transform.right, out hitInfo, _backwardNearMissDistance, layerMask)) {
                    // Saved as the previous target before clearing, so the next scan will not
                    // track the same object again right away.
                    _prevLeftNearMissTarget = _leftNearMissTarget;
                    _leftNearMissTarget = null;

                    ProcessNearMiss(_leftNearMissPosition);
                }
            }
        }

        // The right side mirrors the left: same offsets, rays cast along +right.
        if(_rightNearMissTarget == null) {
            Vector3 rightFrom = _transform.position;
            rightFrom += _transform.right * _bounds.extents.x;
            rightFrom += _transform.forward * (_bounds.extents.z * 0.8f);
            rightFrom.y = _bounds.center.y;
            if(Physics.Raycast(rightFrom, _transform.right, out hitInfo, _frontNearMissDistance, layerMask)) {
                if(_prevRightNearMissTarget == null ||
                    (_prevRightNearMissTarget != null && !_prevRightNearMissTarget.Equals(hitInfo.collider.gameObject))) {
                    _rightNearMissTarget = hitInfo.collider.gameObject;
                    _rightNearMissPosition = hitInfo.point;
                }
            }
        } else {
            // check if near miss is completed.
            Vector3 rightFrom = _transform.position;
            rightFrom += _transform.right * _bounds.extents.x;
            rightFrom += _transform.forward * (_bounds.extents.z * 0.8f);
            rightFrom.y = _bounds.center.y;
            bool stillNearMissing = Physics.Raycast(rightFrom, _transform.right, out hitInfo, _frontNearMissDistance, layerMask) &&
                _rightNearMissTarget == hitInfo.collider.gameObject;
            if(!stillNearMissing) {
                rightFrom = _transform.position;
                rightFrom += _transform.right * _bounds.extents.x;
                rightFrom -= _transform.forward * (_bounds.extents.z * 0.2f);
                rightFrom.y = _bounds.center.y;
                // Nothing within 10 units behind the right side means the pass is done; the
                // position saved when tracking began is reported.
                if(!Physics.Raycast(rightFrom, _transform.right, out hitInfo, _backwardNearMissDistance, layerMask)) {
                    _prevRightNearMissTarget = _rightNearMissTarget;
                    _rightNearMissTarget = null;

                    ProcessNearMiss(_rightNearMissPosition);
                }
            }
        }
    }

    protected override void ChangeToDamagedMaterial() {
        // While invincible, the invincible material must stay on, so damage visuals are skipped.
        if(_invincible)
            return;

        base.ChangeToDamagedMaterial();
    }

    protected override void ResetToOriginalMeterials() {
        // This guard is why InvincibleRecoveryProcess clears _invincible before it calls this
        // method.
        if(_invincible)
            return;

        base.ResetToOriginalMeterials();
    }

    private void ChangeToInvincibleMaterial() {
        if(_renderers == null)
            return;

        for(int i = 0; i < _renderers.Length; ++i) {
            // Renderer.materials hands back a copy of the array, so each slot is replaced and the
            // whole array is set back on the renderer.
            var materials = _renderers[i].materials;
            for(int j = 0; j < materials.Length; ++j) {
                materials[j] = ResourceManager.Instance.VehicleInvincibleMaterial;
            }
            _renderers[i].materials = materials;
        }
    }

    /// <summary>
    /// 무적 조건을 만족시키는 요소가 있으면 제거합니다.
    /// </summary>
    private void UpdateInvincibleFactors() {
        // Skipped while invincible; InvincibleRecoveryProcess already cleared the list when
        // invincibility began.
        if(_invincible)
            return;
        if(_invincibleFactors == null || _invincibleFactors.Count <= 0)
            return;

        // Goes backwards so RemoveAt does not shift entries that have not been visited yet.
        for(int i = _invincibleFactors.Count - 1; i >= 0; --i) {
            InvincibleFactor factor = _invincibleFactors[i];
            factor.TimeElapsed += Time.deltaTime;
            // InvincibleFactor is a struct and the list indexer returns a copy, so the aged copy
            // has to be written back.
            _invincibleFactors[i] = factor;
            if(factor.FactorType == InvincibleFactor.Type.Collision) {
                // Collision factors last 2.5 seconds; damage factors last 2 seconds.
                if(factor.TimeElapsed > 2.5f) {
                    _invincibleFactors.RemoveAt(i);
                }
            } else if(factor.TimeElapsed > 2f) {
                _invincibleFactors.RemoveAt(i);
            }
        }
    }

    /// <summary>
    /// 무적 팩터에 추가하거나 무적 조건을 만족하면 무적 회복 프로세스를 수행합니다.
    /// </summary>
    private void AddInvincibleFactor(InvincibleFactor factor) {
        if(_invincibleFactors != null) {
            _invincibleFactors.Add(factor);
        }

        // A factor added here has TimeElapsed 0, which CheckInvincible skips, so only older
        // factors can trigger recovery on this call. Restarting by name stops any run already in
        // progress first.
        if(_alive && CheckInvincible()) {
            StopCoroutine("InvincibleRecoveryProcess");
            StartCoroutine("InvincibleRecoveryProcess");
        }
    }

    /// <summary>
    /// 이미 충돌 타입으로 존재하는지 아닌지 체크합니다.
    /// </summary>
    private bool IsExistCollisionInvincibleFactor(int instance_id) {
        if(_invincibleFactors == null || _invincibleFactors.Count <= 0)
            return false;

        // Used by SendCrashEvent so the same object counts as at most one collision factor while
        // its entry is alive.
        for(int i = 0; i < _invincibleFactors.Count; ++i) {
            InvincibleFactor factor = _invincibleFactors[i];
            if(factor.FactorType != InvincibleFactor.Type.Collision)
                continue;
            if(factor.InstanceID == instance_id) {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// 무적 팩터를 모두 클리어합니다.
    /// </summary>
    private void ClearInvincibleFactors() {
        if(_invincibleFactors != null)
            _invincibleFactors.Clear();
    }

    /// <summary>
    /// 조건을 만족시키면 무적이 됩니다.
    /// </summary>
    private bool CheckInvincible() {
        // No invincibility once the game is over.
        if(GameManager.Instance.GameOver)
            return false;

        if(_invincibleFactors == null || _invincibleFactors.Count <= 0)
            return false;

        int numCollisionFactor = 0;
        int numDamageFactor = 0;
        int sumDamageFactor = 0;

        for(int i = 0; i < _invincibleFactors.Count; ++i) {
            InvincibleFactor factor = _invincibleFactors[i];
            // Factors younger than 0.1 seconds are left out, so a hit does not count in the same
            // instant it is added.
            if(factor.TimeElapsed < 0.1f)
                continue;
            switch(factor.FactorType) {
            case InvincibleFactor.Type.Damage:
                ++numDamageFactor;
                sumDamageFactor += factor.Damage;
                break;
            case InvincibleFactor.Type.Collision:
                ++numCollisionFactor;
                break;
            }
        }

        int currPlayerHealth = GameManager.Instance.PlayerHealth;

        // Above 30 health, recovery needs either three collisions plus any damage, or two
        // collisions with 30 or more total damage. At 30 or below, two collisions with 20 or more
        // damage are enough. For example, two crashes plus hits of 12 and 9 (sum 21) trigger only
        // at low health.
        if(currPlayerHealth > 30) {
            if(numCollisionFactor >= 3 && numDamageFactor >= 1) {
                return true;
            }
            if(numCollisionFactor >= 2 && sumDamageFactor >= 30) {
                return true;
            }
        } else {
            if(numCollisionFactor > 1 && sumDamageFactor >= 20) {
                return true;
            }
        }

        return false;
    }

    private IEnumerator InvincibleRecoveryProcess() {
        // Started and stopped by name through AddInvincibleFactor; StopAllCoroutines in the death
        // handler also ends it.
        if(_transform == null)
            yield break;

        // Cleared first, so factors left from before cannot trigger recovery again straight away.
        ClearInvincibleFactors();

        _invincible = true;
        SendInvincibleEvent();
        ChangeToInvincibleMaterial();

        // Resets the reversing timers and forces reversing off, so the car does not start
        // reversing at its new spot.
        _reversingCoolTimer = 1f;
        _reversingTimer = 0f;
        ProcessReversing(false);

        // if current transform is rotated, need to recovery it.
        Vector3 localEulerAngle = _transform.localEulerAngles;
        // Only yaw is kept; pitch and roll are zeroed so a flipped or tilted car stands upright.
        // Its velocity is also zeroed before it is moved.
        localEulerAngle.x = 0f;
        localEulerAngle.z = 0f;
        _transform.localEulerAngles = localEulerAngle;
        if(_rigidbody != null) {
            _rigidbody.angularVelocity = Vector3.zero;
            _rigidbody.velocity = Vector3.zero;
        }

        // find the empty spot and stand on it.
        float searchRadius = 20f;
        int lm = LayerMask.GetMask("Block");
        
        bool foundLocation = false;
        int searchCounter = 1;
        Vector3 spawnLocation = Vector3.zero;

        // Tries random directions around the car, up to 49 attempts. The first 4 are at radius 20,
        // then each group of 5 is 5 farther out, ending at 65. If no spot is empty, the car stays
        // where it is.
        while(!foundLocation && searchCounter < 50) {
            float rnd = Random.Range(0f, 360f);
            Vector3 dir = Quaternion.AngleAxis(rnd, Vector3.up) * _transform.forward * searchRadius;

            spawnLocation = _transform.position + dir;
            // Emptiness is tested at height 2.5. When a floor is found, the car is placed 2 units
            // above it.
            spawnLocation.y = 2.5f;

            if(GameLogicUtility.IsEmptyArea(spawnLocation, 10, lm)) {
                foundLocation = true;
            }

            ++searchCounter;
            if(searchCounter % 5 == 0) {
                searchRadius = searchRadius + 5f;
            }
        }

        if(foundLocation) {
            float gy = 0f;
            if(SceneUtility.CheckFloor(spawnLocation, out gy)) {
                spawnLocation.y = gy + 2f;
            }
            _transform.position = spawnLocation;
        }

        int lp = LayerMask.NameToLayer("Player");
        int lv = LayerMask.NameToLayer("Vehicle");
        // This turns off collisions between the whole Player and Vehicle layers for 5 seconds, not
        // only for this car, and then turns them back on.
        Physics.IgnoreLayerCollision(lp, lv);

        yield return new WaitForSeconds(5f);

        Physics.IgnoreLayerCollision(lp, lv, false);

        // Set false before ResetToOriginalMeterials, because that override returns early while
        // invincible.
        _invincible = false;
        SendInvincibleEvent();
        ResetToOriginalMeterials();
    }

    private void UpdateAntiRollProcess() {
        if(!_antiRollProcess)
            return;

        _antiRollTimer -= Time.deltaTime;

        if(_transform != null) {
            // Moves pitch and roll toward 0 at up to 180 degrees per second; yaw is left alone.
            Vector3 directEuler = MathUtility.AdjustRotation(_transform.localEulerAngles);
            directEuler.x = Mathf.MoveTowards(directEuler.x, 0f, 180f * Time.deltaTime);
            directEuler.z = Mathf.MoveTowards(directEuler.z, 0f, 180f * Time.deltaTime);
            _transform.localEulerAngles = directEuler;
        }

        // When the timer runs out, angular drag goes back to the data's value, undoing the 10 set
        // in OnCollisionEnter.
        if(_antiRollTimer < 0f) {
            _antiRollTimer = 0f;
            _antiRollProcess = false;
            if(_rigidbody != null && _vehicleData != null) {
                _rigidbody.angularDrag = _vehicleData.angular_drag;
            }
        }
    }

    private void UpdateSkidMarks() {
        // No marks are laid while reversing, and the skid phases are left as they were.
        if(_reversing)
            return;
        _skidMarkTimer += Time.deltaTime;
        // Every 0.05 seconds each rear wheel adds one quad from its last strip end to its current
        // contact point, so the marks build up as a chain of quads.
        if(_skidMarkTimer > 0.05f) {
            _skidMarkTimer = 0f;
            DrawSkidMark(0, _rearWheel.TransformLeft, _rearWheel.ColliderLeft);
            DrawSkidMark(1, _rearWheel.TransformRight, _rearWheel.ColliderRight);
        }
    }

    private void DrawSkidMark(int index, Transform wheel_transform, WheelCollider wheel_collider) {
        int quality = QualitySettings.GetQualityLevel();
        // Quality level 0 turns skid marks off completely.
        if(quality <= 0)
            return;

        WheelHit wheelHit;
        if(!wheel_collider.GetGroundHit(out wheelHit)) {
            // Leaving the ground resets the phase, so the next touchdown starts a new strip
            // instead of joining onto the old one.
            _skiddingPhase[index] = SkiddingPhase.None;
            return;
        }
        if(_skiddingPhase[index] == SkiddingPhase.None) {
            _skiddingPhase[index] = SkiddingPhase.Start;
        }
        
        float skidWidth = 0.2f;
        float skidHeight = 0.03f;
        Vector3 skidPos1 = new Vector3(skidWidth, skidHeight, 0f);
        Vector3 skidPos2 = new Vector3(-skidWidth, skidHeight, 0f);
        Vector3 skidPos3 = new Vector3(-skidWidth, skidHeight, 0f);
        Vector3 skidPos4 = new Vector3(skidWidth, skidHeight, 0f);
        Vector3[] meshVertices = new Vector3[4];
        // Start builds a zero-width quad across the wheel, which only records the two edge points.
        // InProgress joins those saved points to the current edge, so each strip continues the
        // last one without a gap.
        switch(_skiddingPhase[index]) {
            case SkiddingPhase.Start:
                meshVertices[0] = wheelHit.point + wheel_transform.rotation * skidPos1;
                meshVertices[1] = wheelHit.point + wheel_transform.rotation * skidPos2;
                meshVertices[2] = wheelHit.point + wheel_transform.rotation * skidPos3;
                meshVertices[3] = wheelHit.point + wheel_transform.rotation * skidPos4;
                _skiddingPhase[index] = SkiddingPhase.InProgress;
                break;
            case SkiddingPhase.InProgress:
                // Saved point 1 is the last +width edge and point 0 the -width edge, so they fill
                // slots 0 and 1 in the same order Start uses.
                meshVertices[0] = _lastSkidMarkPosition[index, 1];
                meshVertices[1] = _lastSkidMarkPosition[index, 0];
                meshVertices[2] = wheelHit.point + wheel_transform.rotation * skidPos3;
                meshVertices[3] = wheelHit.point + wheel_transform.rotation * skidPos4;
                break;
            default:
                return;
        }

        Vector2[] uv = new Vector2[4];
        // U runs across the strip and V along it, from the old edge (v = 0) to the new edge (v =
        // 1).
        uv[0] = new Vector2(1f, 0f);
        uv[1] = new Vector2(0f, 0f);
        uv[2] = new Vector2(0f, 1f);
        uv[3] = new Vector2(1f, 1f);
        Mesh mesh = new Mesh();
        mesh.vertices = meshVertices;
        mesh.triangles = new int[] { 0, 1, 2, 2, 3, 0 };
        mesh.RecalculateNormals();
        mesh.uv = uv;

        GameObject go = ObjectPoolManager.Instance.GetGameObject("Skid_Mark");
        if(go == null)
            return;

        var entry = go.GetComponent<ObjectPoolEntry>();
        var meshFilter = go.GetComponent<MeshFilter>();
        var meshRenderer = go.GetComponent<MeshRenderer>();
        var timer = go.GetComponent<DestroyTimer>();

        // The vertices are computed in world coordinates and are not made relative to this object.
        go.transform.position = new Vector3(0f, 0.5f, 0f);
        if(timer != null) {
            // Quality 1 keeps marks for 0.4 seconds and quality 2 for 0.8; any other level keeps
            // the timer's current duration.
            switch(quality) {
                case 1:
                    timer.AliveDuration = 0.4f;
                    break;
                case 2:
                    timer.AliveDuration = 0.8f;
                    break;
            }
        }
        if(meshFilter != null) {
            // The strip this pooled mark showed before is freed, else every reuse leaks a mesh.
            Destroy(meshFilter.mesh);
            meshFilter.mesh = mesh;
        }
        if(meshRenderer != null) {
            meshRenderer.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
            meshRenderer.lightProbeUsage = UnityEngine.Rendering.LightProbeUsage.Off;
            meshRenderer.receiveShadows = false;
            meshRenderer.material = ResourceManager.Instance.GetSkidMarkMaterial(VehicleData.skid_mark);
        }

        if(entry != null) {
            entry.OnUsed(GameManager.Instance.ParentEffects);
        }

        // save last skid mark points.
        _lastSkidMarkPosition[index, 0] = meshVertices[2];
        _lastSkidMarkPosition[index, 1] = meshVertices[3];
    }

    private void UpdateSounds() {
        if(VehicleData == null)
            return;
        
        // Start and stop use different speeds: the loop starts above 40 and stops below 30, so
        // speeds in between do not toggle it on and off.
        if(!_playedEngineSound) {
            if(_speed > 40f) {
                string sound_name = VehicleData.engine_sound;
                var soundResult = DarkTonic.MasterAudio.MasterAudio.PlaySound3DFollowTransform("Ingame_Engine", _transform, 1f,
                    null, 0f, sound_name);
                if(soundResult != null && soundResult.SoundPlayed) {
                    _playedEngineSound = true;
                    _enginePitch = 0.5f;
                }
            }
        } else {
            if(_speed < 30f) {
                _playedEngineSound = false;
                _enginePitch = 0.5f;
                DarkTonic.MasterAudio.MasterAudio.StopAllOfSound("Ingame_Engine");
            }

            // Target pitch goes from 0.5 when stopped to 1.5 at speed 150 and above; at 75 it is
            // 1.0. The actual pitch moves toward it by at most 1.5 per second.
            float s_ratio = 0.5f + Mathf.Clamp(_speed / 150f, 0f, 1f);
            _enginePitch = Mathf.MoveTowards(_enginePitch, s_ratio, 1.5f * Time.deltaTime);
            DarkTonic.MasterAudio.MasterAudio.ChangeVariationPitch("Ingame_Engine", false, VehicleData.engine_sound, _enginePitch);
        }
    }

    private void ProcessNearMiss(Vector3 position) {
        var e = EventManager.Instance.GetEvent<EvntVehicleNearMiss>();
        if(e == null)
            return;

        e.Location = position;
        EventManager.Instance.QueueEvent(e);
    }

    /// <summary>
    /// 충돌 없이 허공에 체공하는 시간, 물리적 거리를 산출합니다.
    /// </summary>
    private void ProcessAirJump() {
        // On the ground, distance and time reset to zero.
        if(_grounded || _transform == null) {
            _jumpDistance = 0f;
            _jumpTimer = 0f;
            return;
        }
        // Straight-line distance from _jumpPosition, not path length, is sent in each frame's
        // InProgress jump event.
        _jumpDistance = Vector3.Distance(_transform.position, _jumpPosition);
        _jumpTimer += Time.deltaTime;
        SendJumpProgressEvent();
    }

    public void PauseAbuseCheck() {
        _checkAbusing = false;
    }

    public void ResumeAbuseCheck() {
        _checkAbusing = true;
        // Resuming starts the 12-second count over, so steering during the pause is not counted.
        _steeringAbusingTimer = 0f;
    }

    private void UpdateSteeringAbusing() {
        if(!_checkAbusing)
            return;

        // Weak steering, under 5 degrees, neither adds time nor resets the timer.
        if(Mathf.Abs(_steering) < 5f)
            return;

        // A product below zero means the steering changed direction. The product is zero at the
        // very start, so the first strong steer just starts counting.
        if(_abuseSteering * _steering < 0f) {
            // if then switch the direction of the steering, restart from the beginning.
            _abuseSteering = _steering;
            _steeringAbusingTimer = 0f;
            return;
        }

        _abuseSteering = _steering;
        _steeringAbusingTimer += Time.deltaTime;

        // Twelve seconds of strong one-way steering applies a 3-second timed modifier of -10 to
        // both FFS and SFS, then the count starts again.
        if(_steeringAbusingTimer > 12f) {
            _steeringAbusingTimer = 0f;
            var speedMod = new Common.VehicleModInfo();
            speedMod.DisappearType = Common.VehicleModInfo.EDisappearType.Time;
            speedMod.Duration = 3f;
            speedMod.FFSValue = -10f;
            speedMod.SFSValue = -10f;
            AddSpeedModifier(speedMod);
        }
    }

    protected override void SendCrashEvent(GameObject target, Vector3 relative_velocity) {
        // Each distinct target adds one collision factor, tracked by instance id, unless an entry
        // for it is still in the list.
        if(target != null && !IsExistCollisionInvincibleFactor(target.GetInstanceID())) {
            var factor = new InvincibleFactor(InvincibleFactor.Type.Collision);
            factor.InstanceID = target.GetInstanceID();
            AddInvincibleFactor(factor);
        }

        var e = EventManager.Instance.GetEvent<EvntVehicleCrash>();
        if(e == null)
            return;

        e.Vehicle = gameObject;
        e.Target = target;
        e.Speed = _speed;
        e.Mass = Mass;
        e.RelativeVelocity = relative_velocity;
        EventManager.Instance.QueueEvent(e);
    }

    protected override void SendJumpEvent(EvntPlayerJump.PhaseType phase) {
        var e = EventManager.Instance.GetEvent<EvntPlayerJump>();
        if(e == null)
            return;

        e.Phase = phase;
        // Landing or take-off events carry the last values ProcessAirJump computed.
        e.Duration = _jumpTimer;
        e.Distance = _jumpDistance;
        EventManager.Instance.QueueEvent(e);
    }

    private void SendInvincibleEvent() {
        var e = EventManager.Instance.GetEvent<EvntPlayerInvincible>();
        if(e == null)
            return;

        e.Invincible = _invincible;
        EventManager.Instance.QueueEvent(e);
    }

    private void SendJumpProgressEvent() {
        var e = EventManager.Instance.GetEvent<EvntPlayerJump>();
        if(e == null)
            return;

        e.Phase = EvntPlayerJump.PhaseType.InProgress;
        e.Duration = _jumpTimer;
        e.Distance = _jumpDistance;
        EventManager.Instance.QueueEvent(e);
    }

    private void SendReversingEvent(EvntVehicleReversing.PhaseType phase) {
        var e = EventManager.Instance.GetEvent<EvntVehicleReversing>();
        if(e == null)
            return;

        e.Phase = phase;
        EventManager.Instance.QueueEvent(e);
    }

    private void OnEvent(EvntGameOver e) {
        _playedEngineSound = false;
        DarkTonic.MasterAudio.MasterAudio.StopAllOfSound("Ingame_Engine");
    }

    private void OnEvent(EvntHCAttackDamage e) {
        if(e.UseForce && _rigidbody != null) {
            _rigidbody.AddForceAtPosition(e.Force, e.ForcePosition, ForceMode.VelocityChange);
        }
    }

    private void OnEvent(EvntInputSteering e) {
        switch(e.Phase) {
            // Start carries no ratio and is ignored; the ratio is applied on InProgress and reset
            // to 0 on End.
            case EvntInputSteering.PhaseType.Start:
                break;
            case EvntInputSteering.PhaseType.InProgress:
                _inputSteerRatio = e.SteerRatio;
                break;
            case EvntInputSteering.PhaseType.End:
                _inputSteerRatio = 0f;
                break;
        }
    }

    private void OnEvent(EvntPlayerActivateBasicWeapon e) {
        if(!e.Success)
            return;

        var speedMod = new Common.VehicleModInfo();
        // Ratio type, so SpeedModifier scales speed for the weapon's duration; failed activations
        // change nothing.
        speedMod.SpeedType = Common.VehicleModInfo.ModificationType.Ratio;
        speedMod.Duration = e.Duration;
        speedMod.SpeedValue = e.SpeedModifier;
        AddSpeedModifier(speedMod);
    }

    private void OnEvent(EvntPlayerUpdateHealth e) {
        if(e.Health <= 0) {
            // Death stops every coroutine, including any invincibility recovery and damage flash,
            // before the death effects start.
            StopAllCoroutines();
            StartCoroutine(DeadEffect());

            // destroy hierarchy.
            ProcessDestroy();

            DisableDamageEffects();

            ChangeToDestroyMaterial();

            if(_transform != null)
                DarkTonic.MasterAudio.MasterAudio.PlaySound3DAtVector3AndForget("Ingame_Car_Explode", _transform.position);
        } else {
            // Only a drop in health flashes damage. Non-tick damage adds a damage factor of the
            // positive amount lost: a Variation of -15 gives Damage 15.
            if(e.Variation < 0) {
                StopCoroutine("DamagedEffect");
                StartCoroutine("DamagedEffect");
                if(!GameLogicUtility.IsTickDamageType(e.HealthType)) {
                    var factor = new InvincibleFactor(InvincibleFactor.Type.Damage, -e.Variation);
                    AddInvincibleFactor(factor);
                }
            }
            ProcessDamageGrade(e.Health);
        }
    }

    private void OnEvent(EvntVWDrift e) {
        // Turns drifting on and resets drift state, so the skill's duration starts fresh even if a
        // drift was in progress.
        _enableDrift = true;
        _drifting = false;
        _driftStartSteer = 0f;
        _driftTimeElapsed = 0f;
        _driftSkillTimer = e.Duration;
    }

    private enum SkiddingPhase {
        None,
        Start,
        InProgress,
    }

    /// <summary>
    /// A value type: changes to an item taken from the list must be written back into the list.
    /// </summary>
    private struct InvincibleFactor {
        public enum Type { Damage, Collision, }

        public Type FactorType;
        public int Damage;
        /// <summary>
        /// Set only for Collision factors; Damage factors keep 0.
        /// </summary>
        public int InstanceID; // for unique the instance.
        public float TimeElapsed;

        public InvincibleFactor(Type type, int damage) {
            FactorType = type;
            Damage = damage;
            InstanceID = 0;
            TimeElapsed = 0f;
        }

        public InvincibleFactor(Type type) {
            FactorType = type;
            Damage = 0;
            InstanceID = 0;
            TimeElapsed = 0f;
        }
    }
}
