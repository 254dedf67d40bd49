/*
 * One row of a pooled platform ranking list. Callers set Mine, UserID, Ranking and Score, and
 * OnUsed then writes the rank text, the viewer count and the background sprite from them. The
 * selection and pointer callbacks do nothing.
 */
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.EventSystems;

public class PlatformRankingEntry : SelectionEntry, IPointerDownHandler, IPointerClickHandler
{
    public Sprite MySprite;
    public Sprite OthersSprite;

    /// <summary>
    /// These fields must be set before OnUsed, which reads them once; changing them later does not
    /// redraw the row.
    /// </summary>
    [HideInInspector]
    public bool Mine = false;

    [HideInInspector]
    public string UserID;

    /// <summary>
    /// Zero-based and shown as Ranking + 1. For example, 0 becomes "#1" and 1233 becomes "#1,234"
    /// with N0 grouping, which depends on the current culture.
    /// </summary>
    [HideInInspector]
    public int Ranking;

    [HideInInspector]
    public int Score;

    private Image _imgBackground;
    private TextMeshProUGUI _txtRanking;
    private TextMeshProUGUI _txtViewerCount;

    /// <remarks>
    /// 게임오브젝트가 활성화되기 전에 호출된다.
    /// </remarks>
    override protected void Awake()
    {
        base.Awake();

        _imgBackground = GetComponent<Image>();

        Transform trRanking = transform.FindChild("Ranking");
        if (trRanking != null)
        {
            _txtRanking = trRanking.GetComponent<TextMeshProUGUI>();
        }

        Transform trViewerCount = transform.FindChild("Viewer Count");
        if (trViewerCount != null)
            _txtViewerCount = trViewerCount.GetComponent<TextMeshProUGUI>();
    }

    /// <summary>
    /// 사용되기 직전에 호출된다.
    /// </summary>
    override public void OnUsed(Transform parent)
    {
        base.OnUsed(parent);

        var builder = ResourceManager.Instance.StringBuilder;
        // Without the shared StringBuilder the method returns early, so nothing is refreshed,
        // including the background sprite.
        if (builder == null)
            return;

        if (_txtRanking != null)
        {
            // The user name is black on the player's own row and white otherwise, matching the
            // viewer count color below.
            var color = Mine ? "#000000" : "#ffffff";

            builder.Length = 0;
            builder.AppendFormat("#{0:N0} <size=-2><color={1}>{2}</color></size>", Ranking + 1, color, UserID);
            _txtRanking.SetText(builder.ToString());
        }

        if (_txtViewerCount != null)
        {
            builder.Length = 0;
            builder.AppendFormat("<sprite=12>{0:N0}", Score);
            _txtViewerCount.SetText(builder.ToString());
            _txtViewerCount.color = Mine ? Color.black : Color.white;
        }

        if (_imgBackground != null)
        {
            if (Mine)
            {
                _imgBackground.sprite = MySprite;
            }
            else
            {
                _imgBackground.sprite = OthersSprite;
            }
        }
    }

    public override void OnSelected()
    {

    }

    public override void OnDeselected()
    {

    }

    #region IPointerDownHandler interface
    public void OnPointerDown(UnityEngine.EventSystems.PointerEventData eventData)
    {

    }
    #endregion

    #region IPointerClickHandler interface
    public void OnPointerClick(UnityEngine.EventSystems.PointerEventData eventData)
    {

    }
    #endregion
}
