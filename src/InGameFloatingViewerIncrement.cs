/*
 * Shows a pooled per-second increase label, such as "+2.5/s", that tracks the player's vehicle on
 * the 3D canvas, then returns itself to the pool. OnUsed formats Variation, then runs a pop-up
 * scale followed by an upward slide. Every frame re-projects the vehicle, so the label moves with
 * it.
 */
using System.Collections;
using System.Text;
using TMPro;
using UnityEngine;

public class InGameFloatingViewerIncrement : ObjectPoolEntry
{
    [HideInInspector] public float Variation;

    RectTransform _rttr;
    RectTransform _rttrCanvas3D;
    TextMeshProUGUI _text;

    Vector2 _offset = new Vector2(-10f, 20f);
    float _moveDistance = 35f;
    float _slideSpeed = 100f;
    float _minSlideSpeed = 30f;
    float _slideDecceleration = 100f;
    float _startScale = .8f;
    float _expandScale = 1.25f;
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
        StartCoroutine(ShowingProcess());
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

        sb.Length = 0;
        // F1 keeps one decimal place, so a Variation of 3 shows as "+3.0/s" and 2.5 as "+2.5/s".
        sb.AppendFormat("+{0:F1}/s", Variation);
        _text.SetText(sb.ToString());
    }
    
    IEnumerator ShowingProcess()
    {
        // The slide waits for the pop-up to finish, and the object goes back to the pool only
        // after both have ended.
        yield return StartCoroutine(PopUpProcess());
        yield return StartCoroutine(SlideProcess());
        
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
            // Both phases advance by delta time over their duration: 0.8 to 1.25 in 0.17 s, then
            // 1.25 to 1.0 in 0.1 s. Each ends with a snap because the last frame usually
            // overshoots.
            ratio += Time.deltaTime * (1f / _expandDuration);
            float scale = Mathf.Lerp(_startScale, _expandScale, ratio);
            _rttr.localScale = Vector3.one * scale;
            
            CalculatePosition();
            
            yield return null;
        }

        _rttr.localScale = Vector3.one * _expandScale;

        ratio = 0f;
        while (ratio < 1f)
        {
            ratio += Time.deltaTime * (1f / _contractDuration);
            float scale = Mathf.Lerp(_expandScale, _contractScale, ratio);
            _rttr.localScale = Vector3.one * scale;
            
            CalculatePosition();
            
            yield return null;
        }

        _rttr.localScale = Vector3.one * _contractScale;
    }

    IEnumerator SlideProcess()
    {
        float deceleration = 0f;            // 감소 상수
        float moveDistance = 0f;            // 이동한 거리
        
        while (moveDistance < _moveDistance)
        {
            // Speed is 100 minus 100 per elapsed second, with a floor of 30. The 35-unit rise
            // completes near 0.45 s, so these values never reach the floor.
            deceleration += Time.deltaTime * _slideDecceleration;           // 시간이 지날수록 감소 상수를 높여서 부드럽게 감속
            float amount = Mathf.Max(_slideSpeed - deceleration, _minSlideSpeed) * Time.deltaTime;
            moveDistance += amount;

            Vector3 vp = GameManager.Instance.GetVehiclePosition();
            Vector2 screen = RectTransformUtility.WorldToScreenPoint(Camera.main, vp);
            Vector2 localPoint = Vector2.zero;
            if (!RectTransformUtility.ScreenPointToLocalPointInRectangle(_rttrCanvas3D, screen, null, out localPoint))
            {
                // A failed mapping ends the slide at once, after which the label is returned to
                // the pool.
                break;
            }
            // moveDistance is added as the total rise because the base point is recomputed from
            // the vehicle each frame.
            _rttr.localPosition = localPoint + _offset + new Vector2(0f, moveDistance);

            yield return null;
        }
    }

    /// <summary>
    /// Maps the vehicle's world position to the 3D canvas through screen space and places the label
    /// at that point plus _offset. Nothing moves if the mapping fails.
    /// </summary>
    void CalculatePosition()
    {
        // 3D 월드 좌표 -> 2D 로컬 좌표
        Vector3 vp = GameManager.Instance.GetVehiclePosition();
        RectTransform rttrUI3D = UIManager.Instance.RttrCanvas3D;
        Vector2 screen = RectTransformUtility.WorldToScreenPoint(Camera.main, vp);
        Vector2 localPoint = Vector2.zero;
        if (!RectTransformUtility.ScreenPointToLocalPointInRectangle(rttrUI3D, screen, null, out localPoint))
        {
            return;
        }
        _rttr.localPosition = localPoint + _offset;
    }
}
