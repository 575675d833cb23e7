/*
 * Drives the server-maintenance dialog from the maintenance status that MaintainModel holds. Init
 * forwards each data-side maintenance update to action_op_maintain_update. That handler opens the
 * window for any non-normal status, but an update-advice or upcoming-maintenance notice is skipped
 * when DataManager.CheckMaintain is off or that notice has already been opened once. While the
 * status is MAINTAINING, the open window polls every ten seconds. Each poll either ends the
 * maintenance flow or asks the login server for a fresh status.
 */
using System.Collections;
using UnityEngine;
using System;

/// <summary>
/// 服务端维护中ctl
/// </summary>
public class MaintainCtl : WindowBaseCtl
{
    /// <summary>
    /// Static, so once set false by action_open it keeps later update messages from reopening the
    /// advice notice for the rest of the run.
    /// </summary>
    private static bool m_is_show_version_msg = true;
    private static bool m_is_show_restart_msg = true;

    public static void Init()
    {
        MsgManager.AddListener(MsgHelper.Action("data", "action_op_maintain_update"),
            MsgHelper.Action("Maintain", "action_op_maintain_update"), true);
    }

    public override IEnumerator action_open(Hashtable ht)
    {
        yield return StartCoroutine(base.action_open(ht));
        ClearParam();
        if (!this.gameObject.activeSelf)
        {
            this.gameObject.SetActive(true);
        }
        // Stops any earlier polling before it may be restarted below, so opening twice never runs
        // two polls at once.
        CancelInvoke("CheckMaintainOver");
        MaintainInfo maintainInfo = MaintainModel.GetMaintain();
        if (maintainInfo.type == (int)MAINTAIN_STATUS.ADVICE_UPDATE)
        {
            m_is_show_version_msg = false;
        }
        if (maintainInfo.type == (int)MAINTAIN_STATUS.TO_MAINTAIN)
        {
            m_is_show_restart_msg = false;
        }
        if (maintainInfo.type == (int)MAINTAIN_STATUS.MAINTAINING)
        {
            // The first check comes after 5 seconds, then one every 10 seconds until
            // CheckMaintainOver cancels it.
            InvokeRepeating("CheckMaintainOver", 5.0f, 10);
        }
        AddParam("action_open", "maintain", maintainInfo);
    }

    public override IEnumerator action_close(Hashtable ht)
    {
        ClearParam();
        yield return null;
    }

    public IEnumerator action_op_maintain_update(Hashtable ht)
    {
        Debuger.LogWarning("action_op_maintain_update");

        MaintainInfo maintainInfo = MaintainModel.GetMaintain();
        // For NORMAL the window is only hidden, not closed through action_close, so polling stops
        // on its own next tick via the inactive check.
        if (maintainInfo.type != (int)MAINTAIN_STATUS.NORMAL)
        {
            if (maintainInfo.type == (int)MAINTAIN_STATUS.ADVICE_UPDATE &&
                (!DataManager.CheckMaintain || !m_is_show_version_msg))
            {
                yield break;
            }
            if (maintainInfo.type == (int)MAINTAIN_STATUS.TO_MAINTAIN &&
                (!DataManager.CheckMaintain || !m_is_show_restart_msg))
            {
                yield break;
            }
            MsgManager.Broadcast(MsgHelper.Action("Maintain", "action_open"), new Hashtable());
        }
        else
        {
            Util.SetActive(this.transform, false);
        }
        yield return false;
    }

    IEnumerator action_commit_btn(Hashtable ht)
    {
        yield return false;
    }

    IEnumerator action_confirm_btn(Hashtable ht)
    {
        yield return false;
    }

    IEnumerator action_cancel_btn(Hashtable ht)
    {
        yield return false;
    }

    void CheckMaintainOver()
    {
        // A hidden window stops its own polling, which also covers the NORMAL branch of
        // action_op_maintain_update.
        if (!m_trans.gameObject.activeSelf)
        {
            CancelInvoke("CheckMaintainOver");
            return;
        }
        if (MaintainModel.GetMaintain().type != (int)MAINTAIN_STATUS.MAINTAINING)
        {
            // Maintenance has ended, so other listeners are told first and then this window
            // closes.
            MsgManager.Broadcast(MsgHelper.Action("system", "action_maintain_over"), new Hashtable());
            MsgManager.Broadcast(MsgHelper.Action("Maintain", "action_close"), new Hashtable());
        }
        else
        {
            // Still maintaining: a new status request is sent, and its reply is expected to arrive
            // through the update listener.
            RefreshUpdate();
        }
    }

    static void RefreshUpdate()
    {
        MdNetParam param = new MdNetParam(Const.s_common_request_url, "update", (int)EnumServerType.LOGIN_SERVER, true, false);
        NetProtocol.AsyncRequest(param);
    }
}
