using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The opened chest: what it gave, and the buttons to open another (one owned, or one bought for gems).
/// </summary>
public class ItemChestView : WindowBaseView
{
    UIPlayTween m_ui_play_tween;

    public override void view_init(Hashtable ht)
    {
        base.view_init(ht);
        m_ui_play_tween = m_trans.GetComponent<UIPlayTween>();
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
        Transform list = uit["chest_reward_list"].transform;
        for (int i = 0; i < Mathf.Max(chest.list.Count, list.childCount); i++)
        {
            Transform item = i < list.childCount ? list.GetChild(i) : NGUITools.AddChild(list.gameObject, ResourceManager.Load(prefabPath + "items_reward_list_item") as GameObject).transform;
            item.localPosition = new Vector3(0, -130 * i, 0);
            Util.SetActive(item, i < chest.list.Count);
            if (i < chest.list.Count)
            {
                uit[item]["item_name"].text = chest.list[i].title;
                uit[item]["item_num"].text = "*" + chest.list[i].count;
                uit[item]["item_item_img"].icon = chest.list[i].icon;
            }
        }
        uit["use_btn"].active = chest.count > 0 && chest.canUse;
        uit["buy_btn"].active = chest.canBuy;
        uit["gem_num_desc"].text = chest.NowPrice.ToString();
    }
}
