/*
 * Shows the error dialog. At init it caches named child widgets and the root's tween. On open it
 * writes the content text and chooses which buttons are visible from a status number. Every button
 * handler plays the tween backwards. Commit, confirm and cancel also log the pressed button's
 * name.
 */
using System.Collections;
using UnityEngine;

public class ErrorView : WindowBaseView
{
    TransContainer m_hMemberVar { get { return uit; } }
    private UIPlayTween m_tween;

    public ErrorView()
    {
    }

    public override void view_init(Hashtable data)
    {
        // 为变量赋值
        m_hMemberVar.Prepare(new[]{ "error_window_desc", "confirm_btn", "cancel_btn", 
            "commit_btn","three_parent"});
        // m_tween may be null, so every use below checks it first.
        m_tween = m_trans.GetComponent<UIPlayTween>(); ;

        m_CameraType = 95;
    }

    public override IEnumerator view_open(Hashtable data)
    {
        Util.SetActive(m_trans, true);

        if (m_tween != null)
        {
            m_tween.Play(true);
        }

        // action_param must be present; content defaults to empty and status to 0 when their keys
        // are absent.
        Hashtable param = (Hashtable)data["action_param"];

        string content = param.ContainsKey("content") ? (string)param["content"] : string.Empty;
        int err_status = param.ContainsKey("status") ? (int)param["status"] : 0;

        m_hMemberVar["error_window_desc"].text = content;
        foreach (string btn in new[] { "confirm_btn", "cancel_btn", "commit_btn", "three_parent" })
            m_hMemberVar[btn].active = true;    //each status hides the buttons it doesn't use: show those an earlier one hid

        // Status 0 leaves only commit_btn, 1 leaves confirm_btn and cancel_btn, 2 leaves only
        // three_parent, and any other value keeps all four visible.
        switch (err_status)
        {
            case 0:
                m_hMemberVar["confirm_btn"].active = false;
                m_hMemberVar["cancel_btn"].active = false;
                m_hMemberVar["three_parent"].active = false;
                break;
            case 1:
                m_hMemberVar["commit_btn"].active = false;
                m_hMemberVar["three_parent"].active = false;
                break;
            case 2:
                m_hMemberVar["confirm_btn"].active = false;
                m_hMemberVar["cancel_btn"].active = false;
                m_hMemberVar["commit_btn"].active = false;
                break;
            default:
                break;
        }

        yield return false;

        yield break;
    }

    /// <summary>
    /// Closing does no view work here, because the reverse tween is started by the button handlers.
    /// </summary>
    public override IEnumerator view_close(Hashtable data)
    {
        yield return false;

        yield break;
    }

    private void view_commit_btn(Hashtable data)
    {
        Hashtable param = (Hashtable)data["action_param"];

        // The pressed button's Transform is expected under "button" in action_param, since its
        // name is read for the log.
        Transform trans_btn = (Transform)param["button"];

        if (m_tween != null)
        {
            // Play(false) runs in reverse the tween that view_open played forward.
            m_tween.Play(false);
        }

        Debuger.LogWarning("button: " + trans_btn.name);
    }

    private void view_confirm_btn(Hashtable data)
    {
        Hashtable param = (Hashtable)data["action_param"];

        Transform trans_btn = (Transform)param["button"];

        if (m_tween != null)
        {
            m_tween.Play(false);
        }

        Debuger.LogWarning("button: " + trans_btn.name);
    }

    private void view_cancel_btn(Hashtable data)
    {
        Hashtable param = (Hashtable)data["action_param"];

        Transform trans_btn = (Transform)param["button"];

        if (m_tween != null)
        {
            m_tween.Play(false);
        }

        Debuger.LogWarning("button: " + trans_btn.name);
    }

    /// <summary>
    /// Retry and mail only reverse the tween and read nothing from the data.
    /// </summary>
    private void view_retry_btn(Hashtable data)
    {
        if (m_tween != null)
        {
            m_tween.Play(false);
        }
    }

    private void view_mail_btn(Hashtable data)
    {
        if (m_tween != null)
        {
            m_tween.Play(false);
        }
    }
}
