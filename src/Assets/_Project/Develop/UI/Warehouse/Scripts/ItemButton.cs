/// <summary>
/// The item shop's tabs ("Tab" of the Shop window's views): the shop's goods or the player's own items
/// </summary>
public class ItemButton
{
    public enum TAB_TYPE
    {
        NONE,
        SHOP,
        MY_ITEM,
    }
}
