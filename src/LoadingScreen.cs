/*
 * Drives the initial loading screen. Awake finds the gauge, the percentage text and the version
 * text, and empties the gauge. Start writes the version string and subscribes to initial-loading
 * events, and OnDestroy unsubscribes. Each InProgress event reads the object pool's current and
 * total loading progress and turns it into a gauge width and a whole percentage.
 */
using UnityEngine;
using TMPro;

/// <summary>
/// class LoadingScreen implementation.
/// </summary>
public class LoadingScreen : MonoBehaviour 
{
    // Members ==================================================
    private RectTransform	_rttrGauge;
	private TextMeshProUGUI	_txtProgress;
	private TextMeshProUGUI _txtVersion;
    /// <summary>
    /// The gauge's full size as laid out in the scene: its width is the width at 100%, and its
    /// height is always kept.
    /// </summary>
    private Vector2			_kDefaultGaugeSize;
    // ==========================================================

	// Virtual methods ==========================================
	private void Awake()
    {
        // The gauge must be a RectTransform; otherwise _rttrGauge stays null and the gauge is
        // never updated.
        var transformGauge = transform.FindChild ("Progress/Gauge");
        if (null != transformGauge)
        {
            _rttrGauge = transformGauge as RectTransform;
            if (null != _rttrGauge)
            {
                _kDefaultGaugeSize = _rttrGauge.sizeDelta;

                // The gauge starts at zero width so that it grows from empty as loading goes on.
                _rttrGauge.sizeDelta = new Vector2 (0.0f, _kDefaultGaugeSize.y);
            }
        }

        var transformProgress = transform.FindChild ("Progress/Text");
		if (null != transformProgress) 
		{
			_txtProgress = transformProgress.GetComponent<TextMeshProUGUI> ();
		}

        var transformVersion = transform.FindChild ("Version");
        if (null != transformVersion)
        {
            _txtVersion = transformVersion.GetComponent<TextMeshProUGUI>();
        }
    }

    private void Start()
    {
		var sb = ResourceManager.Instance.StringBuilder;

        if (null != _txtVersion && null != sb)
        {
            sb.Length = 0;
			sb.AppendFormat ("Madnessteer Live {0}", Common.Globals.Version);
			_txtVersion.SetText(sb.ToString());
        }

		EventManager.Instance.AddListener<EvntGameInitialLoading> (OnEvent);
    }

    private void OnDestroy()
    {
        // Unsubscribing is skipped when no EventManager instance is available at destruction.
        if (null != EventManager.Instance)
        {
            EventManager.Instance.RemoveListener<EvntGameInitialLoading> (OnEvent);
        }
    }

	private void OnEvent(EvntGameInitialLoading e)
	{
		// Phases other than InProgress are ignored.
		switch (e.Phase) 
		{
		case EvntGameInitialLoading.PhaseType.InProgress:
            {
			        var sb = ResourceManager.Instance.StringBuilder;

			        var curProgress = ObjectPoolManager.Instance.CurrentLoadingProgress;
			        var totalProgress = ObjectPoolManager.Instance.TotalLoadingProgress;

			        // A zero total is skipped to avoid dividing by zero, which leaves the gauge
			        // and text unchanged.
			        if (0 == totalProgress)
			        {
				        return;
			        }

			        var progress = Mathf.Clamp01 ((float)curProgress / (float)totalProgress);

			        if (null != _rttrGauge) 
			        {
				        var width = _kDefaultGaugeSize.x * progress;
				        _rttrGauge.sizeDelta = new Vector2 (width, _kDefaultGaugeSize.y);
			        }

			        if (null != _txtProgress && null != sb) 
			        {
				        // For 3 of 8 done, progress is 0.375. A 400-wide gauge then becomes 150
				        // wide, and the text shows 38% because the percentage rounds up.
				        var percent = Mathf.Clamp (Mathf.CeilToInt (progress * 100.0f), 0, 100);

				        sb.Length = 0;
				        sb.AppendFormat ("{0}%", percent);
				        _txtProgress.SetText (sb.ToString ());
			        }
            }
			break;
		} 
	}
}
