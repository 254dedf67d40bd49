/*
 * Drives the player's health bar: a current fill, a lagging decrement fill behind it, and a
 * "current / max" text. It registers with UIManager as the HealthBar GUI and resets to full in
 * OnStartGame. Enter slides it into view, and EvntPlayerUpdateHealth events update it until the
 * game is over. Healing moves both fills at once; damage moves the current fill at once, and the
 * lag fill catches up after a pause.
 */
using System.Collections;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class InGameHealthBar : InGameBase
{
    RectTransform _rttr;
    Image _imgHealthCurrent;
    Image _imgHealthDecrement;
    TextMeshProUGUI _txtHealth;

    /// <summary>
    /// Health shown by the lag fill. After damage it drains toward _currentHealth; on healing it
    /// jumps to the new value.
    /// </summary>
    float _decrementHealth;
    float _currentHealth;
    float _maxHealth;

    Vector2 _defaultPosition = new Vector2(0f, 60f);

    protected override void Awake()
    {
        base.Awake();

        _rttr = this.transform as RectTransform;

        Transform currentTr = transform.Find("Current");
        if (currentTr != null)
        {
            _imgHealthCurrent = currentTr.GetComponent<Image>();
        }

        Transform decrementTr = transform.Find("Decrement");
        if (decrementTr != null)
        {
            _imgHealthDecrement = decrementTr.GetComponent<Image>();
        }

        Transform textTr = transform.Find("Text");
        if (textTr != null)
        {
            _txtHealth = textTr.GetComponent<TextMeshProUGUI>();
        }

        // Added here in Awake and removed in OnDestroy, so the listener lasts as long as the
        // object, not only while it is enabled.
        EventManager.Instance.AddListener<EvntPlayerUpdateHealth>(OnEvent);
    }

    void OnDestroy()
    {
        if (EventManager.Instance != null)
        {
            EventManager.Instance.RemoveListener<EvntPlayerUpdateHealth>(OnEvent);
        }
    }

    protected override void Register()
    {
        Common.InGameGUIInfo info = new Common.InGameGUIInfo(this.gameObject, this);
        UIManager.Instance.RegisterIngameGUI(Common.InGameGUIType.HealthBar, info);
    }

    public override void OnStartGame()
    {
        _maxHealth = GameLogicUtility.CalculateMaxHP();
        _currentHealth = _maxHealth;
        _decrementHealth = _maxHealth;

        int maxHealth = Mathf.RoundToInt(_maxHealth);
        UpdateHealthText(maxHealth, maxHealth);

        if (_imgHealthCurrent != null)
        {
            _imgHealthCurrent.fillAmount = 1f;
        }

        if (_imgHealthDecrement != null)
        {
            _imgHealthDecrement.fillAmount = 1f;
        }

        if (_rttr != null)
        {
            _rttr.anchoredPosition = _defaultPosition;
        }
    }

    public override void OnEndGame()
    {
        StopAllCoroutines();
    }

    public override void Enter()
    {
        StartCoroutine(EnterProcess(true));
    }

    void UpdateHealthText(int current, int max)
    {
        if (_txtHealth == null)
        {
            return;
        }

        StringBuilder sb = ResourceManager.Instance.StringBuilder;
        if (sb == null)
        {
            return;
        }
        // Current is clamped so overkill shows 0 rather than a negative value; for example, -15
        // with max 100 shows "0 / 100".
        int c = Mathf.Clamp(current, 0, max);

        sb.Length = 0;
        sb.AppendFormat("{0} / {1}", c, max);

        _txtHealth.SetText(sb.ToString());
    }

    void UpdateHealthBar(int variation, int current, int max)
    {
        // A max of zero or less is skipped because it would divide by zero in the ratio.
        if (max <= 0)
        {
            return;
        }

        float ratio = Mathf.Clamp01((float)current / (float)max);
        if (_imgHealthCurrent != null)
        {
            _imgHealthCurrent.fillAmount = ratio;
        }

        // Each hit restarts the process, so repeated hits keep the lag bar still until 1s after
        // the last one. Only the lag is stopped: the entry slide goes on.
        StopCoroutine("HealthBarProcess");
        if (variation > 0)
        {
            // 체력 회복
            _decrementHealth = current;
            if (_imgHealthDecrement != null)
            {
                _imgHealthDecrement.fillAmount = ratio;
            }
        }
        else
        {
            // 차감
            StartCoroutine("HealthBarProcess");
        }
    }

    IEnumerator EnterProcess(bool enter)
    {
        if (_rttr == null)
        {
            yield break;
        }

        // Entering slides the bar from y = -60 to y = 60 and keeps its x. Speed starts at 200
        // units/s and gains 400 each second, so the 120 units take about 0.42 s.
        Vector2 pos1 = new Vector2(_rttr.anchoredPosition.x, -_defaultPosition.y);
        Vector2 pos2 = new Vector2(_rttr.anchoredPosition.x, _defaultPosition.y);
        Vector2 start = enter ? pos1 : pos2;
        Vector2 dest = enter ? pos2 : pos1;
        float acceleration = 0f;

        Vector2 position = start;
        _rttr.anchoredPosition = position;

        while (Mathf.Abs(dest.y - position.y) > .1f)
        {
            acceleration += 400f * Time.deltaTime;
            float amount = (200f + acceleration) * Time.deltaTime;
            if (dest.y > start.y)
            {
                position.y = Mathf.Clamp(position.y + amount, start.y, dest.y);
            }
            else
            {
                position.y = Mathf.Clamp(position.y - amount, dest.y, start.y);
            }
            _rttr.anchoredPosition = position;

            yield return null;
        }

        _rttr.anchoredPosition = dest;
    }

    IEnumerator HealthBarProcess()
    {
        if (_imgHealthDecrement == null)
        {
            yield break;
        }
        // The lag fill holds for one second, then drains at 5 units/s plus 50 more each second. A
        // drop from 100 to 80 takes about 0.8 s after the pause.
        yield return new WaitForSeconds(1f);

        float acc = 0f;
        float ratio = 0f;

        while (_decrementHealth > _currentHealth)
        {
            acc += Time.deltaTime * 50f;
            float amount = (acc + 5f) * Time.deltaTime;
            _decrementHealth = Mathf.Max(_decrementHealth - amount, _currentHealth);
            ratio = Mathf.Clamp01(_decrementHealth / _maxHealth);
            _imgHealthDecrement.fillAmount = ratio;

            yield return null;
        }

        // The final snap leaves the lag fill exactly at the current health ratio.
        ratio = Mathf.Clamp01(_currentHealth / _maxHealth);
        _imgHealthDecrement.fillAmount = ratio;
    }

    void OnEvent(EvntPlayerUpdateHealth e)
    {
        // Updates after game over are ignored, so the bar keeps what it showed at that moment.
        if(GameManager.Instance.GameOver)
        {
            return;
        }

        // These are stored before UpdateHealthBar so a newly started drain reads the new current
        // and max.
        _currentHealth = e.Health;
        _maxHealth = e.Max;

        UpdateHealthBar(e.Variation, e.Health, e.Max);
        UpdateHealthText(e.Health, e.Max);
    }
}
