/*
 * Runs the player info window as three tabs in one TabGroup: the player's details, their bases and
 * the servers. Each button handler selects its tab and fills it from its message table. View_open
 * and the detail button both go through SetUser, so the details tab is the one shown on open. The
 * base and server tabs fill rows from pooled lists and put the base id or the server id in front
 * of each row's name through Util.AddParam.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The player's info: the player, their bases (rename, reassign) and the servers to go to.
/// </summary>
public class PlayerInfoView : WindowBaseView
{
    UIPlayTween m_ui_play_tween;
    TabGroup m_tab_group = new TabGroup();
    InstantianObjList m_base_list = new InstantianObjList();
    InstantianObjList m_server_list = new InstantianObjList();

    public override void view_init(Hashtable ht)
    {
        base.view_init(ht);
        m_ui_play_tween = m_trans.GetComponent<UIPlayTween>();
        // SetTab is later called with one of these same transforms to pick the tab that shows.
        m_tab_group.AddTab(uit["user_detail_root"].transform);
        m_tab_group.AddTab(uit["base_root"].transform);
        m_tab_group.AddTab(uit["server_root"].transform);
        m_base_list.Init(uit["base_list"].transform, uit["base_item_list"].transform, null, 130);
        m_server_list.Init(uit["server_list"].transform, uit["server_item_list"].transform, null, 100);
    }

    public override IEnumerator view_open(Hashtable ht)
    {
        Util.SetActive(m_trans, true);
        m_ui_play_tween.Play(true);
        SetUser((User)ht["user_info"]);
        yield break;
    }

    public override IEnumerator view_close(Hashtable ht)
    {
        m_ui_play_tween.Play(false);
        yield break;
    }

    void view_close_btn(Hashtable ht)
    {
        // Like view_close, the close button only plays the tween backward.
        m_ui_play_tween.Play(false);
    }

    void view_detail_button(Hashtable ht)
    {
        SetUser((User)ht["user_info"]);
    }

    void view_base_button(Hashtable ht)
    {
        m_tab_group.SetTab(uit["base_root"].transform);
        List<BaseBrief> base_list = (List<BaseBrief>)ht["base_list"];
        List<Transform> items = new List<Transform>();
        m_base_list.GopInstantiate(base_list.Count, ref items);
        for (int i = 0; i < items.Count; i++)
        {
            BaseBasic basic = base_list[i].basic;
            // The id is put in front of the row's current name, so each row's name carries the id
            // of the base it shows.
            items[i].name = Util.AddParam(basic.BaseId) + items[i].name;
            uit[items[i]]["base_name_label"].text = basic.Name;
            // The coordinates go into label 17 as one "x&y" string; for example, a base at (12,
            // 34) passes "12&34".
            uit[items[i]]["base_pos_label"].text = DocmData.GetEscLabel(17, basic.Pos.x + "&" + basic.Pos.y);
        }
    }

    void view_world_button(Hashtable ht)
    {
        m_tab_group.SetTab(uit["server_root"].transform);
        List<Server> server_list = (List<Server>)ht["server_list"];
        // The player's own server id decides the buttons on each row: a row with a matching id
        // gets return, and every other row gets create.
        int svr_id = UserData.GetUserInfo().svr_id;
        List<Transform> items = new List<Transform>();
        m_server_list.GopInstantiate(server_list.Count, ref items);
        for (int i = 0; i < items.Count; i++)
        {
            items[i].name = Util.AddParam(server_list[i].id) + items[i].name;
            uit[items[i]]["server_name_label"].text = server_list[i].name;
            // the player's own server is returned to, another one is started on
            uit[items[i]]["return_btn"].active = server_list[i].id == svr_id;
            uit[items[i]]["create_btn"].active = server_list[i].id != svr_id;
        }
    }

    void SetUser(User user)
    {
        m_tab_group.SetTab(uit["user_detail_root"].transform);
        uit["player_name_label"].text = user.player_name;
        // Key 1 is the same key as Esc.LBL_LEVEL, and the level fills its STRING0.
        uit["player_level_label"].text = DocmData.GetEscLabel(1, user.Level.ToString());
        uit["player_might_label"].text = DocmData.GetEscLabel(41000, user.Force.ToString());
        uit["player_alliance_label"].text = DocmData.GetEscLabel(29003, user.AllianceName);
    }
}
