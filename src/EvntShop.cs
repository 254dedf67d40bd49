/// <summary>
/// Event types for the shop: a product chosen in the list.
/// </summary>
public class EvntInputSelectShopProduct : GameEvent
{
    public string ProductID;
}
