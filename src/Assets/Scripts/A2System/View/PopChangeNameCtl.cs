/*
 * Window for renaming a city. action_open stores the city id and puts the rename item's owned
 * count and price in the view parameters. action_change_base_name checks the entered name locally,
 * sends it through UserData.ChangeBaseName and NetProtocol.SyncRequest, and hands the name back to
 * the view only when the server reports no error.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// 城改名的弹窗：显示改名道具的拥有数或价格，送出新名字
/// </summary>
public class PopChangeNameCtl : WindowBaseCtl
{
    private int m_base_id;

    public override IEnumerator action_open(Hashtable param)
    {
        // The base open must finish first; the id read here is needed later by
        // action_change_base_name.
        yield return StartCoroutine(base.action_open(param));
        m_base_id = (int)param["id"];
        int item_id = (int)param["item_id"];
        // Clearing first means the view gets only owned and price from this call.
        ClearParam();
        AddParam("owned", ItemModel.GetItemOwn(item_id));
        AddParam("price", ItemModel.GetItemNowPrice(item_id));
        yield return false;
    }

    public override IEnumerator action_close(Hashtable param)
    {
        return base.action_close(param);
    }

    IEnumerator action_close_btn(Hashtable param)
    {
        yield return false;
    }

    // 用道具或钻石改名：视图取输入的名字再送action_change_base_name
    IEnumerator action_use_btn(Hashtable param)
    {
        yield return false;
    }

    IEnumerator action_buy_use_btn(Hashtable param)
    {
        yield return false;
    }

    IEnumerator action_change_base_name(Hashtable param)
    {
        ClearParam();
        string name = (string)param["name"];
        // A rejected name opens the error window with document error 10008 and sends no request.
        if (Util.CheckInputName(name, 3) != EnumErrType.none)
        {
            Hashtable error = new Hashtable();
            error.Add("status", 0);
            error.Add("content", DocmData.GetErrorDesc(10008));
            MsgManager.Broadcast(MsgHelper.Action("Error", "action_open"), error);
            yield break;
        }
        MdNetParam net_param = UserData.ChangeBaseName(m_base_id, name);
        yield return StartCoroutine(NetProtocol.SyncRequest(net_param, true));
        // On a server error no name is added, so the view keeps the old name.
        if (NetProtocol.GetErrCode(net_param) != 0)
        {
            yield break;
        }
        AddParam("name", name);
        yield return false;
    }
}
