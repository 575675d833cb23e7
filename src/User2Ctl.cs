/*
 * Coroutine actions for the User2 window. action_open runs the base open, activates the object,
 * sends a login_get request and waits for it, then clears and refills the parameter table with a
 * suc flag. The other actions fill the table with the keys view_change_btn reads, clear it, or
 * only log.
 */
using System.Collections;
using UnityEngine;

public class User2Ctl : WindowBaseCtl
{
    #region overrid_func
    public override IEnumerator action_open(Hashtable p)
    {
        yield return StartCoroutine(base.action_open(p));
        if (!this.gameObject.activeSelf)
        {
            this.gameObject.SetActive(true);
        }

        MdNetParam param = new MdNetParam(Const.s_x_request_url, "login_get", 0, false, false);
        param.SetIsLogin();
        // Waits for the request to finish so its error code can be read below.
        yield return StartCoroutine(NetProtocol.SyncRequest(param, true));
        int errCode = NetProtocol.GetErrCode(param, true);

        ClearParam();
        // Both branches set suc to true; the error code only decides which log line is written.
        if (errCode != 0)
        {
            Debuger.LogError("[action_open err]: " + errCode);
            AddParam("suc", true);
        }
        else
        {
            Debuger.LogError("[action_open suc]");
            AddParam("suc", true);
        }

    }

    public override IEnumerator action_close(Hashtable p)
    {
        yield return null;
    }

    private IEnumerator action_change_btn(Hashtable param)
    {
        ClearParam();
        // These keys match what view_change_btn reads; the values are the literal strings as
        // written.
        AddParam("name", "player.m_name");
        AddParam("might", "player.m_might.ToString()");
        AddParam("button", param["button"]);
        // After filling the table, this broadcasts an action_open message for User2 with an empty
        // table.
        MsgManager.Broadcast(MsgHelper.Action("User2", "action_open"), new Hashtable());

        yield return false;
    }

    private IEnumerator action_Label_dynamic(Hashtable arg)
    {
        Transform btn = (Transform)arg["button"];
        UILabel lbl = Util.GetOneWidget<UILabel>(btn);
        // UICamera.lastHit is the last hit point, so this finds a link in the label at the clicked
        // point, if any.
        string lastClickUrl = lbl.GetUrlAtPosition(UICamera.lastHit.point);
        if (!string.IsNullOrEmpty(lastClickUrl))
        {
            Debuger.LogWarning(lastClickUrl);
        }
        yield return false;
    }

    private IEnumerator action_close_btn(Hashtable param)
    {
        ClearParam();
        yield return false;
    }
    #endregion overrid_func
}
