/*
 * Shows a pooled floating number over a world object on the 3D canvas when health changes, then
 * returns itself to the pool. The caller sets Owner, HealthType and Variation before OnUsed runs.
 * OnUsed sets the text, then picks an animation: a positive Variation pops up and slides upward,
 * while zero or negative runs the pop-up alongside a sideways arc. Each frame the position is
 * rebuilt by projecting Owner onto the canvas, so the number follows a moving owner.
 */
using System.Collections;
using System.Text;
using TMPro;
using UnityEngine;

public class InGameFloatingHealth : ObjectPoolEntry
{
    [HideInInspector] public GameObject Owner;
    [HideInInspector] public Common.HealthType HealthType;
    [HideInInspector] public int Variation;

    RectTransform _rttr;
    RectTransform _rttrCanvas3D;
    TextMeshProUGUI _text;

    /// <summary>
    /// Lifts the number 20 units above the owner's projected point when positioning uses the
    /// offset.
    /// </summary>
    Vector2 _offset = new Vector2(0f, 20f);
    float _moveDistance = 40f;
    float _startScale = .5f;
    float _expandScale = 1.4f;
    float _expandDuration = .17f;
    float _contractScale = 1f;
    float _contractDuration = .1f;

    protected override void Awake()
    {
        base.Awake();

        _rttr = this.transform as RectTransform;
        _rttrCanvas3D = UIManager.Instance.RttrCanvas3D;

        Transform textTr = transform.Find("Text");
        if (textTr != null)
        {
            _text = textTr.GetComponent<TextMeshProUGUI>();
        }
    }

    public override void OnUsed(Transform parent)
    {
        base.OnUsed(parent);

        UpdateText();

        // Stops any animation left from this pooled object's previous use, so it does not keep
        // moving the number.
        StopAllCoroutines();
        if (Variation > 0)
        {
            // 체력 회복
            StartCoroutine(HealthProcess());
        }
        else
        {
            // 데미지
            StartCoroutine(DamageProcess());
        }
    }

    void UpdateText()
    {
        if (_text == null)
        {
            return;
        }

        StringBuilder sb = ResourceManager.Instance.StringBuilder;
        if (sb == null)
        {
            return;
        }

        // The builder is shared through ResourceManager, so it is emptied first. Positive values
        // get an explicit plus, so 25 becomes "+25". Negatives keep their own minus, so -12 prints
        // "-12", and zero prints "0".
        sb.Length = 0;
        if (Variation > 0)
        {
            // 체력 회복
            sb.AppendFormat("+{0}", Variation);
        }
        else
        {
            // 데미지
            sb.AppendFormat("{0}", Variation);
        }
        _text.SetText(sb.ToString());
        _text.color = GetTextColor();
    }

    IEnumerator HealthProcess()
    {
        yield return StartCoroutine(PopUpProcess());
        yield return StartCoroutine(SlideProcess());

        ObjectPoolManager.Instance.ReturnGameObject(this.gameObject);
    }

    IEnumerator DamageProcess()
    {
        // The pop-up is started without waiting for it, so it scales the number while the arc
        // below moves it.
        StartCoroutine(PopUpProcess());

        if (_rttr == null)
        {
            yield break;
        }

        // Drift speed is 40 to 80 units per second, and the integer Random.Range(0, 2) picks left
        // or right with even odds.
        float hspeed = Random.Range(40f, 80f);
        hspeed *= Random.Range(0, 2) == 0 ? 1f : -1f;
        float timeElapsed = 0f;
        float duration = .7f;
        float x = 0f;
        Vector2 arc = Vector2.zero;

        while (timeElapsed < duration)
        {
            timeElapsed += Time.deltaTime;
            float ratio = Mathf.Clamp01(timeElapsed / duration);
            // The height is sin(ratio × 200°) × 30. It peaks at 30 near ratio 0.45 and ends about
            // 10 units below the start, since sin 200° is about -0.34.
            float angrad = ratio * 200f * Mathf.Deg2Rad;

            // The position is re-anchored to the owner every frame, so x must hold the total
            // drift, not a per-frame step. Without an owner the last frame's arc is taken off
            // instead.
            if (!CalculatePosition(false))
            {
                _rttr.anchoredPosition -= arc;
            }
            x += hspeed * Time.deltaTime;
            arc = new Vector2(x, Mathf.Sin(angrad) * 30f);
            _rttr.anchoredPosition += arc;

            yield return null;
        }

        ObjectPoolManager.Instance.ReturnGameObject(this.gameObject);
    }

    IEnumerator PopUpProcess()
    {
        if (_rttr == null)
        {
            yield break;
        }

        float ratio = 0f;

        while (ratio < 1f)
        {
            // Scale grows from 0.5 to 1.4 over 0.17 s, then shrinks to 1.0 over 0.1 s. Mathf.Lerp
            // clamps an overshooting ratio, and the snap after each loop makes the scale land
            // exactly on its target.
            ratio += Time.deltaTime * (1f / _expandDuration);
            float scale = Mathf.Lerp(_startScale, _expandScale, ratio);
            _rttr.localScale = Vector3.one * scale;

            CalculatePosition(true);

            yield return null;
        }

        _rttr.localScale = Vector3.one * _expandScale;

        ratio = 0f;
        while (ratio < 1f)
        {
            ratio += Time.deltaTime * (1f / _contractDuration);
            float scale = Mathf.Lerp(_expandScale, _contractScale, ratio);
            _rttr.localScale = Vector3.one * scale;

            CalculatePosition(true);

            yield return null;
        }

        _rttr.localScale = Vector3.one * _contractScale;
    }

    IEnumerator SlideProcess()
    {
        if (_rttr == null)
        {
            yield break;
        }

        float deceleration = 0f;            // 감소 상수
        float moveDistance = 0f;            // 이동한 거리

        while (moveDistance < _moveDistance)
        {
            // Speed starts at 150 units/s and drops by 300 each second to a floor of 50. By a
            // third of a second it has risen about 33 of the 40 units; the rest takes about 0.13 s
            // more.
            deceleration += Time.deltaTime * 300f;          // 시간이 지날수록 감소 상수를 높여서 부드럽게 감속
            float amount = Mathf.Max(150f - deceleration, 50f) * Time.deltaTime;    // 최소 이동 거리 보장
            moveDistance += amount;

            // moveDistance is the total rise, added to a freshly re-anchored position; without an
            // owner only this frame's step is added.
            _rttr.localPosition += new Vector3(0f, CalculatePosition(true) ? moveDistance : amount);

            yield return null;
        }
    }

    /// <summary>
    /// Projects Owner's position to the screen through Camera.main, then into the 3D canvas's local
    /// space, optionally adding _offset. It returns false and leaves the position alone when there
    /// is no owner or the point can't be mapped, so callers then move relative to the last spot.
    /// </summary>
    bool CalculatePosition(bool use_offset)
    {
        if (Owner == null || Owner.transform == null)
        {
            return false;
        }

        Vector3 wp = Owner.transform.position;
        Vector2 sp = RectTransformUtility.WorldToScreenPoint(Camera.main, wp);

        Vector2 localPoint = Vector2.zero;
        if (!RectTransformUtility.ScreenPointToLocalPointInRectangle(_rttrCanvas3D, sp, null, out localPoint))
        {
            return false;
        }
        _rttr.localPosition = localPoint;

        if (use_offset)
        {
            _rttr.localPosition += new Vector3(_offset.x, _offset.y);
        }
        return true;
    }

    Color GetTextColor()
    {
        // The three healing types share one color and each listed damage type has its own; any
        // other type is white.
        switch (HealthType)
        {
            case Common.HealthType.Heal_Regeneration:
            case Common.HealthType.Heal_MapItem:
            case Common.HealthType.Heal_Skill:
                return new Color32(0x0b, 0xf2, 0x29, 0xff);     // 밝은 초록색
            case Common.HealthType.Damage_Explosion:
                return new Color32(0xff, 0xc5, 0x47, 0xff);     // 주황색
            case Common.HealthType.Damage_Flame:
                return new Color32(0xfb, 0x29, 0x29, 0xff);     // 빨간색
            case Common.HealthType.Damage_Poison:
                return new Color32(0xb3, 0x47, 0xec, 0xff);     // 보라색
            default:
                return Color.white;                             // 흰색
        }
    }
}
