using UnityEngine;
using System.Collections;
using System;

public class MaintainView : WindowBaseView
{
    UIPlayTween m_play_tween;
    MaintainInfo m_maintain = null;

    public override void view_init(Hashtable data)
    {
        m_widget_list.Prepare(new string[] { "error_window_desc", "confirm_btn", "cancel_btn", "commit_btn" });

        m_play_tween = m_trans.GetComponent<UIPlayTween>();

        m_depth = 96;
    }

    public override IEnumerator view_open(Hashtable data)
    {
        Util.SetActive(this.m_trans, true);
        if (m_play_tween != null)
        {
            m_play_tween.Play(true);
        }

        m_maintain = (MaintainInfo)data["maintain"];
        switch (m_maintain.m_status)
        {
            case (int)EnumMaintainStatus.RETRY:
                m_widget_list["commit_btn"].active = false;
                m_widget_list["confirm_btn"].active = false;
                m_widget_list["cancel_btn"].active = false;
                break;
            case (int)EnumMaintainStatus.UPDATE:
                m_widget_list["commit_btn"].active = false;
                break;
            case (int)EnumMaintainStatus.RESTART:
                m_widget_list["confirm_btn"].active = false;
                m_widget_list["cancel_btn"].active = false;
                break;
            case (int)EnumMaintainStatus.FORCE:
                m_widget_list["confirm_btn"].active = false;
                m_widget_list["cancel_btn"].active = false;
                break;
            default:
                break;
        }

        m_widget_list["error_window_desc"].text = m_maintain.m_desc;

        yield return false;
    }

    public override IEnumerator view_close(Hashtable data)
    {
        if (m_play_tween != null)
        {
            m_play_tween.Play(false);
        }
        yield return false;
    }

    void view_commit_btn(Hashtable ht)
    {
        if (m_maintain.m_status == (int)EnumMaintainStatus.FORCE)
        {
            if (!string.IsNullOrEmpty(m_maintain.m_app_url))
                Application.OpenURL(m_maintain.m_app_url);
        }
        else
            MsgManager.Broadcast(MsgHelper.Action("Maintain", "action_close"), null);
    }

    void view_confirm_btn(Hashtable ht)
    {
        if (m_maintain.m_status == (int)EnumMaintainStatus.UPDATE)
        {
            Debuger.LogWarning("m_maintain.m_app_url: " + m_maintain.m_app_url);
            if (!string.IsNullOrEmpty(m_maintain.m_app_url))
                Application.OpenURL(m_maintain.m_app_url);
        }
        MsgManager.Broadcast(MsgHelper.Action("Maintain", "action_close"), null);
    }

    void view_cancel_btn(Hashtable ht)
    {
        MsgManager.Broadcast(MsgHelper.Action("Maintain", "action_close"), null);
    }
}
