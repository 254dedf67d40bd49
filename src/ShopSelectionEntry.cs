using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// A pooled entry of the shop's list: one product's name and price; a tap asks to buy it.
/// </summary>
public class ShopSelectionEntry : SelectionEntry, IPointerClickHandler
{
    public GameDataEditor.GDEInAppPurchaseData IAPData;

    private TMPro.TextMeshProUGUI _txtName;
    private TMPro.TextMeshProUGUI _txtPrice;

    protected override void Awake()
    {
        base.Awake();

        Transform tf = this.transform.FindChild("Name");
        if (tf != null)
            this._txtName = tf.GetComponent<TMPro.TextMeshProUGUI>();

        tf = this.transform.FindChild("Price");
        if (tf != null)
            this._txtPrice = tf.GetComponent<TMPro.TextMeshProUGUI>();
    }

    /// <summary>
    /// Shows IAPData (set before this call): its name with count and bonus, and its store price
    /// </summary>
    public override void OnUsed(Transform parent)
    {
        base.OnUsed(parent);

        if (this.IAPData == null)
            return;

        if (this._txtName != null)
        {
            string format = I2.Loc.ScriptLocalization.Get(this.IAPData.name);
            this._txtName.SetText(format.Replace("{VALUE}", (this.IAPData.count + this.IAPData.bonus_count).ToString()));
        }

        if (this._txtPrice != null)
            this._txtPrice.SetText(IAPManager.Instance.GetPrice(this.IAPData.id));
    }

    public override void OnSelected()
    {
    }

    public override void OnDeselected()
    {
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        EvntInputSelectShopProduct e = EventManager.Instance.GetEvent<EvntInputSelectShopProduct>();
        e.ProductID = this.IAPData.id;
        EventManager.Instance.QueueEvent(e);
    }
}
