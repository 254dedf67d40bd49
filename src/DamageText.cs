/*
 * A floating damage number taken from the pool. On use it picks a horizontal direction within 55
 * degrees of Direction, sets colour and font size from DamageType, prints Damage and starts to
 * grow. Each frame it moves straight sideways and along a gravity arc in height, faces the game
 * camera, shrinks and fades once the display time ends, and returns itself to the pool when it
 * drops below world y = 0. DamageType, Damage, Direction and VerticalSpeed must be set before
 * OnUsed, which reads them.
 */
using System;
using System.Collections;
using UnityEngine;
using TMPro;

public class DamageText : ObjectPoolEntry
{
    [HideInInspector]
    public Common.HealthType    DamageType;

    [HideInInspector]
    public int                  Damage;

    [HideInInspector]
    public Vector3              Direction;

    [HideInInspector]
    public float                HorizontalSpeed;

    [HideInInspector]
    public float                VerticalSpeed;


    private TextMeshPro         _text;
    private float               _timeElapsed;
    private float               _currentScale;
    private bool                _down;
    private Vector3             _initialPosition;
    private Vector3             _flyingDirection;
    private float               _displayDuration;

    /// <summary>
    /// Gravity in units per second squared, used by the arc and by both duration formulas.
    /// </summary>
    private readonly float      _kGravity  = 20.0f;
    private readonly float      _kMinRandomAngle = -55f;
    private readonly float      _kMaxRandomAngle = 55f;
    

    protected override void Awake()
    {
        base.Awake();

        _text = GetComponentInChildren<TextMeshPro>();
    }

    private void Update()
    {
        _timeElapsed += Time.deltaTime;
        UpdatePosition();
        LookCamera();
        CheckScaleDown();
        CheckDestruction();
    }

    public override void OnUsed(Transform parent)
    {
        base.OnUsed(parent);

        _timeElapsed = 0f;

        // 초기 값 설정
        _currentScale = 1f;
        _down = false;
        // Height is measured from this start height; sideways motion builds up on the live
        // position.
        _initialPosition = _transform.position;
        _flyingDirection = CalculateFlyingDirection();
        _displayDuration = CalculateDisplayDuration();

        if (_text != null)
        {
            _text.color = GetTextColor();
            _text.fontSize = GetFontSize();
            _text.SetText(Damage.ToString());
        }

        // Grows from scale 0.5 to 2.3; CheckScaleDown cuts this short if the display time ends
        // first.
        StartCoroutine(ScaleUpEffect());
    }

    /// <summary>
    /// y축은 포물선, x,z축은 직선운동을 한다.
    /// ● y축 이동 = 초기 속도 * 경과시간 - (중력 * 시간^2 * 0.5)
    /// ● x,z축 이동 = 초기 방향 * (초기 속도 * 경과시간) 
    /// </summary>
    private void UpdatePosition()
    {
        Vector3 horizontal = _flyingDirection * (HorizontalSpeed * Time.deltaTime);
        Vector3 position = _transform.position + horizontal;

        float rise = VerticalSpeed * _timeElapsed;
        float fall = _kGravity * 0.5f * _timeElapsed * _timeElapsed;
        // Height is recomputed from elapsed time, not summed step by step, so frame rate does not
        // change the arc. With VerticalSpeed 10, after 0.5 s it is 10*0.5 - 20*0.5*0.25 = 2.5
        // above the start.
        position.y = rise - fall + _initialPosition.y;

        _transform.position = position;
    }

    private void LookCamera()
    {
        GameObject camera = CoreManager.Instance.GameCameraObject;
        if (camera == null)
        {
            return;
        }

        _transform.rotation = camera.transform.rotation;
    }

    private Vector3 CalculateFlyingDirection()
    {
        float angle = UnityEngine.Random.Range(_kMinRandomAngle, _kMaxRandomAngle);
        Quaternion rotator = Quaternion.AngleAxis(angle, Vector3.up);
        // Only the yaw changes. Any vertical part of Direction has no effect on height, because
        // UpdatePosition overwrites y; a zero Direction gives no sideways motion.
        return rotator * Direction.normalized;
    }

    private float CalculateDisplayDuration()
    {
        // Time to the peak of the arc (VerticalSpeed / gravity) plus a hold that depends on type.
        // VerticalSpeed 10 gives 0.5 + 0.2 = 0.7 s for plain damage.
        return Mathf.Max(0f, VerticalSpeed / _kGravity + GetHighestBufferTime());
    }

    private float CalculateExtinctionDuration()
    {
        float half = VerticalSpeed / _kGravity;
        float total = half * 2f;
        // The rest of the full arc plus 0.1 s. With the numbers above, 1.0 - 0.7 + 0.1 = 0.4 s, so
        // the fade ends just after the text comes back to its start height.
        return Mathf.Max(0f, total - _displayDuration + 0.1f);
    }

    private void CheckDestruction()
    {
        if (_transform == null)
        {
            return;
        }

        // The only exit. Text spawned below y = 0 returns to the pool on its first frame.
        if (_transform.position.y < 0f)
        {
            ObjectPoolManager.Instance.ReturnGameObject(gameObject);
        }
    }

    private void CheckScaleDown()
    {
        if (_down)
        {
            return;
        }

        if (_timeElapsed > _displayDuration)
        {
            _down = true;

            // Stops the grow coroutine so the two scale effects never write localScale at the same
            // time.
            StopAllCoroutines();
            StartCoroutine(ScaleDownEffect());
        }
    }

    private IEnumerator ScaleUpEffect()
    {
        if (_transform == null)
        {
            yield break;
        }

        float start = 0.5f;
        float end = 2.3f;
        float duration = GetExpandDuration();        // 커지는 시간

        float ratio = 0f;
        while (ratio < 1f)
        {
            //투명도를 보간하면 천천히 진해졌다가 연해지는 현상이 있다. 
            //그래서 글씨크기만 보간함(투명도는 보간하지 말자)

            ratio += Time.deltaTime * (1f / duration);
            _currentScale = Mathf.Lerp(start, end, ratio);
            _transform.localScale = Vector3.one * _currentScale;

            yield return null;
        }

        _currentScale = end;
        _transform.localScale = Vector3.one * _currentScale;
    }

    private IEnumerator ScaleDownEffect()
    {
        if (_transform == null)
        {
            yield break;
        }

        if (_text == null)
        {
            yield break;
        }

        Color color = _text.color;

        float end = 1.0f;
        float duration = CalculateExtinctionDuration();        // 사라지는 시간

        float ratio = 0f;
        while (ratio < 1f)
        {
            ratio += Time.deltaTime * (1f / duration);
            // Lerps from the current scale, not from a fixed start, so each frame closes a growing
            // share of the remaining gap to 1.
            _currentScale = Mathf.Lerp(_currentScale, end, ratio);
            _transform.localScale = Vector3.one * _currentScale;

            float alpha = Mathf.Lerp(1f, 0f, ratio);
            _text.color = new Color(color.r, color.g, color.b, alpha);

            yield return null;
        }

        _currentScale = end;
        _transform.localScale = Vector3.one * _currentScale;
    }

    private float GetExpandDuration()
    {
        switch (DamageType)
        {
            case Common.HealthType.Damage_Explosion:
                return 0.39f;

            case Common.HealthType.Damage_Poison:
            case Common.HealthType.Damage_Flame:
                return 0.25f;

            default:
                return 0.35f;
        }
    }

    /// <summary>
    /// Extra seconds the text stays up after the peak of the arc before it starts to fade.
    /// </summary>
    private float GetHighestBufferTime()
    {
        switch (DamageType)
        {
            case Common.HealthType.Damage_Explosion:
                return 0.3f;

            case Common.HealthType.Damage_Poison:
            case Common.HealthType.Damage_Flame:
                return 0.3f;

            default:
                return 0.2f;
        }
    }

    private Color GetTextColor()
    {
        switch (DamageType)
        {
            case Common.HealthType.Damage_Explosion:
                return new Color32(255, 197, 71, 255);

            case Common.HealthType.Damage_Flame:
                return new Color32(251, 41, 41, 255);

            case Common.HealthType.Damage_Poison:
                return new Color32(179, 71, 236, 255);

            default:
                return Color.white;
        }
    }

    private float GetFontSize()
    {
        switch (DamageType)
        {
            case Common.HealthType.Damage_Explosion:
                return 18.0f;

            case Common.HealthType.Damage_Poison:
            case Common.HealthType.Damage_Flame:
                return 12.0f;

            default:
                return 12.0f;
        }
    }
}
