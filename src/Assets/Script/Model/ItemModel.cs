/// <summary>
/// Holds one item's data as public fields. The lowercase read-only properties id, name, icon,
/// own_count and gold return item_id, itemName, itemNameIcon, num and gem_count, so both names read
/// the same value, and only the field side can be written.
/// </summary>
public class Item
{
    public int item_id;
    public int id { get { return item_id; } }
    public string itemName;
    public string name { get { return itemName; } }
    public string itemNameIcon;
    public string icon { get { return itemNameIcon; } }
    public int price_type;
    public int num;
    public int own_count { get { return num; } }
    public int gem_count;
    public int gold { get { return gem_count; } }
    public bool useable;
    public bool canBuy;
    public int base_gem_count;
    public bool discount_item;
    public int button_click_id;
    public int total_num;
    public bool quest_item;
    public int price_own;
    public int speedup_num;
    public int swapResult;
    public int swap_result_type;
    public int swap_result_value;
    public string desc;
    public int sub_type;
    public int sort_index;
    public bool is_draw_icon;
    public int Category;
    public int Function;
    public int user_level;
    public bool isShowTime;
    public int Time;
    public int UseParam;
    public int GuideId;
    public int Coin;
    public int ModuleId;
    public int buildingId;
    public bool isCanOpen;
}
