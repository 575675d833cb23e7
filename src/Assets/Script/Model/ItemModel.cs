public class Item
{
    public int item_id;
    public string itemName;
    public string itemNameIcon;
    public int price_type;
    public int num;
    public int gem_count;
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
}
