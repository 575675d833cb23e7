/*
 * Controls the alliance creation window. It tracks the chosen language id, passes that language's
 * icon and description to the view as params, checks the entered name and sends a create request
 * over the network. On success it closes itself and opens the Alliance window. If the name check
 * fails, it opens the Error window instead. SelectLanguageFinish refreshes the language params
 * when a language is picked.
 */
using UnityEngine;
using System.Collections;

public class AllianceCreateCtl : WindowBaseCtl
{
    // datas
    int m_language_id;

    public override IEnumerator action_open(Hashtable param)
    {
        yield return StartCoroutine(base.action_open(param));

        // m_language_id stays 0 until SelectLanguageFinish sets it, so an open before any pick
        // shows language id 0.
        AddParam("language_icon", DataUtil.GetIconName(ICON_TYPE.LANGUAGE, m_language_id));
        AddParam("language_desc", DocmData.GetLanguageDesc(m_language_id));
    }

    public override IEnumerator action_close(Hashtable param) 
    {
        ClearParam();

        yield break;
    }

    public IEnumerator action_language_change_button(Hashtable param)
    {
        Hashtable ret_param = new Hashtable();
        ret_param.Add("content", "Need to Write Code");
        MsgManager.Broadcast(MsgHelper.Action("Error", "action_open"), ret_param);

        yield break;
    }

    public IEnumerator SelectLanguageFinish(Hashtable param)
    {
        m_language_id = (int)param["language_id"];

        AddParam("language_icon", DataUtil.GetIconName(ICON_TYPE.LANGUAGE, m_language_id));
        AddParam("language_desc", DocmData.GetLanguageDesc(m_language_id));

        yield break;
    }

    public IEnumerator action_alliance_create_button(Hashtable param)
    {
        string name = (string)param["create_alliance_name_insert"];
        string desc = (string)param["create_alliance_desc_insert"];

        // Any result other than none, with 3 passed as the check argument, shows error text 10008
        // and stops before a request is sent.
        EnumErrType err = Util.CheckInputName(name, 3);
        if (err != EnumErrType.none)
        {
            // error
            Hashtable msg = new Hashtable();
            msg.Add("content", DocmData.GetErrorDesc(10008));
            MsgManager.Broadcast(MsgHelper.Action("Error", "action_open"), msg);
            yield break;
        }

        MdNetParam req = AllianceModel.RequestCreate(name, desc, m_language_id);
        yield return StartCoroutine(NetProtocol.SyncRequest(req, true));
        // A nonzero code leaves this window open, and only code 0 switches to the Alliance window.
        int err_code = NetProtocol.GetErrCode(req, true);
        if (err_code == 0)
        {
            MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), null);
            MsgManager.Broadcast(MsgHelper.Action("Alliance", "action_open"), null);
        }

        yield break;
    }

    // action

    public IEnumerator action_items_close_button(Hashtable param) 
    {
        MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), null);

        yield break;
    }

}
