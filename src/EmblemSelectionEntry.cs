/*
 * Switches a pooled emblem entry between two sprites as it is selected or deselected. Selection
 * shows EmblemOn at the sprite's native size and moves the entry to the last sibling, so it draws
 * above its siblings. Deselection shows EmblemOff at a fixed 192 by 95 size.
 */
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// class EmblemSelectionEntry implementation.
/// </summary>
public class EmblemSelectionEntry : SelectionEntry
{
    // Members ==================================================
        public Sprite   EmblemOn = null;
        public Sprite   EmblemOff = null;
        
        UnityEngine.UI.Image    _emblem = null;
        /// <summary>
        /// This size is restored on deselection because SetNativeSize in OnSelected changes the
        /// icon to EmblemOn's own size.
        /// </summary>
        readonly Vector2         _defaultEmblemSize = new Vector2 (192.0f, 95.0f);
    
    #region Implementation of VSBehaviourObject
    // Virtual methods ==========================================
    protected override void Awake()
    {
        base.Awake();
        
        var rectEmblem = transform.FindChild("Icon");
        if (null != rectEmblem)
        {
            _emblem = rectEmblem.GetComponent<UnityEngine.UI.Image>();
        }
    }

    public override void OnSelected()
    {
        _emblem.sprite = EmblemOn;
        _emblem.SetNativeSize ();
        transform.SetAsLastSibling ();
    }
    
    public override void OnDeselected()
    {
        _emblem.sprite = EmblemOff;
        _emblem.rectTransform.sizeDelta = _defaultEmblemSize;
    }
    #endregion
}
