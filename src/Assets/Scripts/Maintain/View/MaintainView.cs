/*
 * Shows the maintenance dialog with the status description and a set of buttons chosen by status
 * type. Its button handlers either open the status URL or ask the controller to close the window.
 */
using UnityEngine;
using System.Collections;
using System;

public class MaintainView : WindowBaseView
{
    TransContainer m_widget_list { get { return uit; } }
    UIPlayTween m_play_tween;
    /// <summary>
    /// Kept from view_open because each button handler decides by its type and url.
    /// </summary>
    MaintainInfo m_maintain;

    public override void view_init(Hashtable data)
    {
        m_widget_list.Prepare(new string[] { "error_window_desc", "confirm_btn", "cancel_btn", "commit_btn" });

        m_play_tween = m_trans.GetComponent<UIPlayTween>();

        m_CameraType = 96;
    }

    public override IEnumerator view_open(Hashtable data)
    {
        Util.SetActive(this.m_trans, true);
        if (m_play_tween != null)
        {
            m_play_tween.Play(true);
        }

        // Stored before any button can be pressed, so the handlers below rely on view_open having
        // run.
        m_maintain = (MaintainInfo)data["maintain"];
        // All three buttons are reset visible first, because the view can be reused across opens
        // with different statuses. The default case (for example NORMAL) keeps all of them.
        m_widget_list["commit_btn"].active = true;
        m_widget_list["confirm_btn"].active = true;
        m_widget_list["cancel_btn"].active = true;
        switch (m_maintain.type)
        {
            case (int)MAINTAIN_STATUS.MAINTAINING:
                // During maintenance no button is offered, so the window can only close through
                // the controller's polling.
                m_widget_list["commit_btn"].active = false;
                m_widget_list["confirm_btn"].active = false;
                m_widget_list["cancel_btn"].active = false;
                break;
            case (int)MAINTAIN_STATUS.ADVICE_UPDATE:
                // Advice update offers confirm (open URL and close) and cancel (just close).
                m_widget_list["commit_btn"].active = false;
                break;
            case (int)MAINTAIN_STATUS.TO_MAINTAIN:
                m_widget_list["confirm_btn"].active = false;
                m_widget_list["cancel_btn"].active = false;
                break;
            case (int)MAINTAIN_STATUS.FORCE_UPDATE:
                m_widget_list["confirm_btn"].active = false;
                m_widget_list["cancel_btn"].active = false;
                break;
            default:
                break;
        }

        m_widget_list["error_window_desc"].text = m_maintain.desc;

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
        // Forced update never closes the window; commit only opens the URL, so the dialog stays
        // and blocks until the game is updated.
        if (m_maintain.type == (int)MAINTAIN_STATUS.FORCE_UPDATE)
        {
            if (!string.IsNullOrEmpty(m_maintain.url))
                Application.OpenURL(m_maintain.url);
        }
        else
            MsgManager.Broadcast(MsgHelper.Action("Maintain", "action_close"), null);
    }

    void view_confirm_btn(Hashtable ht)
    {
        if (m_maintain.type == (int)MAINTAIN_STATUS.ADVICE_UPDATE)
        {
            Debuger.LogWarning("m_maintain.url: " + m_maintain.url);
            if (!string.IsNullOrEmpty(m_maintain.url))
                Application.OpenURL(m_maintain.url);
        }
        // Closes whether or not a URL was opened, so a missing URL just dismisses the advice.
        MsgManager.Broadcast(MsgHelper.Action("Maintain", "action_close"), null);
    }

    void view_cancel_btn(Hashtable ht)
    {
        MsgManager.Broadcast(MsgHelper.Action("Maintain", "action_close"), null);
    }
}
