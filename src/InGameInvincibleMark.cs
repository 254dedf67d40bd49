/*
 * Shows a gauge that drains from full to empty over 5 seconds after each enable. OnEnable resets
 * the fill and the timer, and Update lowers the fill every frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class InGameInvincibleMark : MonoBehaviour
{
    Image _imgCurrentGauge;
    float _timeElapsed = 0f;

    private void Awake()
    {
        Transform currentTr = transform.Find("Gauge/Current");
        if (currentTr != null)
        {
            _imgCurrentGauge = currentTr.GetComponent<Image>();
        }
    }

    private void OnEnable()
    {
        if (_imgCurrentGauge != null)
        {
            _imgCurrentGauge.fillAmount = 1f;
        }

        _timeElapsed = 0f;
    }

    void Update()
    {
        _timeElapsed += Time.deltaTime;

        if (_imgCurrentGauge != null)
        {
            // After 2 s the fill is 0.6; past 5 s it stays clamped at 0.
            _imgCurrentGauge.fillAmount = Mathf.Clamp01(1f - (_timeElapsed / 5f));
        }
    }
}
