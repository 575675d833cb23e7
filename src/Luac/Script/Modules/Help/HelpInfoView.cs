/*
 * Renders the help window from the parameters the controller published. view_init caches the named
 * widgets and sets up a vertical list of pooled rows. view_open plays the open tween, then fills
 * either a multi-entry help page or a single event entry, depending on status. Each row shows a
 * question above its answer and sizes its collider from the row's drawn height. view_close only
 * starts the reverse tween.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HelpInfoView : WindowBaseView
{
    TransContainer m_widgets { get { return uit; } }
    UIPlayTween m_play_tween;

    InstantianObjList m_msg_items = new InstantianObjList();

    public HelpInfoView()
    {
    }

    public override void view_init(Hashtable param)
    {
        base.view_init(param);
        m_widgets.Prepare(new string[] { "window_title_label", "help_list_view", "scroll_view" });
        m_play_tween = m_trans.GetComponent<UIPlayTween>();

        //滚动条内部
        m_msg_items.Init(m_widgets["scroll_view"]["help_list"].transform, m_widgets["scroll_view"]["item_list"].transform, ResourceManager.Load(prefabPath + "help_info_item") as GameObject, 80, 0f, 1, InstantianObjList.ScrollDirection.Vertical);
    }

    public override IEnumerator view_open(Hashtable param)
    {
        Util.SetActive(m_trans, true);
        m_play_tween.Play(true);

        // status is cast without a default, so it must be present; any value other than 1 or 2
        // leaves the title and rows untouched.
        int status = (int)param["status"];
        if (status == 1)
        {
            InitNormalHelpInfoDetail(param);
        }
        else if (status == 2)
        {
            InitEventHelpInfoDetail(param);
        }

        yield break;
    }

    /// <summary>
    /// 初始化普通帮助内容
    /// </summary>
    private void InitNormalHelpInfoDetail(Hashtable param)
    {
        HelpInfo help_info = (HelpInfo)param["help_info"];

        //标题
        m_widgets["window_title_label"].text = DocmData.GetLabel((int)Doc.DLABEL_ID.HELP_NORMAL_PANEL_TITLE);

        List<Transform> out_trans_list = new List<Transform>();
        // One row is requested per help item, and the loop reads help_info.items by the same index
        // as the returned transforms.
        m_msg_items.GopInstantiate(help_info.items.Count, ref out_trans_list);
        for (int i = 0, length = out_trans_list.Count; i < length; i++)
        {
            SetHelpInfoItemValue(out_trans_list[i], help_info.items[i]);

            //设置每条帮助内容上下间隔
            if (i > 0)
            {
                // Spacing is applied pairwise from the second row on, each row against the one
                // before it, after that row's text is set.
                UiUtil.SetWidgetUpDown(out_trans_list[i - 1], out_trans_list[i], 10f);
            }
        }

        // This runs after every row is filled, so item_list already holds its final content when
        // item_split is spaced against it.
        UiUtil.SetWidgetUpDown(m_widgets["scroll_view"]["item_split"].transform, m_widgets["scroll_view"]["item_list"].transform, 10f);
    }

    /// <summary>
    /// 初始化活动帮助内容
    /// </summary>
    private void InitEventHelpInfoDetail(Hashtable param)
    {
        // The event title comes straight from the caller instead of from a localized label.
        string title = (string)param["title"];
        //标题
        m_widgets["window_title_label"].text = title;

        HelpItem help_item = (HelpItem)param["help_item"];
        List<Transform> out_trans_list = new List<Transform>();
        // Exactly one row is requested and filled from the wrapped content, whose answer is empty.
        m_msg_items.GopInstantiate(1, ref out_trans_list);

        SetHelpInfoItemValue(out_trans_list[0], help_item);

        UiUtil.SetWidgetUpDown(m_widgets["scroll_view"]["item_split"].transform, m_widgets["scroll_view"]["item_list"].transform, 10f);
    }

    private void SetHelpInfoItemValue(Transform trans, HelpItem help_item)
    {
        m_widgets[trans]["title_label"].text = help_item.question;
        m_widgets[trans]["content_label"].text = help_item.answer;

        // The title and content are spaced only after both texts are set, so the label sizes match
        // the new text.
        UiUtil.SetWidgetUpDown(m_widgets[trans]["title_label"].transform, m_widgets[trans]["content_label"].transform, 10f);

        BoxCollider box_collider = trans.GetComponent<BoxCollider>();
        // Bounds are measured after the labels are placed, so the collider height follows the
        // text. The width stays fixed at 800, and the collider is recentered on the content.
        Bounds content_bounds = NGUIMath.CalculateRelativeWidgetBounds(trans);
        box_collider.size = new Vector3(800f, content_bounds.size.y);
        box_collider.center = content_bounds.center;
    }

    public override IEnumerator view_close(Hashtable param)
    {
        m_play_tween.Play(false);

        yield break;
    }
}
