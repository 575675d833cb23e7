/*
 * Runs the hero assignment window. Opening fetches the unassigned heroes, preselects one and
 * passes them to the view as params. The assign button sends a synchronous request for
 * m_selected_hero at m_pos_id and closes the window only when the error code is 0. Item clicks
 * change the selection, and the exp button opens ExpUse with this window's open action as its
 * callback.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class HeroAssignCtl : WindowBaseCtl
{

    int m_pos_id;
    string m_close_callback;
    int m_selected_hero;
    /// <summary>
    /// When true, the next open reselects the highest-level hero. Open clears it and close sets it
    /// again, so coming back from ExpUse keeps the user's pick.
    /// </summary>
    bool m_re_pos = true;

    //open
    public override IEnumerator action_open(Hashtable a)
    {
        yield return StartCoroutine(base.action_open(a));

        if (!gameObject.activeSelf)
        {
            gameObject.SetActive(true);
        }

        ClearParam();

        bool re_pos = true;
        if (a.ContainsKey("re_pos"))
        {
            re_pos = (bool)a["re_pos"];
        }
        AddParam("re_pos", re_pos);

        // Reopening from ExpUse passes keep, so the position and close callback from the first
        // open stay as they were.
        if (!a.ContainsKey("keep"))
        {
            m_pos_id = (int)a["pos_id"];
            m_close_callback = a.ContainsKey("close_callback") ? (string)a["close_callback"] : string.Empty;
        }


        List<HeroDetail> list = HeroModel.GetUnAssignHeroList();
        if (m_re_pos == true)
        {
            int lv = 0;
            // Only a strictly higher level replaces the pick, so the first hero at the top level
            // wins: with levels 3, 5, 5 the second hero is chosen. An empty list, or one where
            // every level is 0, leaves the previous selection.
            for (int i = 0; i < list.Count; ++i)
            {
                if (list[i].level > lv)
                {
                    lv = list[i].level;
                    m_selected_hero = list[i].hero_id;
                }
            }
            m_re_pos = false;
        }
        AddParam("m_selected_hero", m_selected_hero);

        AddParam("hero_list", list);

    }


    //close
    public override IEnumerator action_close(Hashtable a)
    {
        ClearParam();
        if (!string.IsNullOrEmpty(m_close_callback))
        {
            Hashtable h = new Hashtable();
            // The window named by the callback gets re_pos false when it reopens.
            h.Add("re_pos", false);
            MsgManager.Broadcast(m_close_callback, h);
        }
        m_re_pos = true;
        yield break;
    }

    IEnumerator action_items_close_button(Hashtable a)
    {
        ClearParam();
        MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), null);
        yield break;
    }

    IEnumerator action_assign_button(Hashtable p)
    {
        ClearParam();
        MdNetParam p1 = HeroModel.AssignHero(m_selected_hero, m_pos_id);
        yield return StartCoroutine(NetProtocol.SyncRequest(p1));

        int error_code = NetProtocol.GetErrCode(p1);
        if (error_code != 0)
        {
            yield break;
        }

        MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), null);
                    
    }

    //hero item select
    IEnumerator action__d_hero_assign_item(Hashtable p)
    {
        ClearParam();
        Transform button = (Transform)p["button"];

        List<string> hero_item_list = Util.GetParamList(button.name);

        int hero_id;
        // When parsing fails, hero_id is 0, so the selection becomes 0.
        if (!int.TryParse(hero_item_list[0], out hero_id))
        {
            Debuger.LogError("Parse error");
        }
        m_selected_hero = hero_id;
        AddParam("button", button);
        yield break;
    }


    IEnumerator action_add_exp_button(Hashtable a)
    {
        ClearParam();

        Transform button = (Transform)a["button"];
        // The exp button sits inside the list item, and that item's name carries the hero id the
        // view put in front of it.
        button = button.parent;
        List<string> hero_list = Util.GetParamList(button.name);
        int hero_id;
        if (!int.TryParse(hero_list[0], out hero_id))
        {
            Debuger.LogError("Parse error");
        }
        int hero_use_id = hero_id;

        Hashtable p = new Hashtable();
        p.Add("hero_id", hero_use_id);
        p.Add("close_callback", MsgHelper.Action(m_cur_plugin, "action_open"));
        p.Add("keep", true);
        MsgManager.Broadcast(MsgHelper.Action("ExpUse", "action_open"), p);
        yield break;
    }

}
