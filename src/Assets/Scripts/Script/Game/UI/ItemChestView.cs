/*
 * Shows an opened chest's icon, name and reward rows, and which of its use and buy buttons apply.
 * Opening the window, the buy button and the use button each take a Chest from the "chest" key of
 * their table and redraw the same widgets through SetChest.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The opened chest: what it gave, and the buttons to open another (one owned, or one bought for gems).
/// </summary>
public class ItemChestView : WindowBaseView
{
    UIPlayTween m_ui_play_tween;
    InstantianObjList m_reward_list = new InstantianObjList();

    public override void view_init(Hashtable ht)
    {
        base.view_init(ht);
        m_ui_play_tween = m_trans.GetComponent<UIPlayTween>();
        m_reward_list.Init(uit["chest_reward_panel"].transform, uit["chest_reward_list"].transform, ResourceManager.Load(prefabPath + "items_reward_list_item") as GameObject, 130);
    }

    public override IEnumerator view_open(Hashtable ht)
    {
        Util.SetActive(m_trans, true);
        m_ui_play_tween.Play(true);
        SetChest((Chest)ht["chest"]);
        yield break;
    }

    public override IEnumerator view_close(Hashtable ht)
    {
        m_ui_play_tween.Play(false);
        yield break;
    }

    void view_buy_btn(Hashtable ht)
    {
        SetChest((Chest)ht["chest"]);
    }

    void view_use_btn(Hashtable ht)
    {
        SetChest((Chest)ht["chest"]);
    }

    void SetChest(Chest chest)
    {
        uit["chest_img"].icon = chest.iconID;
        uit["chest_name"].text = chest.chestName;
        List<Transform> items = new List<Transform>();
        // The reward count sets how many rows are filled into items, and row i is written from
        // chest.list[i], so rows follow the chest's list order.
        m_reward_list.GopInstantiate(chest.list.Count, ref items);
        for (int i = 0; i < items.Count; i++)
        {
            uit[items[i]]["item_name"].text = chest.list[i].title;
            uit[items[i]]["item_num"].text = "*" + chest.list[i].count;
            uit[items[i]]["item_item_img"].icon = chest.list[i].icon;
        }
        // Use shows only when at least one chest is owned and the chest allows use; for example,
        // count 0 hides it even when canUse is true.
        uit["use_btn"].active = chest.count > 0 && chest.canUse;
        uit["buy_btn"].active = chest.canBuy;
        // The gem price is written whether or not the buy button is shown.
        uit["gem_num_desc"].text = chest.NowPrice.ToString();
    }
}
