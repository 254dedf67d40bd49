/*
 * A pooled building display that caches its optional children by name in Awake. Each time the pool
 * hands it out, OnUsed resets them to one fixed look: the active sign shown, and the selection,
 * outline, lock and sign hidden.
 */
using UnityEngine;

public class PlatformInfoBuilding : ObjectPoolEntry
{
    private GameObject _selection;
    private GameObject _outline;
    private GameObject _activeSign;
    private GameObject _sign;
    private GameObject _lock;

    /// <remarks>
    /// 게임오브젝트가 활성화되기 전에 호출된다.
    /// </remarks>
    override protected void Awake()
    {
        // Calls the pool entry's own Awake before looking up the children.
        base.Awake();

        Transform trSelection = transform.FindChild("Selection");
        if (trSelection != null)
        {
            _selection = trSelection.gameObject;
        }

        Transform trOutline = transform.FindChild("Outline");
        if (trOutline != null)
            _outline = trOutline.gameObject;

        Transform trActiveSign = transform.FindChild("Active Sign");
        if (trActiveSign != null)
            _activeSign = trActiveSign.gameObject;

        Transform trLock = transform.FindChild("Lock");
        if (trLock != null)
            _lock = trLock.gameObject;

        Transform trSign = transform.FindChild("Sign");
        if (trSign != null)
            _sign = trSign.gameObject;
    }

    /// <summary>
    /// 사용되기 직전에 호출된다.
    /// </summary>
    override public void OnUsed(Transform parent)
    {
        // The reset matters because a reused instance may still carry visuals from its previous
        // use. Each reference is null if its child was absent.
        base.OnUsed(parent);

        if (_selection != null)
            _selection.SetActive(false);

        if (_outline != null)
            _outline.SetActive(false);

        if (_activeSign != null)
            _activeSign.SetActive(true);

        if (_lock != null)
            _lock.SetActive(false);

        if (_sign != null)
            _sign.SetActive(false);
    }
}
