/*
 * Runs the error dialog's logic. Init subscribes a static handler to the system sync-request error
 * message. That handler turns an error code into text and broadcasts an open message for the Error
 * window, or for the Iap window when the code matches one value. When the dialog opens, it keeps
 * the message name given for each button. Each button action then rebroadcasts that name with an
 * empty Hashtable.
 */
using System.Collections;
using UnityEngine;

public class ErrorCtl : WindowBaseCtl
{
    private string m_strCommtBtn = string.Empty;
    private string m_strConfirmBtn = string.Empty;
    private string m_strCancalBtn = string.Empty;
    private string m_strRetryBtn = string.Empty;
    private string m_strMailBtn = string.Empty;

    public ErrorCtl()
    {

    }

    /// <summary>
    /// The handler is static and not tied to an instance, so errors are handled even while no
    /// dialog is open.
    /// </summary>
    public static void Init()
    {
        MsgManager.AddListener(MsgHelper.Action(MsgHelper.system, MsgHelper.action_sync_request_err), action_handle_net_error);
    }

    public override IEnumerator action_open(Hashtable data)
    {
        yield return StartCoroutine(base.action_open(data));

        ClearParam();

        if (!gameObject.activeSelf)
        {
            gameObject.SetActive(true);
        }

        // A missing commit, confirm or cancel key reads as null from the Hashtable, and the button
        // actions skip null like empty; retry and mail fall back to empty explicitly.
        m_strCommtBtn = (string)data["commit"];
        m_strConfirmBtn = (string)data["confirm"];
        m_strCancalBtn = (string)data["cancel"];
        m_strRetryBtn = data.ContainsKey("retry") ? (string)data["retry"] : string.Empty;
        m_strMailBtn = data.ContainsKey("mail") ? (string)data["mail"] : string.Empty;
        yield break;
    }

    public override IEnumerator action_close(Hashtable data)
    {
        ClearParam();

        yield return null;

        yield break;
    }

    private static void action_handle_net_error(Hashtable data)
    {
        // While game logic is disabled, the error is dropped and nothing is shown.
        if (!DataManager.enable_game_logic)
        {
            return;
        }

        // err_code must be present as a boxed int; unboxing a missing key throws.
        int err_code = (int)data["err_code"];

        // The incoming table is reused as the Error window's payload, so the code is read first
        // and every other key is removed before content is added.
        data.Clear();

        // This code opens the Iap window with a fresh empty table instead of the error dialog.
        if (err_code == 20009)
        {
            MsgManager.Broadcast(MsgHelper.Action(MsgHelper.Iap, MsgHelper.action_open), new Hashtable());
            return;
        }

        string msg = DocmData.GetErrorDesc(err_code);

        // Non-release builds append the code after four spaces, so code 7 shows as its description
        // followed by "    7".
        if (!Const.isRelease)
        {
            msg = msg + "    " + err_code.ToString();
        }

        data.Add("content", msg);

        MsgManager.Broadcast(MsgHelper.Action(MsgHelper.Error, MsgHelper.action_open), data);
    }

    /// <summary>
    /// A null or empty stored name means pressing the button only logs.
    /// </summary>
    private IEnumerator action_commit_btn(Hashtable data)
    {
        Debuger.LogWarning("action_commit_btn: " + m_strCommtBtn);

        if (!string.IsNullOrEmpty(m_strCommtBtn))
        {
            MsgManager.Broadcast(m_strCommtBtn, new Hashtable());
        }

        yield return false;

        yield break;
    }

    private IEnumerator action_confirm_btn(Hashtable data)
    {
        Debuger.LogWarning("action_commit_btn: " + m_strConfirmBtn);

        if (!string.IsNullOrEmpty(m_strConfirmBtn))
        {
            MsgManager.Broadcast(m_strConfirmBtn, new Hashtable());
        }

        yield return false;

        yield break;
    }

    private IEnumerator action_cancel_btn(Hashtable data)
    {
        Debuger.LogWarning("action_commit_btn: " + m_strCancalBtn);

        if (!string.IsNullOrEmpty(m_strCancalBtn))
        {
            MsgManager.Broadcast(m_strCancalBtn, new Hashtable());
        }

        yield return false;

        yield break;
    }

    /// <summary>
    /// Retry and mail log nothing, and their names stay empty unless the open data carried them.
    /// </summary>
    private IEnumerator action_retry_btn(Hashtable data)
    {

        if (!string.IsNullOrEmpty(m_strRetryBtn))
        {
            MsgManager.Broadcast(m_strRetryBtn, new Hashtable());
        }

        yield return false;

        yield break;
    }

    private IEnumerator action_mail_btn(Hashtable data)
    {
        if (!string.IsNullOrEmpty(m_strMailBtn))
        {
            MsgManager.Broadcast(m_strMailBtn, new Hashtable());
        }

        yield return false;

        yield break;
    }
}
