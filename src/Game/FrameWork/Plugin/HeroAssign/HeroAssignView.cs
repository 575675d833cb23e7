/*
 * Shows the hero assignment window from the params set by the open action: the hero list, the
 * preselected hero id and re_pos. Each list item is renamed with its hero id in front, and the
 * controller reads that id back when the item or its exp button is clicked. m_select_hero_ui_trans
 * tracks the highlighted item so that a click can move the select mark.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class HeroAssignView : WindowBaseView
{
    UIPlayTween m_ui_play_ctl;

    int m_hero_id;
    InstantianObjList instantianList = new InstantianObjList();

    Transform m_select_hero_ui_trans;


    public override void view_init(Hashtable p)
    { base.view_init(p);

        m_ui_play_ctl = m_trans.GetComponent<UIPlayTween>();

        string res_name = "hero_assign_item";
        float ItemInitPosition = 156;
        GameObject item_obj = ((GameObject)ResourceManager.Load(prefabPath + res_name));
        instantianList.Init(get_transform("hero_experience_list").transform, get_transform("hero_experience_item_list").transform,
            item_obj, ItemInitPosition,0, 1, InstantianObjList.ScrollDirection.Vertical);
    }


    //open
    public override IEnumerator view_open(Hashtable a)
    {
        yield return StartCoroutine(base.view_open(a));

        uit[m_trans].active = true;

        if (m_ui_play_ctl != null)
        {
            m_ui_play_ctl.Play(true);
        }

        List<HeroDetail> list = (List<HeroDetail>)a["hero_list"];

        // With no unassigned heroes, the list and assign button are hidden and the empty message
        // is shown instead, and no items are built.
        if (list.Count == 0)
        {
            get_transform("hero_experience_root").active = false;
            get_transform("assign_button").active = false;
            get_transform("empty_training_list_desc").active = true;
            yield break;
        }
        else
        {
            get_transform("empty_training_list_desc").active = false;
            get_transform("hero_experience_root").active = true;
            get_transform("assign_button").active = true;
        }
        
        // re_pos is true unless the opener passed false, as the close callback of another window
        // does.
        bool re_pos = (bool)a["re_pos"];

        m_hero_id = (int)a["m_selected_hero"];
        List<Transform> item_list = new List<Transform>();
        // item_list is filled with list.Count items, and the loop below pairs them with list by
        // index.
        instantianList.GopInstantiate(list.Count, ref item_list, re_pos);

        for (int i = 0; i < list.Count; ++i)
        {
            SetAssignHeroInfo(item_list[i], list[i]);
        }
    }

    //close
    public override IEnumerator view_close(Hashtable p)
    {
        if (m_ui_play_ctl != null)
        {
            m_ui_play_ctl.Play(false);
        }
        yield break;
    }


    void SetAssignHeroInfo(Transform item, HeroDetail hero_detail)
    {
        // Putting the id first means Util.GetParamList(name)[0] gives it back in the controller.
        item.name = Util.AddParam(hero_detail.hero_id) + item.name; 

        get_transform(item, "item_name").text = hero_detail.name;
        get_transform(item, "item_img").icon = hero_detail.sIconName;
        get_transform(item, "item_level").text = DocmData.GetEscLabel((int)Esc.LBL_LEVEL, hero_detail.level.ToString());
        get_transform(item, "item_cost").text = DocmData.GetEscLabel((int)Esc.LBL_ASSIGN_COST, hero_detail.nCost.ToString());


        if (hero_detail.hero_id == m_hero_id)
        {
            get_transform(item, "select").active = true;
            // This item is remembered so that a later click can clear its highlight.
            m_select_hero_ui_trans = item;
        }
        else
        {
            get_transform(item, "select").active = false;
        }

        // The exp button is hidden when the hero is at or above the item max level and has no exp
        // items left to use.
        if (hero_detail.level >= GameData.GetHeroItemMaxLevel() && HeroModel.GetExpItemList(hero_detail.hero_id).Count == 0)
        {
            get_transform(item, "add_exp_button").active = false;
        }


    }

    void view__d_hero_assign_item(Hashtable p)
    {
        Transform button = (Transform)p["button"];
        // When nothing is highlighted yet, the clicked item is simply marked.
        if (m_select_hero_ui_trans == null)
        {
            m_select_hero_ui_trans = button;
            get_transform(button, "select").active = true;
            return;
        }
        // Clicking the item that is already highlighted changes nothing.
        if (m_select_hero_ui_trans != button)
        {
            get_transform(button, "select").active = true;
            get_transform(m_select_hero_ui_trans, "select").active = false;
            m_select_hero_ui_trans = button;
        }
        
    }

    //a widget of the window by name
    UITransform get_transform(string name)
    {
        return uit[name];
    }

    //a widget by name under one of the list's items
    UITransform get_transform(Transform item, string name)
    {
        return uit[item][name];
    }
}
