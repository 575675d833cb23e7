/*
 * Shows a vertical list of reward entries. view_init binds named child transforms, loads the row
 * prefab and registers SetRewardItemValue as the row fill callback. view_open activates the
 * window, plays the tween forward, stores the rewards and sizes the list to their count. Every
 * close path plays the tween backward, or deactivates the window when there is no tween.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class QuestRewardView : WindowBaseView
{
    /// <summary>
    /// Alias for the inherited uit container.
    /// </summary>
    TransContainer m_transform_dict { get { return uit; } }
    UIPlayTween m_tween;
    List<Reward> m_reward_list = new List<Reward>();

    string m_reward_item_prefab_name = "quest_reward_item";
    float m_reward_item_height = 130;
    InstantianObjList m_reward_obj_list = new InstantianObjList();

    public QuestRewardView()
    {

    }

    public override void view_init(Hashtable input)
    {
        m_tween = m_trans.GetComponent<UIPlayTween>();


        string[] _key = new string[]
        { "items_close_button","reward_list_root", "reward_item_list", "ok_btn",};

        // The keys are prepared before the lookups below use them.
        m_transform_dict.Prepare(_key);

        GameObject item_prefab = (GameObject)ResourceManager.Load(prefabPath + m_reward_item_prefab_name);
        m_reward_obj_list.Init(this.m_transform_dict["reward_list_root"].transform, this.m_transform_dict["reward_item_list"].transform, item_prefab, m_reward_item_height, 0, 1, InstantianObjList.ScrollDirection.Vertical);
        // Each row is filled by calling SetRewardItemValue with the row's transform and its index.
        m_reward_obj_list.SetDynamic(this.SetRewardItemValue);
    }

    public override IEnumerator view_open(Hashtable param)
    {
        m_transform_dict[m_trans].active = true;
        if (m_tween != null)
        {
            m_tween.Play(true);
        }

        // m_reward_list must be assigned before SetLayerMaxIdx, because the fill callback indexes
        // into it.
        m_reward_list = (List<Reward>)param["reward_list"];

        // The row count equals the reward count. For example, three rewards give indexes 0 to 2
        // for SetRewardItemValue.
        m_reward_obj_list.SetLayerMaxIdx(m_reward_list.Count, true, false);

        yield return null;
    }

    public override IEnumerator view_close(Hashtable input)
    {
        // With a tween, hiding is left to the reverse animation. Without one, the window is
        // switched off directly.
        if (m_tween != null)
        {
            m_tween.Play(false);
        }
        else
        {
            m_transform_dict[m_trans].active = false;
        }

        yield return null;
    }

    IEnumerator view_ok_btn(Hashtable param)
    {
        if (m_tween != null)
        {
            m_tween.Play(false);
        }
        else
        {
            m_transform_dict[m_trans].active = false;
        }

        yield return null;
    }


    IEnumerator view_items_close_button(Hashtable tweenpara)
    {
        if (m_tween != null)
        {
            m_tween.Play(false);
        }
        else
        {
            m_transform_dict[m_trans].active = false;
        }

        yield return null;
    }

    void SetRewardItemValue(Transform trans, int index)
    {
        Reward reward = m_reward_list[index];

        m_transform_dict[trans]["item_item_img"].icon = reward.icon;
        m_transform_dict[trans]["item_desc"].text = reward.desc;
        m_transform_dict[trans]["item_name"].text = reward.title;
        // The count gets a "*" prefix, so a count of 5 shows as "*5".
        m_transform_dict[trans]["item_num"].text = "*" + reward.count.ToString();
    }
}
