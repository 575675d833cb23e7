/*
 * Controls the window for choosing a new player name: it checks the typed name and sends it to the
 * server, or shows an error window for invalid input.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AssignNameCtl : WindowBaseCtl
{
    public override IEnumerator action_open(Hashtable param)
    {
        // Waits for the base open to finish, then makes sure the window object is active.
        yield return StartCoroutine(base.action_open(param));
        if (!gameObject.activeSelf)
        {
            gameObject.SetActive(true);
        }
    }

    public override IEnumerator action_close(Hashtable param)
    {
        return base.action_close(param);
    }

    public IEnumerator action_close_btn(Hashtable param)
    {
        MsgManager.Broadcast(MsgHelper.Action("AssignName", "action_close"), null);
        yield break;
    }

    public IEnumerator action_ok_btn(Hashtable param)
    {
        string newName = (string)param["user_name_insert_label"];
        Debug.Log("new name: " + newName);
        // Checks the name with a limit of 3; a too-short name or one with special characters both
        // show error 10008, while any other result besides none does nothing.
        EnumErrType result = Util.CheckInputName(newName, 3);
        switch (result)
        {
            case EnumErrType.name_short_err:
            case EnumErrType.name_sp_char_err:
                {
                    SetErrorWindow(DocmData.GetErrorDesc(10008));
                }
                break;
            case EnumErrType.none:
                {
                    MdNetParam net_param = UserData.ChangePlayerName(newName, 0);
                    // Waits for the rename request to complete.
                    yield return StartCoroutine(NetProtocol.SyncRequest(net_param, true));
                }
                break;
        }
    }

    /// <summary>
    /// Opens the shared Error window, giving it the status and message text.
    /// </summary>
    void SetErrorWindow(string a_content, int status = 0)
    {
        Hashtable  param = new Hashtable();
        param.Add("status", status);
        param.Add("content", a_content);
        MsgManager.Broadcast(MsgHelper.Action("Error", "action_open"), param);
    }
}
